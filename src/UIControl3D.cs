/*
 * Drives a 3D menu button from mouse events on its collider, fading the sibling objects N, H and P
 * found in Start. OnMouseOver, OnMouseDown and OnMouseExit only set the state_hover and
 * state_pressed flags; Update reads them every frame and steps each child's "_Color" alpha toward
 * the target for that state, and every half second switches off renderers of children faded near
 * zero. A press also latches state_pressed_once, which ButtonDown reports until
 * TempResetPressedState or FixHover clears it. Sounds and particle bursts come from a SoundControl
 * on the "Music" object and optional emitter children.
 */
using System.Collections;
using UnityEngine;

public class UIControl3D : MonoBehaviour
{
    public float hover_speed = 1.0f;
    public float pressed_speed = 1.0f;
    private bool state_hover = false;
    private bool state_pressed = false;
    /// <summary>
    /// Latch read by ButtonDown; set on each new press and cleared only by TempResetPressedState
    /// and FixHoverDelayed.
    /// </summary>
    private bool state_pressed_once = false;
    private bool hover_once = false;
    /// <summary>
    /// Cleared when a hover sound plays; Update sets it again once hov_counter passes one second.
    /// </summary>
    private bool allow_hover_sound = true;
    private bool button_enabled = true;
    public bool mute = false;
    public string sound_name_to_play = "";
    public bool mute_hover = false;
    public string hover_sound_name_to_play = "";
    [SerializeField]
    private Texture2D texture_disabled;
    [SerializeField]
    private Texture2D texture_normal;
    private float hov_counter = 0.0f;
    private float start_time = 0f;
    public string purpose_in_menu;
    /// <summary>
    /// While below 1, SetChildRenderer leaves the renderers of faded children as they are; HPFix
    /// counts it up over one second.
    /// </summary>
    private float hp_fix_timer;
    private bool state_pressed_finished = false;
    /// <summary>
    /// False while the pressed child's alpha rises toward 1, true while it falls back to 0.
    /// </summary>
    private bool pingpong_switch = false;
    private float delta_time;
    private float set_child_counter;
    private Transform child_normal;
    private Transform child_hover;
    private Transform child_pressed;
    private Transform child_fx;
    private Transform child_fx_pressed;
    private Transform child_fx_pressed_global;
    private ParticleEmitter p_emitter_fx;
    private ParticleEmitter p_emitter_fx_pressed;
    private ParticleEmitter p_emitter_fx_pressed_global;
    private SoundControl sound_control;
    public GUISkin ui_skin;
    private void SetLayerIgnoreRaycast()
    {
        // Layer 2 is Unity's built-in Ignore Raycast layer, so the collider stops receiving mouse
        // events; layer 0 is Default.
        gameObject.layer = 2;
    }
    private void SetLayerDefault()
    {
        gameObject.layer = 0;
    }
    private void AllowHoverSound()
    {
        allow_hover_sound = true;
    }
    /// <summary>
    /// Runs every frame the cursor stays over the collider; hover_once limits the particle burst
    /// and sound to the first such frame until OnMouseExit clears it. A press in progress
    /// suppresses hover.
    /// </summary>
    private void OnMouseOver()
    {
        if (!button_enabled)
            return;
        if (state_pressed)
            return;
        if (child_hover != null)
            child_hover.renderer.enabled = true;
        if (!hover_once)
        {
            if (p_emitter_fx != null)
                p_emitter_fx.Emit();
            hover_once = true;
            // With mute_hover false the default "button_menu_active" plays; with it true only a
            // non-empty custom name plays, so mute_hover swaps the sound rather than silencing it.
            if (sound_control != null && allow_hover_sound)
            {
                if (!mute_hover)
                {
                    sound_control.PlaySound("button_menu_active", transform.position, null);
                    allow_hover_sound = false;
                }
                else
                {
                    if (hover_sound_name_to_play != "")
                    {
                        sound_control.PlaySound(hover_sound_name_to_play, transform.position, null);
                        allow_hover_sound = false;
                    }
                }
            }
        }
        state_hover = true;
    }
    public void SetHoverState(bool boobs)
    {
        state_hover = boobs;
    }
    /// <summary>
    /// Setting the same value returns early. The texture of child_normal is swapped only when both
    /// textures are assigned; while disabled, Update clears state_hover every frame.
    /// </summary>
    public void EnableButton(bool boobs)
    {
        if (button_enabled == boobs)
            return;
        button_enabled = boobs;
        if (texture_normal != null && texture_disabled != null)
            if (button_enabled)
                child_normal.renderer.material.mainTexture = texture_normal;
            else
                child_normal.renderer.material.mainTexture = texture_disabled;
    }
    /// <summary>
    /// Ignored while disabled. Clearing state_pressed abandons a press fade midway, so Update falls
    /// back to the hover or idle fade.
    /// </summary>
    private void OnMouseExit()
    {
        if (!button_enabled)
            return;
        hover_once = false;
        state_hover = false;
        state_pressed = false;
        pingpong_switch = false;
    }
    private void OnMouseEnter()
    {
        hov_counter = 0.0f;
    }
    /// <summary>
    /// Needs both the component and the button enabled; clicks while a press fade is still running
    /// don't restart it or replay effects.
    /// </summary>
    private void OnMouseDown()
    {
        if (!enabled)
            return;
        if (!button_enabled)
            return;
        if (child_pressed != null)
            child_pressed.renderer.enabled = true;
        if (!state_pressed)
        {
            state_pressed = true;
            state_pressed_once = true;
            start_time = Time.time;
            if (p_emitter_fx_pressed != null)
                p_emitter_fx_pressed.Emit();
            if (p_emitter_fx_pressed_global != null)
                p_emitter_fx_pressed_global.Emit();
            // In "_Game_scene" a sound always plays, "button_press" unless mute, otherwise the
            // custom name if non-empty; in any other scene only the custom name plays, and only
            // when mute is set.
            if (Application.loadedLevelName == "_Game_scene")
            {
                if (!mute)
                    sound_control.PlaySound("button_press", Vector3.zero, null);
                else
                    if (sound_name_to_play != "")
                        sound_control.PlaySound(sound_name_to_play, Vector3.zero, null);
            }
            else
                if (mute)
                    if (sound_name_to_play != "")
                        sound_control.PlaySound(sound_name_to_play, Vector3.zero, null);
        }
    }
    public void TempResetPressedState()
    {
        state_pressed_once = false;
    }
    /// <summary>
    /// A disabled button reports false without clearing the latch, so re-enabling it exposes an
    /// earlier press again.
    /// </summary>
    public bool ButtonDown()
    {
        if (!button_enabled)
            return false;
        return state_pressed_once;
    }
    /// <summary>
    /// Before Start has run child_hover is still null, so the first enable does nothing; later
    /// enables cancel coroutines and hide the hover child.
    /// </summary>
    private void OnEnable()
    {
        if (child_hover != null)
        {
            StopAllCoroutines();
            Color cc = child_hover.renderer.material.GetColor("_Color");
            cc.a = 0;
            child_hover.renderer.material.SetColor("_Color", cc);
        }
    }
    /// <summary>
    /// Counts hp_fix_timer from 0 up to one second of frame time, yielding once per frame.
    /// </summary>
    private IEnumerator HPFix()
    {
        hp_fix_timer = 0f;
        while (hp_fix_timer < 1.0f)
        {
            hp_fix_timer += Time.deltaTime;
            yield return 0;
        }
    }
    /// <summary>
    /// Invoke with zero delay runs FixHoverDelayed by name later, not inside this call.
    /// </summary>
    public void FixHover()
    {
        Invoke("FixHoverDelayed", 0.0f);
    }
    /// <summary>
    /// Resets every state flag, including the press latch, and zeroes hover and pressed alpha; it
    /// requires both the H and P children to exist.
    /// </summary>
    private void FixHoverDelayed()
    {
        StopAllCoroutines();
        hover_once = false;
        state_hover = false;
        state_pressed = false;
        state_pressed_once = false;
        Color cc = child_hover.renderer.material.GetColor("_Color");
        cc.a = 0;
        child_hover.renderer.material.SetColor("_Color", cc);
        cc = child_pressed.renderer.material.GetColor("_Color");
        cc.a = 0;
        child_pressed.renderer.material.SetColor("_Color", cc);
    }
    /// <summary>
    /// Zero alpha also turns the renderer off, so a fully faded child is not drawn. A missing child
    /// is skipped.
    /// </summary>
    private void AdjustAlpha(Transform alpha_target, float alpha_value)
    {
        // Does nothing in the editor outside play mode.
        if (Application.isEditor && !Application.isPlaying)
            return;
        if (alpha_target == null)
            return;
        Color cc = alpha_target.renderer.material.GetColor("_Color");
        cc.a = alpha_value;
        alpha_target.renderer.material.SetColor("_Color", cc);
        if (alpha_value == 0)
            alpha_target.renderer.enabled = false;
        else
            alpha_target.renderer.enabled = true;
    }
    private void AdjustAlphaLerp(Transform alpha_target, float alpha_value, float alpha_speed)
    {
        AdjustAlphaLerp(alpha_target, alpha_value, alpha_speed, false);
    }
    /// <summary>
    /// Without pingpong each call moves alpha a fraction speed × deltaTime of the remaining gap and
    /// stops within 0.05 of the target: from 0 toward 1 at speed 1 and 0.02 s frames, 0.02 then
    /// 0.0396, settling near 0.95; Color.Lerp clamps the fraction, so speed × deltaTime ≥ 1 jumps
    /// straight there.
    /// </summary>
    private void AdjustAlphaLerp(Transform alpha_target, float alpha_value, float alpha_speed, bool pingpong)
    {
        if (Application.isEditor && !Application.isPlaying)
            return;
        if (alpha_target == null)
            return;
        Color tex_color = alpha_target.renderer.material.GetColor("_Color");
        Color fin_col = tex_color;
        fin_col.a = alpha_value;
        if (pingpong)
        {
            AdjustAlphaPingPongCor(alpha_target, tex_color, fin_col, alpha_speed, start_time);
        }
        else if (Mathf.Abs(tex_color.a - fin_col.a) >= 0.05f)
        {
            Color tmp_col = Color.Lerp(tex_color, fin_col, alpha_speed * Time.deltaTime);
            alpha_target.renderer.material.SetColor("_Color", tmp_col);
        }
    }
    private IEnumerator AdjustAlphaLerpCor(Transform alpha_target, Color a, Color b, float lerp_speed)
    {
        Color tmp_col = Color.Lerp(a, b, lerp_speed * Time.deltaTime);
        alpha_target.renderer.material.SetColor("_Color", tmp_col);
        yield return 0;
    }
    /// <summary>
    /// One step per call toward b while rising or toward 0 while falling, at pressed_speed. Only
    /// for child_pressed, alpha above 0.9 flips to falling and below 0.1 sets
    /// state_pressed_finished, which Update uses to end the press; at pressed_speed 1 and 0.02 s
    /// frames the rise from 0 takes about 114 frames.
    /// </summary>
    private void AdjustAlphaPingPongCor(Transform alpha_target, Color a, Color b, float lerp_speed, float start_time)
    {
        if (!enabled)
            return;
        Color color = Color.magenta;
        float a_value = a.a;
        float b_value = b.a;
        float lerp_value;
        if (!pingpong_switch)
            lerp_value = Mathf.Lerp(a_value, b_value, Time.deltaTime * pressed_speed);
        else
            lerp_value = Mathf.Lerp(a_value, 0.0f, Time.deltaTime * pressed_speed);
        color = a;
        color.a = lerp_value;
        alpha_target.renderer.material.SetColor("_Color", color);
        if (alpha_target == child_pressed)
        {
            if (color.a > 0.9 && !pingpong_switch)
            {
                pingpong_switch = true;
                start_time = Time.time;
            }
            if (color.a < 0.1f && pingpong_switch)
            {
                state_pressed_finished = true;
                pingpong_switch = false;
            }
        }
    }
    private void Update()
    {
        if (!button_enabled)
            state_hover = false;
        // hov_counter grows only while hover sound is blocked, and OnMouseEnter resets it, so
        // re-entering restarts the one-second wait.
        if (!allow_hover_sound)
        {
            hov_counter += Time.deltaTime;
            if (hov_counter > 1.0f)
            {
                AllowHoverSound();
            }
        }
        // Pressed: hover child rises at a third of pressed_speed, normal fades at a fifth, pressed
        // child pingpongs; the press ends when the pingpong reports finished.
        if (state_pressed)
        {
            AdjustAlphaLerp(child_hover, 1, pressed_speed / 3.0f);
            AdjustAlphaLerp(child_normal, 0, pressed_speed / 5.0f);
            AdjustAlphaLerp(child_pressed, 1, pressed_speed, true);
            if (state_pressed_finished)
            {
                state_pressed_finished = false;
                state_pressed = false;
            }
        }
        else
            if (state_hover)
            {
                // Hovering: hover child rises at full hover_speed while the other two fade at a
                // fifth of it.
                AdjustAlphaLerp(child_hover, 1, hover_speed);
                AdjustAlphaLerp(child_normal, 0, hover_speed / 5.0f);
                AdjustAlphaLerp(child_pressed, 0, hover_speed / 5.0f);
            }
            else
            {
                // Idle: normal child returns at full speed while hover and pressed fade out.
                AdjustAlphaLerp(child_normal, 1, hover_speed);
                AdjustAlphaLerp(child_hover, 0, hover_speed / 5.0f);
                AdjustAlphaLerp(child_pressed, 0, hover_speed / 5.0f);
            }
        // Renderer on/off states follow alpha only every half second, not every frame.
        set_child_counter += Time.deltaTime;
        if (set_child_counter > 0.5f)
        {
            SetChildRenderer(child_normal);
            SetChildRenderer(child_hover);
            SetChildRenderer(child_pressed);
            set_child_counter = 0;
        }
    }
    /// <summary>
    /// Alpha at or below 0.03 turns the renderer off, but only once hp_fix_timer has reached 1; any
    /// higher alpha turns it on. A missing child is skipped.
    /// </summary>
    private void SetChildRenderer(Transform _child)
    {
        if (_child == null)
            return;
        if (_child.renderer.material.color.a <= 0.03f)
        {
            if (hp_fix_timer < 1.0f)
                return;
            else
                _child.renderer.enabled = false;
        }
        else
            _child.renderer.enabled = true;
    }
    /// <summary>
    /// Children are looked up by name under the parent, so a parent is required; each emitter is
    /// taken only if its child exists. Hover and pressed start transparent and hidden, and an
    /// object named "Music" carrying a SoundControl must exist.
    /// </summary>
    private void Start()
    {
        child_normal = transform.parent.Find("N");
        child_hover = transform.parent.Find("H");
        child_pressed = transform.parent.Find("P");
        child_fx = transform.parent.Find("button_fx");
        if (child_fx != null)
            p_emitter_fx = child_fx.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
        child_fx_pressed = transform.parent.Find("button_fx_pressed");
        if (child_fx_pressed != null)
            p_emitter_fx_pressed = child_fx_pressed.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
        child_fx_pressed_global = transform.parent.Find("button_fx_pressed_global");
        if (child_fx_pressed_global != null)
            p_emitter_fx_pressed_global = child_fx_pressed_global.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
        AdjustAlpha(child_hover, 0);
        AdjustAlpha(child_pressed, 0);
        GameObject go_sound_control = GameObject.Find("Music");
        sound_control = go_sound_control.GetComponent<SoundControl>();
    }
}
