using UnityEngine;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;

/// <summary>
/// Reads screenbranding/logo.xml next to the data folder, fades each listed logo in and out, then
/// loads the next scene. A missing or unusable config skips straight to that scene.
/// </summary>
public class PublisherLogoHandler : MonoBehaviour {

	private Texture[] logos_to_show;
	private bool[]    loaded;

	LogoData logo_data;

	private string config_name = "logo.xml";
	private string next_scene_name = "_ShowLogo";

	int len;

	/// <summary>
	/// Returns null when the file cannot be read. The error is only logged.
	/// </summary>
	public byte[] FileToByteArray(string _FileName) {
		byte[] _Buffer = null;
		try {
			// Open file for reading
			FileStream _FileStream = new FileStream(_FileName, FileMode.Open, FileAccess.Read);
			
			// attach filestream to binary reader
			BinaryReader _BinaryReader = new BinaryReader(_FileStream);
			
			// get total byte length of the file
			long totalBytes = new FileInfo(_FileName).Length;
			Debug.Log (totalBytes+" read");
			// read entire file into buffer
			_Buffer = _BinaryReader.ReadBytes((Int32)totalBytes);

			_FileStream.Close();
			_FileStream.Dispose();
			_BinaryReader.Close();
		}
		catch (Exception _Exception) {
			// Error
			Debug.Log("Exception caught in process: {0} "+_Exception.ToString());
		}

		return _Buffer;
	}

	IEnumerator Start () {
		Screen.showCursor = false;

		string file_path = "file://" + Application.dataPath + "/screenbranding/" + config_name;
		string file_name = Application.dataPath + "/screenbranding/" + config_name;

		if (File.Exists(file_name)) {
			var my_bytes = FileToByteArray (file_name);
			Debug.Log ("config found! "+file_name);

			try {
				MemoryStream stream = new MemoryStream (my_bytes);
				logo_data = UnXmlMe (logo_data, stream);
			}
			catch (Exception) {
				// A config that cannot be read (no bytes) or is not valid XML leaves logo_data
				// null, as a config that deserializes to nothing does.
			}
			if (logo_data == null) {
				// LoadLevel does not end this coroutine, so it is ended here.
				LoadNextScene ();
				yield break;
			}
			len = logo_data.Logos.Length;
			logos_to_show = new Texture[len];
			loaded = new bool[len];
			for (int i = 0; i<len; i++) {
				file_path = "file://" + Application.dataPath + "/screenbranding/" + logo_data.Logos[i].path;
				file_name = Application.dataPath + "/screenbranding/" + logo_data.Logos[i].path;
				if (File.Exists(file_name)) {
					Debug.Log ("logo found! "+file_name);
					my_bytes = FileToByteArray (file_name);
					// A logo that cannot be read is skipped, as a missing one is.
					if (my_bytes == null)
						continue;
					// The 4x4 size is a placeholder. LoadImage resizes the texture to the decoded
					// image.
					var t = new Texture2D(4, 4);
					t.LoadImage(my_bytes);
					logos_to_show[i] = t;
					// One frame is yielded per logo so loading many files does not stall a single
					// frame.
					yield return 0;
					loaded[i] = true;
				} else {
					Debug.Log ("logo NOT found! "+file_name);
				}
			}
			// With an empty logo list nothing is shown and the next scene loads at once.
			if (len > 0)
				StartShowingLogos();
			else
				LoadNextScene();
		} else {
			Debug.Log ("config NOT found! "+file_name);
			LoadNextScene();
		}
	}

	void StartShowingLogos() {
		StartCoroutine ("ShowLogoCor");
	}
	//==
	float gui_alpha;

	IEnumerator ShowLogoCor() {
		for (int i=0; i<len;i++) {
			// Logos whose file was missing are skipped without a fade.
			if(loaded[i] == true) {
				current_id = i;
				// The fade takes 1/logo_speed_appear seconds. A speed of 2 gives about half a
				// second.
				for (float ti = 0f; ti < 1f; ti += Time.deltaTime*logo_data.logo_speed_appear) {
					gui_alpha = Mathf.Lerp(0f, 1f, ti);
					yield return 0;
				}
				// When show is false the logo stays at full alpha and is never faded out.
				if (logo_data.Logos[i].show == true) {
					yield return new WaitForSeconds(logo_data.Logos[i].sleep_sec);
					for (float ti = 1f; ti > 0f; ti -= Time.deltaTime*logo_data.logo_speed_disappear) {
						gui_alpha = Mathf.Lerp(0f, 1f, ti);
						yield return 0;
					}
				}
			}
		}
		LoadNextScene();
	}

	int current_id;

	void OnGUI () {

		if (logos_to_show != null && logos_to_show.Length > 0 && logos_to_show[current_id] != null) {

			Vector3 point = new Vector3 (0, 0, 0);
			point = camera.WorldToViewportPoint (point);
			point = camera.ViewportToScreenPoint (point);
			// The world origin is converted to GUI coordinates, whose y axis points down, and is
			// used as the logo centre.
			point.y = camera.pixelHeight - point.y;

			// The layout is authored for 1024x768. The logo is offset by half its scaled size and
			// then scaled around that corner.
			float k_x = camera.pixelWidth / 1024f;
			float k_y = camera.pixelHeight / 768f;

			float lwidth = logos_to_show[current_id].width;
			float lheight = logos_to_show[current_id].height;

			point.x -= lwidth * k_x * 0.5f;
			point.y -= lheight * k_y * 0.5f;

			Rect r = new Rect (point.x, point.y, lwidth, lheight);
			GUIUtility.ScaleAroundPivot (new Vector2 (k_x, k_y), new Vector2 (point.x, point.y));
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, gui_alpha);
			Debug.Log("alpha "+GUI.color+" r "+r);
			GUI.Label(r, logos_to_show[current_id]);

		}
	}

	public static LogoData UnXmlMe(LogoData newList, Stream some_bytes)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(LogoData));
		TextReader reader = new StreamReader(some_bytes);
		XmlTextReader xml_reader = new XmlTextReader(reader);
		// A null resolver stops the XML reader from fetching external entities or DTDs.
		xml_reader.XmlResolver = null;
		newList = (LogoData)serializer.Deserialize(xml_reader);
		reader.Close();
		return newList;
	}

	void LoadNextScene() {
		Application.LoadLevel (next_scene_name);
	}
}
