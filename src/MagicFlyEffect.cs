/*
 * Flies a particle effect from its spawn point to a target in one unit of Level.game_delta_time,
 * along a vertical arc, growing from start_scale to full size. The caller picks the target first.
 * SetMagicFlaskNumber aims at a MagicButton found by its purpose_in_menu name. SetGoToCharacter
 * aims at a character. The first Update then fixes the end point and the flight runs frame by
 * frame. On arrival the particles stop, child FadeControllers hide and the object is destroyed
 * after 3 seconds. The button gets AddMana, or the character branch runs.
 */
using UnityEngine;

public class MagicFlyEffect : MonoBehaviour {
    private MagicButton target_button;           // set when the target flask is found
    private bool is_character;
    Hero girl;
    Character nexus;

    public float start_scale=0.2f; 
    /// <summary>
    /// Selects both the target flask (1 to 8) and the color. 9 marks a character target. Any value
    /// outside 1 to 9 falls to the default branches, which leave go_to untouched and use color 1.
    /// </summary>
    private int magic_flask_num=1;

    public int magic_cost = 1;

    public Color color_for_effect_1;
    public Color color_for_effect_2;
    public Color color_for_effect_3;
    public Color color_for_effect_4;
    public Color color_for_effect_5;
    public Color color_for_effect_6;
    public Color color_for_effect_7;
    public Color color_for_effect_8;
    public Color color_for_effect_9;
    
    public float trajectory_y_max = 80f;        // maximum height of flying

    private Vector3 go_to;
    public Vector3 target_offset;               // shifting end point a little bit
    private Vector3 start_pos;

    /// <summary>
    /// Accumulated game time, used directly as the Lerp fraction, so the flight lasts one unit of
    /// Level.game_delta_time.
    /// </summary>
    private float time;
    private bool set_go_to=false;               // check if needed to set goto position

    private bool go_to_finish=false;            // effect hit target


	// Use this for initialization
    void  Start ()
    {
        start_pos = transform.position;
        time = 0.0f;
        set_go_to = false;
	}

    


    void Update()
    {
        // Counted before the finish check, so time keeps growing after arrival; only the flight
        // code below reads it.
        time += Level.game_delta_time;
        if (go_to_finish) return;                // do nothing if this effect ended it's flight 
        
        if(set_go_to==false)                     // set end position. target button can be in different places
        {
            // Deferred to the first Update so the button position is read when the flight starts.
            // SetMagicFlaskNumber clears set_go_to so a later call looks the button up again.
            SetGoToPosition();
            set_go_to = true;
        }
        
        // linear move
        Vector3 linear = Vector3.Lerp(start_pos, go_to, time);
        
        
        // k is the fraction of the path still left: 1 at launch, 0 at arrival. Example: at time
        // 0.5, k is 0.5, so with start_scale 0.2 the scale is 1 - 0.5*0.8 = 0.6. The arc adds
        // 80*sin(0.5*pi) = 80 units, its peak.
        float k = (go_to - linear).magnitude / (go_to - start_pos).magnitude;

        //scale grows while approaching target
        transform.localScale = new Vector3(1f - k * (1f - start_scale), 1f - k * (1f - start_scale), 1f - k * (1f - start_scale));
        //parabolic trajectory
        k = trajectory_y_max * Mathf.Sin(k * Mathf.PI);

        // Height is added only to y of the straight-line point. It is zero at both ends because
        // sin(0) and sin(pi) are 0.
        transform.position = new Vector3(linear.x, linear.y + k, linear.z); ;

        // Lerp clamps its fraction at 1, so once time reaches 1, linear equals go_to and this
        // branch runs; go_to_finish stops every later frame.
        if (linear == go_to)
        {
            go_to_finish = true;                // target reached!
            
            // disabling particle
            ParticleEmitter pe = GetComponentInChildren<ParticleEmitter>();
            pe.emit = false;
            FadeController[] fade_scripts = GetComponentsInChildren<FadeController>();
            foreach(FadeController script in fade_scripts)
                script.Hide();
            // The 3 second delay lets the fading children and already emitted particles finish
            // before the object is removed.
            Destroy(gameObject, 3f);

            // A Character target gets TakePartOfLife(5f) directly. A Hero target only raises the
            // shared Level.ai_take_hero_life flag for other code to act on.
            if (is_character)
            {
                if (nexus != null)
                    nexus.TakePartOfLife(5f);
                if (girl != null)
                    Level.ai_take_hero_life = true;
            }
            else if (target_button != null)     // if not nexus
            {
                // target_button is set only by a successful FlaskPos lookup, so when no button was
                // found no mana is added.
                target_button.AddMana(magic_cost, true);
            }

        }
    }// update ()

   
    
    public void SetMagicFlaskNumber(int _number, int _combo_count)                                  // called from magicbutton
    {
        is_character = false;
        // Numbers outside 1 to 8 fall back to flask 1.
        if (_number >= 1 && _number <= 8)
            magic_flask_num = _number;
        else
            magic_flask_num = 1;
        SetEffectColors();

        set_go_to = false;                                                        // goto pos should be set again

        // set particle sizes
        ParticleEmitter pemit = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;
        // Only the upper bound is clamped. The size factor is combo/3+1: combo 3 gives 2x, and
        // combo 8 or more gives about 3.67x. It multiplies the current sizes, so each call scales
        // them again.
        if (_combo_count > 8)
            _combo_count = 8;
        pemit.minSize = pemit.minSize * ((float)_combo_count/3+1);
        pemit.maxSize = pemit.maxSize * ((float)_combo_count/3+1);
        
    }

    /// <summary>
    /// Aims 30 units above the character plus target_offset. A Character component is tried first
    /// and Hero is checked only if it is absent. Number 9 keeps SetGoToPosition from overwriting
    /// this target, and gives the effect color 9.
    /// </summary>
    public void SetGoToCharacter(GameObject _character, int _combo_count)
    {
        is_character = true;
        // get target_script and it's position
        go_to = _character.transform.position;
        go_to += target_offset;
        go_to.y += 30;
        nexus = _character.GetComponent(typeof(Character)) as Character;
        if (nexus==null)
            girl = _character.GetComponent(typeof(Hero)) as Hero;
        magic_flask_num = 9;
        SetEffectColors();
    }

    private void SetGoToPosition()
    {
        // Flask numbers map to the purpose_in_menu names of the buttons. 9 and any other value hit
        // default and keep the go_to already set.
        switch(magic_flask_num)
        {
            case 1:
                go_to = FlaskPos("game clone") +target_offset;
                break;
            case 2:
                go_to = FlaskPos("game gift")+target_offset;
                break;
            case 3:
                go_to = FlaskPos("game chain")+target_offset;
                break;
            case 4:
                go_to = FlaskPos("game teleport")+target_offset;
                break;
            case 5:
                go_to = FlaskPos("game bomb")+target_offset;
                break;
            case 6:
                go_to = FlaskPos("game earthquake")+target_offset;
                break;
            case 7:
                go_to = FlaskPos("game tile")+target_offset;
                break;
            case 8:
                go_to = FlaskPos("game impuls")+target_offset;
                break;
            default:
                break;
        }
    }

    private Vector3 FlaskPos(string _name)                                    // search for powerup flask
    {
        // Returns the first object tagged MagicButton whose purpose_in_menu matches, and records
        // that button as the mana target. With no match it returns the world origin and leaves
        // target_button as it was.
        GameObject[] buttons=GameObject.FindGameObjectsWithTag("MagicButton");

        for (int i = 0; i < buttons.Length; i++)
        {
            MagicButton button = buttons[i].GetComponent(typeof(MagicButton)) as MagicButton;
            if (button != null)
            {
                if (button.purpose_in_menu == _name)
                {
                    target_button = button;
                    return buttons[i].transform.position;
                }
            }
        }
        return new Vector3(0, 0, 0);
    }

    private void SetEffectColors()
    {
        Color effect_color;
        switch(magic_flask_num)
        {
            case 1:
                effect_color = color_for_effect_1;
                break;
            case 2:
                effect_color = color_for_effect_2;
                break;
            case 3:
                effect_color = color_for_effect_3;
                break;
            case 4:
                effect_color = color_for_effect_4;
                break;
            case 5:
                effect_color = color_for_effect_5;
                break;
            case 6:
                effect_color = color_for_effect_6;
                break;
            case 7:
                effect_color = color_for_effect_7;
                break;
            case 8:
                effect_color = color_for_effect_8;
                break;
            case 9:
                effect_color = color_for_effect_9;
                break;
            default:
                effect_color = color_for_effect_1;
                break;
        }
        // Only the red, green and blue of the chosen color are copied, so each material keeps its
        // own alpha. Renderers with other shaders keep their colors.
        Component[] mesh_renderers = GetComponentsInChildren(typeof(MeshRenderer));

        foreach (MeshRenderer mr in mesh_renderers)
        {
            if (mr.material.shader.name == "fairy/Particles/Additive" || mr.material.shader.name == "fairy/Transparent/VertexLit")
            {
                Color mat_color = mr.material.GetColor("_Color");
                mat_color.r = effect_color.r;
                mat_color.g = effect_color.g;
                mat_color.b = effect_color.b;

                mr.material.SetColor("_Color", mat_color);
            }
        }

        // Keys 1 to 3 of the color animation are tinted, while key 0 and any later keys keep their
        // colors. The array is written back so the animator uses the change.
        ParticleAnimator partan = GetComponentInChildren(typeof(ParticleAnimator)) as ParticleAnimator;
        if (partan != null)
        {
            Color[] colors = partan.colorAnimation;
            colors[1].r = effect_color.r;
            colors[1].g = effect_color.g;
            colors[1].b = effect_color.b;
            colors[2].r = effect_color.r;
            colors[2].g = effect_color.g;
            colors[2].b = effect_color.b;
            colors[3].r = effect_color.r;
            colors[3].g = effect_color.g;
            colors[3].b = effect_color.b;
            partan.colorAnimation = colors;
        }
    }
    
}
