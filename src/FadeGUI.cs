/*
 * Keeps a GUI alpha value in the range 0 to 1 and animates it. After delay_before_start it rises
 * from minimum to maximum at speed_in, waits delay_in_between, then falls toward minimum at
 * speed_out. Restart clamps the bounds, resets the timers and the start alpha, and unpauses.
 * Update steps the animation each frame while unpaused and sets finished once the fall reaches
 * minimum.
 */
using UnityEngine;
using System.Collections;

public class FadeGUI : MonoBehaviour
{	
	private float m_gui_alpha = 0.5f;
	public float gui_alpha
	{
		get
		{
			return m_gui_alpha;
		}
		set
		{
			m_gui_alpha = value;
			if(value < 0.0f) m_gui_alpha = 0.0f;
			if(value > 1.0f) m_gui_alpha = 1.0f;
		}
	}
	
	public float maximum = 1.0f;
	public float speed_in 	 = 0.6f;
	public float speed_out 	 = 1.2f;
	
	public bool  play_automatically	 = true;
	
	float time_after_start;
	public float time_in_between;
	public float delay_before_start;
	public float delay_in_between;
	public float minimum;
	private float t;
	public bool flipflop = true;
	bool paused;
	bool flipflop_state;
	
	public bool isPlaying = false;
	public bool finished = false;
	
	public void Play()
	{		
		paused = false;
	}

	public void Restart()
	{	
		if (minimum > 1)
			minimum = 1;
		if (minimum < 0)
			minimum = 0;
		if (maximum > 1)
			maximum = 1;
		if (maximum < 0)
			maximum = 0;
		t			   = 0;
		flipflop_state = flipflop;
		// With flipflop off the rise is skipped: alpha starts at maximum and the sequence begins
		// with the wait.
		if (flipflop == false)
			gui_alpha = maximum;
		else
			gui_alpha = minimum;
		time_after_start = 0;
		time_in_between = 0;
		Play();
	}

	void Start()
	{
		Restart ();
		// Overrides the unpause done by Restart when play_automatically is off.
		paused = !play_automatically;
	}
		
	public void Pause()
	{
		paused = true;
		isPlaying = false;
	}
	
	public bool IsMinimum()
	{
		return (gui_alpha == minimum);
	}
	
	public bool IsMaximum()
	{
		return (gui_alpha == maximum);
	}
	
	void GoUp()
	{			
		gui_alpha = Mathf.Lerp(minimum, maximum, t);
		t += speed_in * Time.deltaTime;			
				
		if(gui_alpha == maximum)
		{
			flipflop_state  = false;						
			t = 0;
		}
	}
	
	void GoDown()
	{	
		gui_alpha = Mathf.Lerp(maximum, minimum, t);
		t += speed_out * Time.deltaTime;						
	}
	
	/// <summary>
	/// All the work runs before the first yield, so each StartCoroutine call from Update makes one
	/// step within that frame.
	/// </summary>
	IEnumerator Fade()
	{		
		if(!paused) {
			isPlaying = true;
			if (time_after_start > delay_before_start) {
				if (flipflop_state) {
					GoUp();
				}
				else
				{
					if(time_in_between > delay_in_between)
					{
						GoDown();
					}
					else
					{
						time_in_between += Time.deltaTime;
					}
				}
			} else {
				time_after_start += Time.deltaTime;
			}
		}
		yield return 0;
	}
	
	
	
	void Update () 
	{
		if(!paused)
			StartCoroutine(Fade());
		
		// This counts as finished only after the wait between the legs has started and the alpha
		// has come down to minimum.
		if (time_in_between > 0 && gui_alpha == minimum) {
			finished = true;
		}
	}
}
