/*
 * Holds one bitmap font glyph as read from XML: its code and width, plus rect and offset kept as
 * space-separated number strings. The static helpers convert those strings to and from Rect and
 * Vector2; reading expects four or two numbers.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class GChar {
	
	[XmlAttribute("code")]
	public string code;
	
	[XmlAttribute("width")]
	public int width;
	
	[XmlAttribute("rect")]
	public string s_rect;
	
	[XmlAttribute("offset")]
	public string s_offset;
	
	public Vector2 offset;
	
	public Rect rect;
	
	public static string RectToString(Rect _rect){
		// Each part is cast to int, so fractions are dropped; a Rect with x 3.7 writes as 3.
		return ((int)_rect.x).ToString() + " "
			+ ((int)_rect.y).ToString() +" "
			+ ((int)_rect.width).ToString()+ " " 
			+ ((int)_rect.height).ToString();
	}
	
	public static Rect StringToRect(string s){
		string[] s_items = s.Split(new char[]{' '});
		return new Rect(float.Parse(s_items[0]), float.Parse(s_items[1]), float.Parse(s_items[2]), float.Parse(s_items[3]));
	}
	
	public static string Vector2ToString(Vector2 vec2){
		return ((int)(vec2.x)).ToString()+" "+((int)(vec2.y)).ToString();
	}
	
	public static Vector2 StringToVector2(string s){
		string[] s_items = s.Split(new char[]{' '});
		return new Vector2(float.Parse(s_items[0]), float.Parse(s_items[1]));
	}
	
	
}
