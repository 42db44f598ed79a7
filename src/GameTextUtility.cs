/*
 * Converts GameText objects to and from XML through XmlSerializer: one static method writes an
 * instance out as Unicode text, and the other rebuilds an instance from a TextAsset's bytes.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;


public class GameTextUtility : MonoBehaviour {
	

	public static void SerializeGameText ( GameText my_text, TextAsset xml_file ) {

		XmlSerializer s = new XmlSerializer(typeof(GameText));
  		TextWriter w = new StreamWriter(@"c:\text.xml", false, System.Text.Encoding.Unicode);
        s.Serialize(w,my_text);
        w.Close();

	}
	
	public static GameText DeserializeGameText ( GameText new_text, TextAsset xml_file ) {
		
		XmlSerializer s = new XmlSerializer(typeof(GameText));
  		
		System.IO.Stream stream = new MemoryStream(xml_file.bytes);
		
        TextReader w = new StreamReader(stream);
        if (w == null) {
        	Debug.Log("файла с игровым текстом с таким именем не существует");
        	return null;
        }
        // The result replaces only the local copy of the parameter, so callers must use the
        // returned object, not the one they passed in.
        new_text = (GameText)s.Deserialize(w);
        w.Close();
        
        return new_text;
     
        
	}
}
