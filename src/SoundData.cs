/*
 * Holds sound settings read from XML: a Sounds root with Group and Sound elements, each Sound
 * carrying its name, group and playback options as attributes. The serializer fills the two arrays
 * through their setters, which copy them into ArrayLists.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Xml;
using System;

// Custom class that can be serialized to XML
[XmlRoot("Sounds")]
public class SoundData : ScriptableObject
{
	private System.Collections.ArrayList list;
	private System.Collections.ArrayList group_list;
	
	public SoundData()
	{
		list = new System.Collections.ArrayList();
		group_list = new System.Collections.ArrayList();
	}
	
	[XmlElement("Group")]
	public GroupItem[] Groups
	{
		// A null array is ignored and keeps the current groups. Otherwise the list is cleared and
		// refilled in order.
		set
		{
			if(value == null) 
			{
				return;
			}
		
			GroupItem[] array = value;
			group_list.Clear();
			foreach(GroupItem item in array)
			{	
				group_list.Add(item);
			}
		}
		
		get
		{
			// Returns a fresh array on each call, so replacing its entries does not change the
			// stored list.
			GroupItem[] array = new GroupItem[group_list.Count];
			group_list.CopyTo(array);
			return array;
		}
	}
	
	[XmlElement("Sound")]
	public SoundItem[] Sounds
	{
		// Same rules as Groups: null keeps the old list, and the getter returns a new copy.
		set
		{
			if(value == null) 
			{
				return;
			}
		
			SoundItem[] array = value;
			list.Clear();
			foreach(SoundItem item in array)
			{	
				list.Add(item);
			}
		}
		
		get
		{
			SoundItem[] array = new SoundItem[list.Count];
			list.CopyTo(array);
			return array;
		}
	}
}

public class SoundItem
{
	//member variable are serialized as attributes of the serialized element
	[XmlAttribute("name")]
	public string name = null;

	[XmlAttribute("group_name")]
	public string group_name = null;
		
	[XmlAttribute("max_volume")]
	public float volume;

	[XmlAttribute("max_channels")]
	public float max_channels;
	
	[XmlAttribute("delete_last_and_start_new")]
	public bool delete_last_and_start_new;

	[XmlAttribute("pitch")]
	public float pitch;
	
	[XmlAttribute("loop")]
	public bool loop;
	
	[XmlAttribute("fade_in")]
	public float fade_in;
	
	[XmlAttribute("fade_out")]
	public float fade_out;

	//parameterless default constructor is required for 
	//deserialization to work
	public SoundItem()
	{
	}	
}
