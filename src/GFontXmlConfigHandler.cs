/*
 * Loads up to three bitmap fonts in Awake. Each XML asset that is set is deserialized into a
 * GFont, and its string fields are converted. Each texture that is set goes to material slot 0, 1
 * or 2 of this object's renderer. The inspector font sizes are copied into static fields, which
 * can be read without a reference to this component.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class GFontXmlConfigHandler : MonoBehaviour {

	public GameObject gfont_letter;
	
	//system font
	public TextAsset font_xml_asset;
	public Texture2D font_texture;
	
	//font file 2
	public TextAsset font_xml_asset2;
	public Texture2D font_texture2;
	
	//font file 3
	public TextAsset font_xml_asset3;
	public Texture2D font_texture3;
	
	public GFont g_font;
	public GFont g_font2;
	public GFont g_font3;
	
	public float font_size_1 = 2.5f;
	public static float fsize_1;
	
	public float font_size_2 = 0.5f;
	public static float fsize_2;
	
	public float font_size_1_splash= 2.5f;
	public static float fsize_1_splash;
	
	public float font_size_2_splash= 0.5f;
	public static float fsize_2_splash;
	
	public float texture_width = 0f;
	public float texture_height = 0f;
	
	/// <summary>
	/// The passed GFont is ignored and replaced by the newly deserialized one, so callers must keep
	/// the return value.
	/// </summary>
	public static GFont ParseGFont (GFont newList, TextAsset some_text) {
		XmlSerializer serializer = new XmlSerializer(typeof(GFont));
		TextReader textReader = new StreamReader(new MemoryStream(some_text.bytes));
		newList = (GFont)serializer.Deserialize(textReader);
		textReader.Close();
		//now Destringulate() it up
		newList.Destringulate();
		return newList;
	}

	void Awake () {
		
		fsize_1 = font_size_1;
		fsize_2 = font_size_2;

		fsize_1_splash = font_size_1_splash;
		fsize_2_splash = font_size_2_splash;
		
		
		if(font_xml_asset != null){
			g_font = ParseGFont(g_font, font_xml_asset);
		}
		if(font_texture != null){
			renderer.material.mainTexture = font_texture;
		}
		
		if(font_xml_asset2 != null){
			g_font2 = ParseGFont(g_font2, font_xml_asset2);
		}
		if(font_texture2 != null){
			// This requires the renderer to have at least two materials, and the third font
			// requires three.
			renderer.materials[1].mainTexture = font_texture2;
		}
		
		if(font_xml_asset3 != null){
			g_font3 = ParseGFont(g_font3, font_xml_asset3);
		}
		if(font_texture3 != null){
			renderer.materials[2].mainTexture = font_texture3;
		}

	}
}
