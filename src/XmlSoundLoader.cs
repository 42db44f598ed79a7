/*
 * Loads a TextAsset from Resources by path and deserializes its bytes as XML into a SoundData,
 * closing the reader before returning it.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class XmlSoundLoader {
	
	public static SoundData LoadSounds(string path)
	{
		TextAsset _xml = (TextAsset)Resources.Load(path);
		XmlSerializer serializer = new XmlSerializer(typeof(SoundData));
		TextReader reader = new StreamReader(new MemoryStream(_xml.bytes));
		var item = (SoundData)serializer.Deserialize(reader);
    	reader.Close();
		return item;
	}
}
