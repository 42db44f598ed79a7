/*
 * Holds one sound group's playback settings as XML attributes, such as volume and pitch with their
 * randomization, channel limit, looping, shuffling and fade times, for XmlSerializer to fill.
 */
using System.Xml.Serialization;

public class GroupItem {
	
	[XmlAttribute("name")] public string name;
	[XmlAttribute("volume")] public float volume;
	[XmlAttribute("volume_randomization")] public float volume_randomization;
	[XmlAttribute("max_channels")] public float max_channels;
	[XmlAttribute("delete_last_and_start_new")] public bool delete_last_and_start_new;
	[XmlAttribute("pitch")] public float pitch;
	[XmlAttribute("pitch_randomization")] public float pitch_randomization;
	[XmlAttribute("loop")] public bool loop;
	[XmlAttribute("shuffle")] public bool shuffle;
	[XmlAttribute("repeat_same_for_shuffle")] public bool repeat_same_for_shuffle;
	[XmlAttribute("fade_in")] public float fade_in;
	[XmlAttribute("fade_out")] public float fade_out;
	
	/// <summary>
	/// XmlSerializer needs this parameterless constructor to create instances.
	/// </summary>
	public GroupItem() {
		
	}
	
}
