using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// The game's texts by key, read once from the resource "_localization/localization": one entry
/// a line, written "key=text". A text shown on several lines separates them with ';'.
/// </summary>
public class Localization
{
	private static Hashtable dictionary;
	
	public static Hashtable GetLocalizationDictionary()
	{
		if (dictionary == null)
		{
			dictionary = new Hashtable();
			
			TextAsset _text = (TextAsset)Resources.Load("_localization/localization");
			TextReader reader = new StreamReader(new MemoryStream(_text.bytes));
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				// Lines without a key, such as empty ones, are skipped.
				int separator = line.IndexOf('=');
				if (separator > 0)
				{
					dictionary[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
				}
			}
			reader.Close();
		}
		return dictionary;
	}
}
