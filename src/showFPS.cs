using UnityEngine;

public class showFPS : MonoBehaviour
{
	private float update_interval = 1.0f;
	
	[SerializeField] public bool update_gui = true;
	
	private float accum; // FPS accumulated over the interval
	
	private int frames; // Frames drawn over the interval
	
	private float time_left; // Left time for current interval
	
	public static bool need_test = false;
	
	private int max_fps;
	private int second_count;
	void Start()
	{
		time_left = update_interval;
	}
	
	// Update is called once per frame
	void Update()
	{
		if(update_gui == false && need_test == false) return;
		
		time_left -= Time.deltaTime;
		// Sums timeScale/deltaTime per frame, e.g. 50 at 0.02 s; the mean over an interval is the
		// shown rate.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( time_left <= 0.0)
		{			
			if(need_test == true)
			{
				if((int)(accum/frames) > max_fps)
				{
					max_fps = (int)(accum/frames);
				}
				second_count++;
				// After eleven intervals, HQ is chosen when the best whole-number average exceeds
				// 20.
				if(second_count>10)
				{
					GameSettings.FlagHQ = (max_fps>20);
					InsertHighScore.SetOptionsHQ(GameSettings.FlagHQ);	
					need_test = false;
				}
			}
			
			if(guiText != null)
			{
				if(update_gui)
				{
				guiText.enabled = true;
				guiText.text = " fps: " + (accum/frames).ToString("f2");
				}
				else guiText.enabled = false;				
			}
			
			time_left = update_interval;
			accum = 0.0f;		
			frames = 0;
		}
	}
}
