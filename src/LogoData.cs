/*
 * Describes logo settings for XmlSerializer: a logoData root holds centering and appear and
 * disappear speed elements, plus repeated logo elements that are kept in an ArrayList behind an
 * array property.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;

[XmlRoot("logoData")]
public class LogoData
{
	[XmlElement("centered")] public int centered = 1;
	[XmlElement("logo_speed_appear")] public float logo_speed_appear = 1f;
	[XmlElement("logo_speed_disappear")] public float logo_speed_disappear = 1f;
      
	private ArrayList listLogos;

  
	public LogoData() {
		listLogos = new ArrayList();

	}
	
	[XmlElement("logo")]
    public Logo[] Logos {
        get {
            Logo[] logoArray = new Logo[listLogos.Count];
            listLogos.CopyTo(logoArray);
            return logoArray;
        }
        set {
            if (value == null) return;
            listLogos.Clear();
            foreach (Logo logo in value)
                listLogos.Add(logo);
        }
    }
    
   public int AddItem ( Logo logo ) {
   		return listLogos.Add(logo);
   } 


}
