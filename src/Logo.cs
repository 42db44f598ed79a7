/*
 * Holds one logo entry as XML attributes for XmlSerializer; a missing attribute keeps its field
 * default. The all-values constructor copies each argument into the matching field.
 */
using System.Xml.Serialization;

public class Logo
{
	[XmlAttribute("position_x")]
	public int position_x = 400;
	[XmlAttribute("position_y")]
	public int position_y = 300;
	[XmlAttribute("screen")]
	public int screen = 1;
	[XmlAttribute("sleep_sec")]
	public int sleep_sec = 4;
	[XmlAttribute("path")]
	public string path = "menu/custom/esrb.dds";
	[XmlAttribute("skip")]
	public bool skip = false;
	[XmlAttribute("show")]
	public bool show = true;
	
	/// <summary>
	/// XmlSerializer needs a public parameterless constructor to create instances while
	/// deserializing.
	/// </summary>
	public Logo() { }
	
	public Logo(int pos_x, int pos_y, int screen_num, int sleep, string relative_path, bool do_skip, bool do_show)
	{
		position_x = pos_x;
		position_y = pos_y;
		screen = screen_num;
		sleep_sec = sleep;
		path = relative_path;
		skip = do_skip;
		show = do_show;
	}
}
