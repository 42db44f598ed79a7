/*
 * Drives one menu magic button's overlays, particle effects and mana gauge from mouse events and a
 * clamped mana value. Start must run first, because it caches sibling transforms found by fixed
 * names under the parent. The mouse handlers only set hover and pressed flags. Update then fades
 * the H, H2 and P overlays toward those states, eases the gauge toward mana_count, and turns
 * enable_magic on once mana covers curr_magic_cost. Callers spend and refund mana through
 * GetManaForMagic and ReturnMana, and read clicks through ButtonDown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Скрипт для кнопки в меню. Скрипт подключается к плоскости перед
//кнопками - #obj_example_1	
public class MagicButton : MonoBehaviour 
{
	/// <summary>
	/// Multipliers for the per-frame alpha lerps; Update passes fractions of them, such as a fifth
	/// of hover_speed, for slower fades.
	/// </summary>
	public float hover_speed		= 22f;
	public float pressed_speed		= 25f;
	private bool state_hover		= false;
	private bool state_pressed		= false;
	private bool state_pressed_once = false;
	private bool enable_magic		= false;
	/// <summary>
	/// Target alpha of the H2 overlay while hovered or pressed.
	/// </summary>
	public float h2_alpha			= 0.5f;
	
	/// <summary>
	/// While false, OnMouseDown ignores clicks; ResetMana sets it back to true.
	/// </summary>
	public bool enable_in_tutorial	= true;

	public Color tint_color = Color.white;
	
	public Texture2D normal_texture;
	public Texture2D disabled_texture;
	public Texture2D oil_texture;

	[SerializeField]
	private GameObject hint;                //Зажигание хинта на кнопке
	private GameObject create_hint;         //Созданный хинт

	private Material light_mat;
	/// <summary>
	/// Gauge light alpha at full mana while magic is enabled; the disabled value applies below
	/// cost. For example, 15 of 30 mana gives 50% and an alpha of 0.375.
	/// </summary>
	[SerializeField]
	private float light_mat_alpha			= 0.75f;
	[SerializeField]
	private float light_mat_alpha_disabled  = 0.3f;

	public string purpose_in_menu = string.Empty;
	
	/// <summary>
	/// Update draws a random interval between these two bounds. Each time it runs out while mana
	/// covers the cost, the full sound plays unless the button is oil.
	/// </summary>
	[SerializeField]
	private float min_full_fill_button_time = 10f; //eсли кнопка полная и стоит в позиции больше этого времени издаёт звук и эффект
	[SerializeField]
	private float max_full_fill_button_time = 20f;
	
	[SerializeField]
	private Vector3 hint_offset = Vector3.zero;   //смещение хинта

	////magic mana logic
	private float mana_change_time		= 0f;//время для описачи через лерп значения маны на кнопке
	private bool button_enabled			= true;//активна кнопка персонажа или нет
	/// <summary>
	/// Starts away from every clamped mana value, so the gauge animation runs on the first frames.
	/// </summary>
	private float last_mana_count		= -10f;//начальная мана у кнопки = -10
	/// <summary>
	/// Starts at -1, so Start's ManaCount = 0 passes the value != mana_count check and resets
	/// mana_change_time.
	/// </summary>
	private int mana_count				= -1;//начальная мана у кнопки = -1
	public int max_mana_count			= 30;//максимальная люимая мана у кнопки
	/// <summary>
	/// curr_magic_cost is derived from this value by SetCurrentMagicCost.
	/// </summary>
	public int magic_cost = 10;                  //цена на кнопке - получается из in_menu_magic_table
	private int curr_magic_cost			= 0;
	/// <summary>
	/// While true, the oil overlay and texture show, hover and clicks are ignored, and magic cannot
	/// be enabled.
	/// </summary>
	private bool is_oil					= false;//возможна ли активация другим магом...?кнопка маны активна только с одним персом и всё
	////magic mana logic

	//tm
	private float full_fill_button_time = 0f;
	//tm
	
	[SerializeField]
	private float time_for_hint = 1f;              //В зависимости от кол-ва пройденных уровней hint показывается каждые 1 / 1,5 / 2 сек
	[SerializeField]
	private float time_for_hint_2 = 1.5f;
	[SerializeField]
	private float time_for_hint_3 = 2f;
	/// <summary>
	/// Counts down while hovering. After a hint shows it is set to 10000000, so the hint does not
	/// repeat during the same hover; OnMouseExit resets it.
	/// </summary>
	private float curr_time_for_hint = 0f;
	
	//UV_offset for silver bar
	private Transform child_normal;
	private Transform child_hover;
	private Transform child_hover_2;
	private Transform child_pressed;
	private Transform child_oil;

	private Transform child_fx;
	private Transform child_fx_pressed;
	private Transform child_fx_pressed_global;

	private ParticleEmitter button_fx_magic_up;
	private ParticleEmitter button_fx_pressed_magic;
	private ParticleEmitter button_fx_magic_in;

	public Color fx_magic_get_color = Color.white;
	public Color fx_magic_up_color = Color.white;
	public Color fx_pressed_magic_color = Color.white;
	public Color fx_magic_in_color = Color.white;

	/// <summary>
	/// Every named child must exist: N, H, H2, P, the three particle effects, mana/mana_tx and
	/// mana/light/light. Only oil may be absent, because SetOil checks for it. The light starts at
	/// alpha 0, and all overlays start hidden.
	/// </summary>
	private void Start () 
	{
		//1. Get transforms
		child_normal = transform.parent.Find("N");
		child_hover = transform.parent.Find("H");
		child_hover_2 = transform.parent.Find("H2");
		child_hover_2.renderer.material.SetColor("_Color", tint_color);

		child_pressed = transform.parent.Find("P");
		child_oil = transform.parent.Find("oil");

		//particle parent
		Transform _part = transform.parent.Find("button_fx_magic_up");
		button_fx_magic_up = (ParticleEmitter) _part.GetComponent(typeof(ParticleEmitter));
		SetTintColorForEffect(_part, fx_magic_up_color);

		_part = transform.parent.Find("button_fx_pressed_magic");
		button_fx_pressed_magic = (ParticleEmitter) _part.GetComponent(typeof(ParticleEmitter));
		SetTintColorForEffect(_part, fx_pressed_magic_color);

		_part = transform.parent.Find("button_fx_magic_in");
		button_fx_magic_in = (ParticleEmitter) _part.GetComponent(typeof(ParticleEmitter));
		SetTintColorForEffect(_part, fx_magic_in_color);

		Transform _mana = transform.parent.Find("mana");
		Transform _mana_tx = _mana.Find("mana_tx");
		_mana_tx.renderer.material.SetColor("_Color", tint_color);

		Transform _light = _mana.Find("light");
		Transform _light_tx = _light.Find("light");
		light_mat = _light_tx.renderer.material;
		Color _c = tint_color;
		_c.a = 0f;
		
		light_mat.SetColor("_Color", _c);
		SetOil();
		AdjustAlpha(child_hover, 0f);
		AdjustAlpha(child_hover_2, 0f);
		AdjustAlpha(child_pressed, 0f);
		ManaCount = 0;
		TweakRenderer(child_pressed,false);
		TweakRenderer(child_hover, false);
		TweakRenderer(child_hover_2, false);
		// The first full-button sound interval is randomised, and the cost starts at full
		// (non-artefact) price.
		curr_time_for_hint = time_for_hint;
		
		//tm
		full_fill_button_time = Random.Range(min_full_fill_button_time, max_full_fill_button_time);
		//tm
		
		SetCurrentMagicCost(false);
	}

	private void Update () 
	{
		if(!button_enabled)
		{
			return;
		}

		// The pressed overlay uses the ping-pong path; H and H2 fade in at a third of
		// pressed_speed.
		if(state_pressed)
		{
			AdjustAlphaLerp(child_hover, 1f, pressed_speed/3);
			AdjustAlphaLerp(child_hover_2, h2_alpha, pressed_speed/3);
			AdjustAlphaLerp(child_pressed, 1f, pressed_speed, true); 

			// AdjustAlphaPingPongCor sets this flag after P has faded back down; clearing both
			// flags hands control back to the hover and idle branches.
			if(state_pressed_finished)
			{
				state_pressed_finished = false;
				state_pressed = false;
			}
		}
		else if(state_hover)
		{
			AdjustAlphaLerp(child_hover, 1f, hover_speed);
			AdjustAlphaLerp(child_hover_2, h2_alpha, hover_speed);
			AdjustAlphaLerp(child_pressed, 0f, hover_speed/5f);
		}
		else
		{
			AdjustAlphaLerp(child_hover, 0f, hover_speed/5f); 
			AdjustAlphaLerp(child_hover_2, 0f, hover_speed/5f); 
			AdjustAlphaLerp(child_pressed, 0f, hover_speed/5f);
		}

		// mana_change_time accumulates and is used as the lerp factor, so the ease speeds up and
		// lands exactly on mana_count once it reaches 1, about one second after a change. For
		// example, at 60 fps, 0 to 30 gives 0.5 on the first frame.
		if(last_mana_count != mana_count)
		{
			mana_change_time += Time.deltaTime;

			last_mana_count = Mathf.Lerp(last_mana_count, mana_count, mana_change_time); 
			AnimatedTexture _at = (AnimatedTexture)transform.parent.GetComponentInChildren(typeof(AnimatedTexture));
			
			float cur_value = (last_mana_count * 100.0f)/(float)max_mana_count;

			if(_at != null)
			{
				// Maps 0–100% onto a texture offset from -22 to 32. For example, 50% gives 27 - 22
				// = 5.
				_at.y_offset = (int)((cur_value/100.0f)*54.0f - 22.0f);
			}

			Color _light_color = tint_color;//Color.white;

			if(enable_magic)
			{
				_light_color.a = (cur_value/100.0f)*light_mat_alpha;
				light_mat.SetColor("_Color", _light_color);
			}

			else
			{
				_light_color.a = (cur_value/100.0f)*light_mat_alpha_disabled;
				light_mat.SetColor("_Color", _light_color);
			}
		}
		else
		{
			mana_change_time = 0f;
		}

		//tm
		if(mana_count >= curr_magic_cost)
		{
			// Reaching the cost for the first time emits the rise effect, plays the enable sound
			// and sets enable_magic. Dropping below the cost clears it, so the effect replays on
			// the next refill.
			full_fill_button_time -= Level.game_delta_time;

			if(full_fill_button_time < 0)
			{
				if(!is_oil)
				{
					Level.sound_control.PlaySound("magic_button_full", transform.position, null);
				}

				full_fill_button_time = Random.Range(min_full_fill_button_time, max_full_fill_button_time);
			}

			if(!enable_magic && !is_oil)
			{
				button_fx_magic_up.Emit();

				Level.sound_control.PlaySound("magic_button_enable",transform.parent.transform.position, null);

				enable_magic = true;
			}
		}
		
		else
		{
			enable_magic = false;
		}
		//tm
		
		//2. Weaken materials
		if(is_oil)
		{
			// The base texture shows oil first, then enabled or disabled depending on whether mana
			// covers the cost.
			child_normal.renderer.material.mainTexture = oil_texture;
		}

		else
		{
			if(enable_magic)
			{
				child_normal.renderer.material.mainTexture = normal_texture;
			}

			else
			{
				child_normal.renderer.material.mainTexture = disabled_texture;
			}
		}

		// Overlays outside their active state are hidden once their alpha falls to 0.05 or below.
		if(!state_pressed)
		{
			TweakRenderer(child_pressed);
		}

		if(!state_hover)
		{
			TweakRenderer(child_hover);
			TweakRenderer(child_hover_2);
		}
	}

	/// <summary>
	/// Hover does nothing while the button is disabled, pressed, below cost or oil. Otherwise it
	/// sets the cursor, counts down the hint delay, and forces H and H2 visible so they can fade
	/// in.
	/// </summary>
	private void OnMouseOver()
	{
		if(!button_enabled || state_pressed || !enable_magic || is_oil)
		{
			return;
		}
		
		Level.mouse_cursor.CursorID = 4;

		curr_time_for_hint -= Level.game_delta_time;

		if(curr_time_for_hint <= 0)
		{
			if(hint != null)
			{
				// The create_hint null check keeps to one hint instance per hover.
				if(create_hint == null)
				{
					create_hint = (GameObject)Object.Instantiate(hint, transform.position + hint_offset, Quaternion.identity);
					curr_time_for_hint = 10000000f;
				}
			}
			
			else
			{
				curr_time_for_hint = 10000000f;
				// The timer is parked in both cases, but the dialogue hint shows only for a
				// positive block count, and it receives that count minus one.
				int _block_count = Level.GetMagicBlockNumber(purpose_in_menu);

				if(_block_count > 0)
				{
					Level.dialogue_script.ShowHint(transform.position + hint_offset, purpose_in_menu, 2f, _block_count -1);//2 - over menu hint
				}
			}
		}

		state_hover = true;

		TweakRenderer(child_hover, true);
		TweakRenderer(child_hover_2, true);
	}

	/// <summary>
	/// Toggles every MeshRenderer under the parent and this component itself, so Update stops while
	/// the button is disabled. Enabling calls SetOil again because the loop has just switched the
	/// oil renderer on regardless of is_oil.
	/// </summary>
	public void EnableButton(bool _enabled)
	{
		button_enabled = _enabled;//выход - установление состояния старта кнопки	
		Component[] renderers = gameObject.transform.parent.GetComponentsInChildren(typeof(MeshRenderer));

		foreach(MeshRenderer _t in renderers)
		{
			_t.enabled = _enabled;
		}

		if(_enabled)
		{
			enabled = true;
			SetOil();
		}

		else
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Shows the oil overlay at full alpha or hides it at 0; it returns quietly when the oil child
	/// or its renderer is missing.
	/// </summary>
	private void SetOil()
	{
		if(child_oil == null || child_oil.renderer == null)
		{
			return;
		}
		
		if(is_oil)
		{
			AdjustAlpha(child_oil, 1.0f);
			child_oil.renderer.enabled = true;
		}

		else
		{
			AdjustAlpha(child_oil, 0.0f);
			child_oil.renderer.enabled = false;
		}
	}

	public bool IsEnableMagic()
	{
		return enable_magic;
	}

	/// <summary>
	/// A spawned hint has its FadeObject played from its current alpha down to 0, with
	/// destroy_parent_after_fade set.
	/// </summary>
	private void OnMouseExit()
	{
		if(create_hint)
		{
			FadeObject _f = create_hint.GetComponentInChildren<FadeObject>();
			_f.destroy_parent_after_fade = true;
			_f.maximum = _f.CurrentAlpha;
			_f.minimum = 0.0f;
			_f.Play();
		}

		// The next hint delay depends on current_level from ResetMana: below 30 gives
		// time_for_hint, 30–44 gives time_for_hint_2, and 45 or more gives time_for_hint_3.
		if(current_level < 30)
		{
			curr_time_for_hint = time_for_hint;
		}

		else if(current_level < 45)
		{
			curr_time_for_hint = time_for_hint_2;
		}

		else
		{
			curr_time_for_hint = time_for_hint_3;
		}

		// The hint timer resets even for disabled or oil buttons, but hover and press state are
		// cleared only otherwise. Clearing pingpong_switch makes the next press start by fading
		// in.
		if(!button_enabled || is_oil)
		{
			return;
		}
		
		state_hover		= false;
		state_pressed	= false;
		pingpong_switch	= false;
	}

	//Changed To MouseDown 
	private void OnMouseDown()
	{
		// Clicks count only when magic is enabled. state_pressed_once stays latched for ButtonDown
		// until TempResetPressedState clears it, and a second click is ignored while the press
		// animation runs.
		if(!button_enabled || !enable_magic || is_oil || !enable_in_tutorial)
		{
			return;
		}

		if(!state_pressed)
		{
			state_hover	= false;
			state_pressed = true;
			state_pressed_once = true;
			start_time = Time.time;
			Level.mouse_cursor.CursorID = 1;

			if(button_fx_pressed_magic != null)
			{
				button_fx_pressed_magic.Emit();
			}

			TweakRenderer(child_pressed, true);
		}
	}

	public bool IsOil
	{
		get
		{
			return is_oil;
		}

		set
		{
			// A disabled button forces the value to false. SetOil runs only when the value
			// actually changes.
			if(!button_enabled)
			{
				value = false;
			}
			
			if(is_oil == value)
			{
				return;
			}

			is_oil = value;

			SetOil();
		}
	}

	/// <summary>
	/// ResetMana stores a mana snapshot here, and SetSaveManaCount restores it through the clamping
	/// setter.
	/// </summary>
	private int		save_mana_count			= 0;
	private int		current_level			= 0;

	/// <summary>
	/// Keeps the current mana, re-allows clicks and refreshes the level used for the hint delay.
	/// </summary>
	public void ResetMana()
	{
		save_mana_count		= ManaCount;
		enable_in_tutorial	= true;
		
		current_level = InsertHighScore.GetLastLevelEasy();
	}

	public void SetSaveManaCount()
	{
		ManaCount = save_mana_count;
	}

	public void TempResetPressedState()
	{
		state_pressed_once = false;
	}

	/// <summary>
	/// Reports the latched click, always false while the button is disabled.
	/// </summary>
	public bool ButtonDown()
	{
		if(!button_enabled)
		{
			return false;
		}
		return state_pressed_once;
	}
	
	/// <summary>
	/// Sets the alpha immediately, without any lerp.
	/// </summary>
	private void AdjustAlpha(Transform alpha_target, float alpha_value)
	{
		Color _color = alpha_target.renderer.material.GetColor("_Color");
		_color.a = alpha_value;
		alpha_target.renderer.material.SetColor("_Color", _color);
	}
	
	private void AdjustAlphaLerp(Transform alpha_target, float alpha_value, float alpha_speed)
	{
		AdjustAlphaLerp(alpha_target, alpha_value, alpha_speed, false);
	}

	private float start_time = 0f;
	private bool state_pressed_finished = false;
	private bool pingpong_switch = false;
	
	/// <summary>
	/// Without ping-pong, the colour moves a fraction alpha_speed * Level.game_delta_time toward
	/// the target each call and is skipped once equal. With ping-pong, a coroutine starts on each
	/// call and does its single step at once, before its first yield.
	/// </summary>
	private void AdjustAlphaLerp(Transform alpha_target, float alpha_value, float alpha_speed, bool pingpong)
	{
		Color _color = alpha_target.renderer.material.color;
		Color _temp_color = _color;
		_temp_color.a = alpha_value;

		if(pingpong)
		{
			StartCoroutine(AdjustAlphaPingPongCor(alpha_target, _color, _temp_color, alpha_speed, start_time));
		}
		
		else
		{
			if(_color != _temp_color)
			{	
				Color _result_color = Color.Lerp(_color, _temp_color, alpha_speed*Level.game_delta_time);
				alpha_target.renderer.material.color = _result_color;
			}
		}
	}
	
	private IEnumerator AdjustAlphaLerpCor(Transform alpha_target, Color a, Color b, float lerp_speed)
	{
		Color _result_color = Color.Lerp(a, b, lerp_speed*Time.deltaTime);
		alpha_target.renderer.material.SetColor("_Color", _result_color);
		yield return 0;
	}

	/// <summary>
	/// Skipped while the left button is held and alpha is above 0.9, so holding keeps P lit. For
	/// example, with pressed_speed 25 and dt 0.016 (t = 0.4), alpha goes 0.4, 0.64, 0.78, 0.87,
	/// 0.92 and then switches, falling 0.55, 0.33, 0.20, 0.12, 0.07 until finished.
	/// </summary>
	private IEnumerator AdjustAlphaPingPongCor(Transform alpha_target, Color a, Color b, float lerp_speed, float start_time)
	{
		if(!(Input.GetMouseButton(0) && a.a > 0.9f))
		{
			Color _last_color = new Color(1f, 0f, 1f, 1f);

			float _from = a.a;
			float _to = b.a;

			float _result = 0f;

 			if(!pingpong_switch)
			{
 				_result = Mathf.Lerp(_from, _to, Time.deltaTime*pressed_speed);
			}
			
			else
			{
				_result = Mathf.Lerp(_from, 0.0f, Time.deltaTime*pressed_speed);
			}

			_last_color = a;
			_last_color.a = _result;

			alpha_target.renderer.material.SetColor("_Color", _last_color);

			if(alpha_target == child_pressed)
			{
				if(_last_color.a > 0.9 && !pingpong_switch)
				{
					pingpong_switch = true;
					start_time = Time.time;
				}

				if(_last_color.a < 0.1f && pingpong_switch)
				{
					state_pressed_finished = true;
					pingpong_switch = false;
				}
			}
		}

		yield return 0;
	}
	
	/// <summary>
	/// Shows or hides the renderer from its current alpha, using 0.05 as the cutoff.
	/// </summary>
	private void TweakRenderer(Transform t)
	{
		if(t != null)
		{
			if(t.renderer.material.GetColor("_Color").a <= 0.05f)
			{
				t.renderer.enabled = false;	
			}

			else
			{
				t.renderer.enabled = true;	
			}
		}
	}
	
	/// <summary>
	/// Forces visibility whatever the alpha is; the callers use it to start fades from a visible
	/// overlay.
	/// </summary>
	private void TweakRenderer(Transform t, bool state)
	{
		if(t != null && t != null)
		{
			t.renderer.enabled = state;	
		}
	}

	/// <summary>
	/// Replaces the RGB of the first five colorAnimation keys, keeps each key's alpha and writes
	/// the array back. The array must have at least five entries.
	/// </summary>
	private void SetTintColorForEffect(Transform _effect, Color _color)
	{
		ParticleAnimator _pa = (ParticleAnimator)_effect.GetComponent(typeof(ParticleAnimator));		

		if(_pa != null)
		{
			Color[] _color_list = _pa.colorAnimation;

			_color_list[0].r = _color.r;
			_color_list[0].g = _color.g;
			_color_list[0].b = _color.b;

			_color_list[1].r = _color.r;
			_color_list[1].g = _color.g;
			_color_list[1].b = _color.b;

			_color_list[2].r = _color.r;
			_color_list[2].g = _color.g;
			_color_list[2].b = _color.b;

			_color_list[3].r = _color.r;
			_color_list[3].g = _color.g;
			_color_list[3].b = _color.b;

			_color_list[4].r = _color.r;
			_color_list[4].g = _color.g;
			_color_list[4].b = _color.b;

			_pa.colorAnimation = _color_list;
		}
	}

	/// <summary>
	/// Artefacts halve the cost with integer division, so 15 becomes 7.
	/// </summary>
	public void SetCurrentMagicCost(bool is_artefact)
	{
		if(is_artefact)
		{
			curr_magic_cost = magic_cost/2;
		}

		else
		{
			curr_magic_cost = magic_cost;
		}
	}

	//Mana Count logic
	public int ManaCount
	{
		get
		{
			return mana_count;
		}

		set
		{
			// Clamps to 0..max_mana_count; for example, 35 with a maximum of 30 stores 30. Only a
			// real change resets mana_change_time, which restarts the gauge ease.
			if(value < 0)
			{
				value = 0;
			}
			
			if(value > max_mana_count)
			{
				value = max_mana_count;
			}

			if(value != mana_count)
			{
				mana_change_time = 0f;
				mana_count = value;
			}
		}
	}

	/// <summary>
	/// The in-effect is emitted even when the clamp stops mana from rising.
	/// </summary>
	public void AddMana(int _count, bool _play_sound)
	{
		ManaCount += _count;

		if(button_fx_magic_in != null)
		{
			button_fx_magic_in.Emit();
		}

		if(_play_sound)
		{
			Level.sound_control.PlaySound("magic_button_add_mana1", transform.parent.transform.position, null);
			Level.sound_control.PlaySound("magic_button_add_mana2", transform.parent.transform.position, null);
		}
	}
	
	/// <summary>
	/// All or nothing: with too little mana it returns false and leaves mana unchanged.
	/// </summary>
	public bool GetMana(int _count)
	{
		if(mana_count < _count)
		{
			return false;
		}

		else
		{
			ManaCount -= _count;
			return true;
		}
	}

	/// <summary>
	/// Pairs with ReturnMana, which refunds the same curr_magic_cost silently but still emits the
	/// in-effect.
	/// </summary>
	public bool GetManaForMagic()
	{
		return GetMana(curr_magic_cost);
	}

	public void ReturnMana()
	{
		AddMana(curr_magic_cost, false);
	}
	//Mana Count logic
}
