using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("Font")]
public class GFont : ScriptableObject {
	
	// we'll keep these char as an ArrayList for convenience
	ArrayList list;
	
	public GFont() {
		list = new ArrayList(); // create our collection on contruction - could be done elsewhere
	}
	
	/// <summary>
	/// The getter builds a new array on every call. The setter replaces the whole list, and a null
	/// value leaves it as it was.
	/// </summary>
	[XmlElement("Char")] // as it will be represented as an array of Char in XML
	public GChar[] GChars {
		get {
			GChar[] cop = new GChar[list.Count];
			list.CopyTo(cop);
			return cop;
		}
		set 
		{
			// value will be null when root < Char > is found
			if (value == null)
				return;
			GChar[] res = value;
			list.Clear();		
			foreach (GChar gchar in res)
			{
				list.Add(gchar);
			}
		}
	}
	
	public int AddItem(GChar gchar) {
		return list.Add(gchar);
	}
	
	public void Destringulate(){
		// Writes here persist because every copied array holds the same GChar instances.
		for(int i=0; i<GChars.Length; i++){
			GChars[i].offset = GChar.StringToVector2(GChars[i].s_offset);
			GChars[i].rect = GChar.StringToRect(GChars[i].s_rect);
		}
	}
}
