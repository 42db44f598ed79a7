/*
 * Holds one dialogue entry's number, x/y position, description and logic number as a plain record
 * for XmlSerializer, each field stored as an XML attribute of the same name.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

public class Dialogue
{
	[XmlAttribute("dialogue_number")]
	public int dialogue_number;
	
	[XmlAttribute("dialogue_x")]
	public float dialogue_x;
	
	[XmlAttribute("dialogue_y")]
	public float dialogue_y;
	
	[XmlAttribute("description")]
	public string description;

	[XmlAttribute("logic_num")]
	public int logic_num;

    /// <summary>
    /// XmlSerializer needs this public parameterless constructor to create instances when reading
    /// XML.
    /// </summary>
    public Dialogue() {
    }

	/// <summary>
	/// Leaves description null and logic_num zero; coordinates come before the number.
	/// </summary>
	public Dialogue(float some_x, float some_y, int some_num)
	{
		this.dialogue_number = some_num;
		this.dialogue_x = some_x;
		this.dialogue_y = some_y;
	}
	
		public Dialogue(float some_x, float some_y, int some_num, string some_description)
	{
		this.dialogue_number = some_num;
		this.dialogue_x = some_x;
		this.dialogue_y = some_y;
		this.description = some_description;
	}

	public Dialogue(float some_x, float some_y, int some_num, string some_description, int logic)
	{
		this.dialogue_number = some_num;
		this.dialogue_x = some_x;
		this.dialogue_y = some_y;
		this.description = some_description;
		this.logic_num = logic;
	}
}
