/*
 * Describes recorded gesture data for XmlSerializer: a gestureData root holds repeated gesture
 * elements, each storing one point as gx and gy attributes, and the points are kept in an
 * ArrayList behind an array property.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;
using UnityEngine;

public class Gesture {
	
	
	[XmlAttribute("gx")] public float gx;
	[XmlAttribute("gy")] public float gy;
	
	
	public Gesture() {
		
	}
	public Gesture ( float nx, float ny ) {
		gx = nx;
		gy = ny;
	}
	
	
}

[XmlRoot("gestureData")]
public class GestureData
{
	[XmlElement("resolution_x")] float resolution_x;
	[XmlElement("resolution_y")] float resolution_y;
	[XmlElement("time_step")] float time_step;
	
	private ArrayList listGestures;
    
	public GestureData() {
	listGestures = new ArrayList();
   
	}
	
	[XmlElement("gesture")]
    public Gesture[] Gestures {
        get {
            Gesture[] gestureArray = new Gesture[listGestures.Count];
            listGestures.CopyTo(gestureArray);
            return gestureArray;
        }
        set {
            if (value == null) return;
            Gesture[] gestureArray = value;
            listGestures.Clear();
            foreach (Gesture gesture in gestureArray)
                listGestures.Add(gesture);
        }
    }
    
   public int AddItem ( Gesture g ) {
   		return listGestures.Add(g);
   } 


}
