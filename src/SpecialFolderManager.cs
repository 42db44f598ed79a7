using UnityEngine;

using System;
using System.IO;

public class SpecialFolderManager : MonoBehaviour {

	private string special_folder;
	void Start () {
		// The folder is created on start; CreateDirectory does nothing if it exists.
		special_folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FairyTale") + Path.DirectorySeparatorChar;
		Directory.CreateDirectory(special_folder);
	}
	
	public string GetTimeStamp()
	{
		// Dots, slashes, spaces and colons become dashes so the stamp can be used in a file name;
		// the exact form depends on the current culture.
		string s = System.DateTime.Now.ToString();
		s = s.Replace(".", "-");
		s = s.Replace("/", "-");
		s = s.Replace(" ", "-");
		s = s.Replace(":", "-");
		return s;
	}
	public string GetSpecialFolderPath()
	{
		return special_folder;
	}
}
