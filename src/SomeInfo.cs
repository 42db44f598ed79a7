/*
 * Holds one level's settings as a ScriptableObject that XmlSerializer can read and write. It
 * covers per-cell tile arrays sized by SetLevelInfo, light, fog and sunlight values with their
 * change settings, quest and scroll values, and flower and dialogue lists. XmlSerializer skips the
 * two lists because they sit in private ArrayLists. The public Flowers and Dialogues array
 * properties copy in and out of them, so each flower or dialogue is written as a repeated element.
 * Call SetLevelInfo before filling the per-cell arrays, because it replaces them.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;

[XmlRootAttribute("someInfo")]
public class SomeInfo : ScriptableObject {
	 
	/// <summary>
	/// Creating both lists here lets AddItem and the array setters work on any instance, including
	/// one that XmlSerializer builds through this parameterless constructor.
	/// </summary>
	public SomeInfo () {
		listFlowers = new ArrayList();
		listDialogues = new ArrayList();
	}
	
	/// <summary>
	/// Allocates each per-cell array with sx * sy zeroed entries and replaces any earlier arrays
	/// and their contents; for example, 10 by 8 gives 80 entries. block_chances always gets 14
	/// entries, whatever the size. A product of zero gives empty arrays, and a negative product
	/// throws when the arrays are created.
	/// </summary>
	public void SetLevelInfo (int sx, int sy) {
		levelsize_x = sx;
		levelsize_y = sy;
		back = new int[levelsize_x * levelsize_y];
		level1 = new int[levelsize_x * levelsize_y];
		level2 = new int[levelsize_x * levelsize_y];
		level3 = new int[levelsize_x * levelsize_y];
		crosses = new int[levelsize_x * levelsize_y];
		nospawns = new int[levelsize_x * levelsize_y];
		block_chances = new int[14];
	}

	/// <summary>
	/// Grid width and height. Arrays read from XML keep whatever length the XML had; only
	/// SetLevelInfo ties their length to levelsize_x * levelsize_y.
	/// </summary>
	[XmlElement("levelsize_x")]
	public int levelsize_x;
	[XmlElement("levelsize_y")]
	public int levelsize_y;
	
	[XmlElement("light_color")]
	public Color light_color;
	[XmlElement("light_intensity")]
	public float light_intensity;
	
   	[XmlElement("flower")]
    public Flower[] Flowers
    {
    	get
    	{
    		Flower[] array = new Flower[listFlowers.Count];
        	listFlowers.CopyTo(array);
        	return array;
    	}
        set
        {
			// Assigning null leaves the current list as it was instead of clearing it.
			if (value == null)
				 return;
			Flower[] array = value;
			listFlowers.Clear();
			foreach (Flower item in array)
				listFlowers.Add(item);
        }
    }
    /// <summary>
    /// Returns the index the flower was stored at, which is the list count before the add.
    /// </summary>
    public int AddItem(Flower flower)
	{
   		return listFlowers.Add(flower);
	}
	[XmlElement("Quest1")]
	public int quest_1;
	[XmlElement("Quest2")]
	public int quest_2;
	[XmlElement("scroll_allowed")]
	public bool scroll_allowed;
	
	/// <summary>
	/// Each layer is one flat array. With XmlElement on an array, XmlSerializer writes one back
	/// element per cell and no wrapper element.
	/// </summary>
	[XmlElement("back")]
	public int[] back;
	[XmlElement("level1")]
	public int[] level1;
	[XmlElement("level2")]
	public int[] level2;
	[XmlElement("level3")]
	public int[] level3;
	/// <summary>
	/// Serialized under the element name chance; SetLevelInfo sizes it to 14.
	/// </summary>
	[XmlElement("chance")]
	public int[] block_chances;

	[XmlElement("crosses")]
	public int[] crosses;
	
	[XmlElement("blocks_per_turn")]
	public int blocks_per_turn;
	
	[XmlElement("block_on_level_to_start_decreasing_blocks_per_turn")]
	public int block_on_level_to_start_decreasing_blocks_per_turn;
	
	[XmlElement("level_scroll_limit_low")]
	public int level_scroll_limit_low;
	
	[XmlElement("level_scroll_limit_high")]
	public int level_scroll_limit_high;

    	[XmlElement("dialogue")]
    	public Dialogue[] Dialogues
    	{
	    	get
	    	{
	    		Dialogue[] array = new Dialogue[listDialogues.Count];
	        	listDialogues.CopyTo(array);
	        	return array;
	    	}
	        set
	        {
			if (value == null)
				 return;
				Dialogue[] array = value;
				listDialogues.Clear();
				foreach (Dialogue item in array)
					listDialogues.Add(item);
	        }
    	}
    	   /// <summary>
    	   /// Returns the index the dialogue was stored at.
    	   /// </summary>
    	   public int AddItem(Dialogue d)
		{
	   		return listDialogues.Add(d);
		}
	ArrayList listFlowers;
	ArrayList listDialogues;
	
	[XmlElement("nospawns")]
	public int[] nospawns;
	[XmlElement("sky")]
	public int sky;
	[XmlElement("weather_effect_1")]
	public int weather_effect_1;
	[XmlElement("weather_effect_2")]
	public int weather_effect_2;
	[XmlElement("weather_effect_3")]
	public int weather_effect_3;
	
	[XmlElement("fog_color")]
	public Color fog_color;
	[XmlElement("fog_density")]
	public float fog_density;
	[XmlElement("sunlight_color")]
	public Color sunlight_color;
	[XmlElement("sunlight_intensity")]
	public float sunlight_intensity;
	
	/// <summary>
	/// Each light, fog and sunlight setting has a second value, a time, and change and pingpong
	/// flags, each kept as its own serialized field.
	/// </summary>
	[XmlElement("sunlight_color_2")]
	public Color sunlight_color_2;
	[XmlElement("sunlight_intensity_2")]
	public float sunlight_intensity_2;
	[XmlElement("fog_color_2")]
	public Color fog_color_2;
	[XmlElement("fog_density_2")]
	public float fog_density_2;
	[XmlElement("light_color_2")]
	public Color light_color_2;
	
	[XmlElement("light_color_change")]
	public bool light_color_change;
	[XmlElement("light_color_pingpong")]
	public bool light_color_pingpong;
	
	[XmlElement("fog_color_change")]
	public bool fog_color_change;
	[XmlElement("fog_color_pingpong")]
	public bool fog_color_pingpong;
	
	[XmlElement("sunlight_color_change")]
	public bool sunlight_color_change;
	[XmlElement("sunlight_color_pingpong")]
	public bool sunlight_color_pingpong;
	
	[XmlElement("fog_density_change")]
	public bool fog_density_change;
	[XmlElement("fog_density_pingpong")]
	public bool fog_density_pingpong;
	
	[XmlElement("sunlight_intensity_change")]
	public bool sunlight_intensity_change;
	[XmlElement("sunlight_intensity_pingpong")]
	public bool sunlight_intensity_pingpong;
	
	[XmlElement("light_color_time")]
	public float light_color_time;
	[XmlElement("fog_color_time")]
	public float fog_color_time;
	[XmlElement("fog_density_time")]
	public float fog_density_time;
	[XmlElement("sunlight_color_time")]
	public float sunlight_color_time;
	[XmlElement("sunlight_intensity_time")]
	public float sunlight_intensity_time;
	
	/// <summary>
	/// The mouse light follows the same pattern: a start value, a second value, a time, and change
	/// and pingpong flags for both color and intensity.
	/// </summary>
	[XmlElement("mouse_light_color")]
	public Color mouse_light_color;
	[XmlElement("mouse_light_color_2")]
	public Color mouse_light_color_2;
	[XmlElement("mouse_light_color_time")]
	public float mouse_light_color_time;
	[XmlElement("mouse_light_color_change")]
	public bool mouse_light_color_change;
	[XmlElement("mouse_light_color_pingpong")]
	public bool mouse_light_color_pingpong;
	
	[XmlElement("mouse_light_intensity")]
	public float mouse_light_intensity;
	[XmlElement("mouse_light_intensity_2")]
	public float mouse_light_intensity_2;
	[XmlElement("mouse_light_intensity_time")]
	public float mouse_light_intensity_time;
	[XmlElement("mouse_light_intensity_change")]
	public bool mouse_light_intensity_change;
	[XmlElement("mouse_light_intensity_pingpong")]
	public bool mouse_light_intensity_pingpong;
	
	
	/// <summary>
	/// Eight separate flags, each written as its own element.
	/// </summary>
	[XmlElement("bottle_dirty_1")]
	public bool bottle_dirty_1;
	[XmlElement("bottle_dirty_2")]
	public bool bottle_dirty_2;
	[XmlElement("bottle_dirty_3")]
	public bool bottle_dirty_3;
	[XmlElement("bottle_dirty_4")]
	public bool bottle_dirty_4;
	[XmlElement("bottle_dirty_5")]
	public bool bottle_dirty_5;
	[XmlElement("bottle_dirty_6")]
	public bool bottle_dirty_6;
	[XmlElement("bottle_dirty_7")]
	public bool bottle_dirty_7;
	[XmlElement("bottle_dirty_8")]
	public bool bottle_dirty_8;
}
