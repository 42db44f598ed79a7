/*
 * Saves a SomeInfo to a file path with XmlSerializer and loads one back from a path or from a
 * TextAsset's bytes. Each load first reads levelsize_x and levelsize_y as integers and passes them
 * to SetLevelInfo on the caller's object. Only then does it deserialize the whole document into a
 * new SomeInfo, which it returns.
 */
using UnityEngine;
using System.Xml;

using System.Xml.Serialization;
using System.IO;
using System;

using Object = UnityEngine.Object;

public class xmlDo : MonoBehaviour {
	
	public static void xmlMe(SomeInfo myList, string level_name){
			XmlSerializer Serializer  = new XmlSerializer(typeof(SomeInfo));
			// StreamWriter creates the file at level_name, or overwrites an existing one.
			TextWriter saveFileStream = new StreamWriter(level_name);
			
			Serializer.Serialize(saveFileStream, myList);
			saveFileStream.Close();
	}
	
	public static SomeInfo unxmlMe(SomeInfo newList, string level_name){
		XmlTextReader reader = new XmlTextReader(level_name);
	if(reader == null){
		print("уровня с таким именем не существует");
		return null;
	}
			// Cleared so the reader does not fetch external resources such as DTDs.
			reader.XmlResolver = null;
			reader.ReadToFollowing("levelsize_x"); //ищет что-то в xml
			string old_dat = reader.ReadElementContentAsString();
							
			int level_x = int.Parse(old_dat);			
			
			reader.Close();
			
			// A fresh reader is needed because ReadToFollowing only moves forward. Starting over
			// lets levelsize_y be found even if it comes before levelsize_x.
			reader = new XmlTextReader(level_name);				
			reader.XmlResolver = null;
			reader.ReadToFollowing("levelsize_y");			
			old_dat = reader.ReadElementContentAsString();				
	
		int level_y = int.Parse(old_dat);			
			
		reader.Close();
		
			newList.SetLevelInfo(level_x, level_y);
		
			XmlSerializer Serializer = new XmlSerializer(typeof(SomeInfo));
			TextReader saveFileStream = new StreamReader(level_name);

			// The argument is replaced here, so the caller gets the deserialized object, not the
			// one that was given the SetLevelInfo call.
			newList = (SomeInfo) Serializer.Deserialize(saveFileStream);
			saveFileStream.Close();
			
			return newList;
	}
	//----------
	public static SomeInfo unxmlMe(SomeInfo newList, TextAsset some_text){
		XmlTextReader reader = new XmlTextReader(new MemoryStream(some_text.bytes));
	if(reader == null){
		print("уровня с таким именем не существует");
		return null;
	}
			reader.XmlResolver = null;
			reader.ReadToFollowing("levelsize_x"); //ищет что-то в xml
			string old_dat = reader.ReadElementContentAsString();
							
			int level_x = int.Parse(old_dat);			
			
			reader.Close();
			
			reader = new XmlTextReader(new MemoryStream(some_text.bytes));				
			reader.XmlResolver = null;
			reader.ReadToFollowing("levelsize_y");			
			old_dat = reader.ReadElementContentAsString();				
	
		int level_y = int.Parse(old_dat);			
			
		reader.Close();
		
			newList.SetLevelInfo(level_x, level_y);
		
			XmlSerializer Serializer = new XmlSerializer(typeof(SomeInfo));
			TextReader saveFileStream = new StreamReader(new MemoryStream(some_text.bytes));

			newList = (SomeInfo) Serializer.Deserialize(saveFileStream);
			saveFileStream.Close();
			
			return newList;
	}
}
