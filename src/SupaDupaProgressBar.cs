using UnityEngine;

public class SupaDupaProgressBar : MonoBehaviour 
{	
	private float progress = 0.0f;
	
	// The width of the progress bar
	public float progressBarWidth = 300;
	
	
	void OnGUI()
	{
		// Make a label that shows what we are doing
		Rect r = new Rect((Screen.width-progressBarWidth+12.0f)/2.0f, (Screen.height-100.0f)/2.0f, progressBarWidth+12.0f, 100.0f);
		
		GUILayout.BeginArea(r);
		
		GUILayout.Label("Progress bar test");
		
		// Progress lives in this component and is fed back each OnGUI call, because the static
		// method keeps no state of its own.
		progress = ProgressBarTest("Working", progress, progressBarWidth);
		
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// A custom progress bar GUI component - customizes the appearance
	/// of the progress bar, keeps track of its progress and allows
	/// user input to leave the bar in the right place
	/// </summary>
	public static float ProgressBarTest(string title, float progress, float width)
	{
		// Check for a click on our custom button
		if (GUILayout.RepeatButton("Increase") && progress < 1.0f)
			progress += 0.01f;
		
		// Draw the box, with appropriate starting width
		GUILayout.BeginHorizontal(GUI.skin.GetStyle("Box"), GUILayout.Width(width+12.0f));
		
		// Draw the bar, with width relative to the progress amount
		GUILayout.Box("", GUILayout.Width(width*progress));
		
		GUILayout.EndHorizontal();
		
		
		// Draw % done
		Rect r = GUILayoutUtility.GetLastRect();
		Vector2 size = new Vector2();
		// The cast truncates, so 0.999 shows as 99%.
		string str_progress = title + " " + (int)(progress*100.0f) + "%";
		size = GUI.skin.GetStyle("Label").CalcSize(new GUIContent(str_progress));
		// Centres the text on the last layout rect, which is the bar's outer box drawn just above.
		r = new Rect(r.x+(r.width-size.x)/2.0f, r.y+(r.height-size.y)/2.0f, size.x, size.y);
		
		GUI.Label(r, str_progress);
		
		// Check for a click on our custom button
		if (GUILayout.Button("Reset"))
			progress = 0f;
		
		return progress;
	}
}
