using UnityEngine;
using System;

/// <summary>
/// Builds a word from one prefab instance per character, each cropped to its glyph's UV rect;
/// optionally merges them into one mesh and flies them in from off screen.
/// </summary>
public class GText : MonoBehaviour {
	
	
	public GameObject[] go_letters; //массив для ссылок на полученные экземпляры uv квадратиков (букв)
	public Vector3[] vec3_letters; //массив пошлется в GestureInit для инициализации movementLayer - места конечного приземления букв.
	
	public int font_id; //0 = масалея 1 |||| 1 - масалея handy

	public string gword = "slovo";

	public bool autorun = true;

	float texture_width, texture_height;
	

	
	public GameObject letter_prefab;
	
	public bool combine_flag = true;

	GCharUV[] uvbrushes;//локальный массив со скриптами uv-ккнтроллирующих букв_, для передачи их в массив компонента-материала.
	int letter_count; //кол-во символов(букв) в слове
	
	CombineChildrenG combiner; //Скрипт сборки букв в отдельный меш для оптимизации (если combine_flap = true)
	
	public GameObject gfont_handler_go; //контейнер с параметрами из главного класса-обработчика
	
	GFontXmlConfigHandler gfont_handler_script;
	
	GFont g_font;
	Texture2D texture;
	
	public float fly_range = 250f;
	
	public bool fly_from_outside_of_the_screen;
	
	public bool use_parent;
	
	public bool center_text;
	
	public Vector3 original_pos;

	float fly_speed = 0.5f;
	float size_mod = 2.5f; //множитель размера
	
	
	// Use this for initialization
	void Start () {
		original_pos = transform.position;
		if ( autorun == true ) {
			sStart();
		}
	

	}
	
	//Если мы где-то в другом скрипте не хотим, чтобы нам вписывали значения заранее в инспекторе. Мы можем это осуществить путем
	//GText.InitGText = передаем значения в функцию и объект переменных экземпляра инициализируется внешними значениями. Жесть.
	public void InitGText ( bool autorun, int font_id, string text, bool combine_flag, bool fly_mode, GameObject letter_prefab ) {
		this.autorun = autorun;
		this.font_id = font_id;
		this.gword = text;
		this.combine_flag = combine_flag;
		this.fly_from_outside_of_the_screen = fly_mode;
		this.letter_prefab = letter_prefab;
	}
	
	static float letter_spacing = 0.4f;
	//метод запуска экземпляра текста в сцене с инициализацией.
	public void sStart () {
		gfont_handler_go = GameObject.Find("GlobalGo");
    	gfont_handler_script = (GFontXmlConfigHandler)gfont_handler_go.GetComponent(typeof(GFontXmlConfigHandler));
		if ( gfont_handler_go == null || gfont_handler_script == null ) {
			Debug.Log("gfont handler null");
		}
		
		if ( font_id == 0 ) {
		texture = gfont_handler_script.font_texture;
		}
		if ( font_id == 1 ) {
		texture = gfont_handler_script.font_texture2;
		}	
		if ( font_id == 2 ) {
		texture = gfont_handler_script.font_texture3;
		}	
		
		texture_width = texture.width;
		texture_height = texture.height;
		
		if ( font_id == 0 ) {
		g_font = gfont_handler_script.g_font;
		}
		if ( font_id == 1 ) {
		g_font = gfont_handler_script.g_font2;
		}
		if ( font_id == 2 ) {
		g_font = gfont_handler_script.g_font3;
		}
		
		combiner = (CombineChildrenG)GetComponent(typeof(CombineChildrenG));
		
		if ( letter_prefab == null ) {
			Debug.Log("letter_prefab is null");
		}
		
		WriteText(gword);
	}
	
	
	//Метод предварительной очистки текста. При вызове RewriteText или при повторном запуске WriteText, если текст уже записан - предварительно происходит вызов данного метода
	//Который очищает массив с уже записанными буквами
	void CleanUpText () {

		//если мы не использовали объединение букв
		if ( combine_flag == false ) {
			// Only indices below letter_count are destroyed, so this must run before WriteText
			// replaces letter_count.
			for (int i = 0; i < letter_count; i++) {
				Destroy(go_letters[i]);
			}			
		}else{
				MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));//Мы объединили буквы в общий меш, и не включили опцию соблюдения бокса мешей, поэтому нашему текстовому объекту пора исчезнуть из фрустума.
				//Обнуляем меш, чтоб объект исчез
				if (filter != null)
					filter.mesh = null;
				
		}
		
	}
	
	//Публичный метод отдельного назначения, может быть использован внешними классами
	//отдельно от метода WriteText для перезаписи уже выведенного текста.
	public void RewriteText (string text) {
		CleanUpText();

		WriteText(text);
	}
	

	
	//метод объединения букв
	void CombineText () {
		//если есть объект с классом объединения
		if ( combiner != null ) {
			//вызываем метод объединения букв (внутри третьего скрипта)
			combiner.CombineThemAll();		
		}else{
			combine_flag = false;
			Debug.Log("combiner is null!");
		}
		
	}
	
	public void ScaleText (float scale_factor) {
		transform.localScale = new Vector3(scale_factor, scale_factor, scale_factor);
	}
		
	public void ScaleText2 () {
		transform.localScale = new Vector3(ff, ff, ff);
	}
	
	float ff;
	
	void PerformScale (float f) {
		ff = f;
		// The scale is applied after a 0.5 s delay; ff keeps the value until then.
		Invoke("ScaleText2", 0.5f);
	}
	/*метод записи букв*/
	void WriteText ( string text ) {
		
		//Проверяем, если это сплешскрин или комната, то для масалеи 2 - меняем значение fsize на то, которое лежит в "спецболванке" в главном менеджере-
		//распределителе настроек. Это нужно, так как _Splash размер текста (в которой должно быть все как в комнате) задается объектами.
		if ( (Application.loadedLevelName == "_Splash" || Application.loadedLevelName == "_Room" || Application.loadedLevelName == "_Intro_start") ) {
			if ( font_id == 2 ) {
				size_mod = GFontXmlConfigHandler.fsize_2_splash;
			} else {
				size_mod = GFontXmlConfigHandler.fsize_1_splash;
			}
		} else {
			
			if ( font_id == 2 ) {
				size_mod = GFontXmlConfigHandler.fsize_2;
			} else {
				size_mod = GFontXmlConfigHandler.fsize_1;
			}
		}
		gword = text; //получаем слово

		letter_count = gword.Length; //присваиваем переменной, которая хранится со скриптом ее длину
		Vector3 base_pos = transform.position; //точка спауна букв
		
		int charcode;
		float temp_x = 0;
		
		
		if ( letter_prefab != null ) {

		go_letters = new GameObject[letter_count];
		uvbrushes = new GCharUV[letter_count];
		vec3_letters = new Vector3[letter_count];
	
			temp_x = 0;
			
			for ( int i = 0; i < letter_count; i++ ) {
				
				// Characters start at code 32, so a space maps to glyph 0; a character below 32
				// gives a negative index and one past the font's glyph table is out of range.
				charcode = gword[i] - base_charcode_offset;//получаем код буквы, базовый символ минус разница между кодом целевой буквы
				
				//Выбираем с каким материалом будем работать
				if ( font_id == 0 ) {
					// The prefab's material is set before Instantiate, so every clone takes the
					// material of the chosen font; materials index 0..2 must line up with font_id.
					letter_prefab.renderer.material = gfont_handler_go.renderer.materials[0];
				}
				if ( font_id == 1 ) {
					letter_prefab.renderer.material = gfont_handler_go.renderer.materials[1];
				}
				if ( font_id == 2 ) {
					letter_prefab.renderer.material = gfont_handler_go.renderer.materials[2];
				}
				
				//спаун экземпляров объекта каждый по определенному порядку появления
				 go_letters[i] = Instantiate( letter_prefab, 
											  new Vector3( base_pos.x, base_pos.y, base_pos.z ), 
											  transform.rotation ) as GameObject;
						
					//передвигаем и позиционируем новые экземпляры относительно друг друга в зависимости от хак смещения и ширины объекта
					go_letters[i].transform.Translate( -(temp_x+g_font.GChars[charcode].offset.x * letter_spacing * size_mod), 0, 0 ); 
					
					// Advance uses the glyph width only; offset.x affects just the current letter
					// and does not accumulate.
					temp_x += g_font.GChars[charcode].width * letter_spacing * size_mod;
					
					//задаем угол всем экземплярам одинаковым - как у родительского объекта
					go_letters[i].transform.eulerAngles = transform.eulerAngles;

					
					// Parenting after placement keeps the world positions already computed;
					// CleanUpText and the combiner work on these children.
					go_letters[i].transform.parent = transform;
					
					//связываем экземпляры с классом обработки uv-координат.
					uvbrushes[i] = (GCharUV)go_letters[i].GetComponent(typeof(GCharUV));
					// InitChar must run before ChangeLetter, which writes UVs through this brush.
					uvbrushes[i].InitChar();
					
					//обращаемся к методу, который конфигурирует uv-координаты у экземпляров-объектов
					ChangeLetter( i, charcode );
					
					//если в окончательном викторе поставить галку "fly_from_outside_of_the_screen"
					//то буквы летят к финальной точке (если она не за пределами экрана), также это нужно для жеста-вертушки (где новые буквы вылетают за пределы экрана все за пределами экрана)
					//и начинается непонятное мной дерганье.
					//короче - если смотрим на вертушку - то буквы гестуры должны вылетать за пределы экрана
					//если это текст финального вика - то должны туда влетать (меня забирай телепортом).
					if ( fly_from_outside_of_the_screen == true ) {
						// The laid-out spot is stored first, because the letter is moved off it
						// next and LetterFly needs it as the target.
						vec3_letters[i] = go_letters[i].transform.position; //содержит значение местоположения текущей буквы 
						float ra = UnityEngine.Random.Range(-50, 50);
						float rb = UnityEngine.Random.Range(-50, 50);
						float raw = Mathf.Sign(ra);
						float rbw = Mathf.Sign(rb);
						// Each horizontal offset is pushed to at least 200 in magnitude while
						// keeping its random sign, e.g. -30 becomes -230 and 12 becomes 212. Zero
						// has sign +1, so it becomes +200.
						ra = (Mathf.Abs(ra) + 200)*raw;
						rb = (Mathf.Abs(rb) + 200)*rbw;
						go_letters[i].transform.position = new Vector3(vec3_letters[i].x + ra, vec3_letters[i].y, vec3_letters[i].z + rb);
						// Translate works in local axes, so this extra random push follows the
						// text's rotation.
						go_letters[i].transform.Translate(new Vector3(UnityEngine.Random.Range(0, 1000), UnityEngine.Random.Range(0, 1000), UnityEngine.Random.Range(0, 1000)));
						
						letter_fly_script = (LetterFly)go_letters[i].GetComponent(typeof(LetterFly));
							  if ( letter_fly_script != null ) {
								letter_fly_script.target_pos = vec3_letters[i];
								// The target is kept as a screen point because LetterFly rebuilds
								// the world target from it every frame.
								letter_fly_script.target_pos_viewport = Camera.main.WorldToScreenPoint(letter_fly_script.target_pos);
								letter_fly_script.fly_speed = fly_speed;
								letter_fly_script.rotate_speed = UnityEngine.Random.Range(-90, 90);
							}
					} else {
						
						letter_fly_script = (LetterFly)go_letters[i].GetComponent(typeof(LetterFly));
						//если есть скрипт полета, то отключаем его
						if ( letter_fly_script != null ) {
							// Without fly mode the script is disabled; otherwise its Update would
							// pull the letter toward an unset target.
							letter_fly_script.enabled = false;
						}
					}
			}
		}

		//если уже существует массив с буквами
		if ( go_letters != null ) {
			// When letter_prefab is null, go_letters keeps whatever an earlier call left in it,
			// and that is what gets combined and centred.
			int len = go_letters.Length;//получаем длину массива
			uvbrushes = new GCharUV[len];//создаем экземпляр массива "щеток" для стандартных uv координат объекта буквы
			
			for (int i = 0; i < len; i++) {
				//создаем экземпляр/ссылку на класс щеток каждого объекта буквы и сохраняем в массив
				uvbrushes[i] = (GCharUV)go_letters[i].GetComponent(typeof(GCharUV)); 
			}

			//объединяем текст в меш
			if ( combine_flag == true ) {
				// CombineText clears combine_flag when no combiner exists, so a later CleanUpText
				// destroys the letters one by one instead.
				CombineText();
			}
			
	
				//если есть компонент класса MeshRenderer
				if ( renderer != null ) {
					//получаем размер его бокса
					Vector3 s = renderer.bounds.size;
					
					//если мы хотим чтобы текст центрировался
					if ( center_text == true ) {
						//перемещаем объект(нулевой объект иерархии текста) на позицию оригинальную(которую присвоили ему из самой сцены)
						//с точкой спауна по orignal posit. 
						transform.position = new Vector3(original_pos.x - s.x*0.5f, original_pos.y, original_pos.z);
					}
				}
			
		}
		
		
	}
	
	/// <summary>
	/// Converts the glyph's pixel rect into 0..1 UVs and scales the quad to the glyph's pixel size
	/// times size_mod. For example, a 32x64 rect on a 512x512 texture gives a UV size of
	/// 0.0625x0.125.
	/// </summary>
	void ChangeLetter ( int letter_id, int letter_code ) {
		
		
		//просчитываем и изменяем значения для UV координат и масштаба
		uv_base_x =	(g_font.GChars[letter_code].rect.x/texture_width);
		uv_base_y = (g_font.GChars[letter_code].rect.y/texture_height);
		uv_offset_x = (g_font.GChars[letter_code].rect.width/texture_width);
		uv_offset_y = (g_font.GChars[letter_code].rect.height/texture_height);
		
		
		go_letters[letter_id].transform.localScale = new Vector3(g_font.GChars[letter_code].rect.width*size_mod, 
																 g_font.GChars[letter_code].rect.height*size_mod, 
																 1);
		

		
		uvbrushes[letter_id].SetPreciseUV(uv_base_x, uv_base_y, uv_offset_x, uv_offset_y);

	}
	
	float uv_base_x;
	float uv_base_y;
	float uv_offset_x;
	float uv_offset_y;
	
	
	LetterFly letter_fly_script;

	int base_charcode_offset = 32;

}
