/*
 * Lists the display's supported resolutions in an immediate-mode drop-down and switches to the one
 * picked. Start fills one GuiListItem per Screen.resolutions entry, and each OnGUI pass draws the
 * list when it is open, then the caption box with its toggle. Picking an item moves the Selected
 * mark to it, closes the list and applies that resolution full screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResolutionDropDown : MonoBehaviour {
	// The box with the caption and the toggle, wide enough for both; the list opens under it.
	private Rect DropDownRect = new Rect(20f, 210f, 180f, 24f);
	private Vector2 ListScrollPos;
	public bool DropdownVisible;
	public int SelectedListItem;
	private List<GuiListItem> MyListOfStuff;
	public string SelectedItemCaption;
	public string ButtonText;
	private Resolution[] resolutions;

	void Start () {
		resolutions = Screen.resolutions;
		MyListOfStuff = new List<GuiListItem>();
		for (int i = 0; i < resolutions.Length; i++) {
			MyListOfStuff.Add(new GuiListItem(resolutions[i].width, resolutions[i].height));
		}
	}

	void OnGUI () {
		if (DropdownVisible) {
			// The list hangs from the box's bottom edge: y 210 plus height 24 puts its top at 234.
			Rect listRect = new Rect(DropDownRect.x, DropDownRect.y + DropDownRect.height, 160f, 128f);
			GUILayout.BeginArea(listRect, "", "box");
			ListScrollPos = GUILayout.BeginScrollView(ListScrollPos, false, true);
			GUILayout.BeginVertical(GUILayout.Width(120f));
			for (int i = 0; i < MyListOfStuff.Count; i++) {
				// The current choice gets no button, because && skips GUILayout.Button when
				// Selected is true.
				if (!MyListOfStuff[i].Selected && GUILayout.Button(MyListOfStuff[i].Name)) {
					// -1 means nothing has been chosen yet; otherwise the previous item is
					// unmarked first.
					if (SelectedListItem != -1) {
						MyListOfStuff[SelectedListItem].disable();
					}
					SelectedListItem = i;
					MyListOfStuff[SelectedListItem].enable();
					DropdownVisible = false;
					Screen.SetResolution(MyListOfStuff[SelectedListItem].X, MyListOfStuff[SelectedListItem].Y, true, 0);
				}
			}
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}
		GUILayout.BeginArea(DropDownRect, "", "box");
		GUILayout.BeginHorizontal();
		SelectedItemCaption = SelectedListItem != -1 ? MyListOfStuff[SelectedListItem].Name : "Select an item...";
		ButtonText = !DropdownVisible ? ">>" : "<<";
		GUILayout.TextField(SelectedItemCaption);
		// The toggle's return value is stored back, so the next pass opens or closes the list.
		DropdownVisible = GUILayout.Toggle(DropdownVisible, ButtonText, "button", GUILayout.Width(32f), GUILayout.Height(20f));
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

/// <summary>
/// Holds one resolution, and Name joins X and Y, so 1920 and 1080 give "1920x1080".
/// </summary>
public class GuiListItem
{
    public bool Selected;
    public int X;
    public int Y;
    public string Name;
    public GuiListItem(bool mSelected, int wX, int hY)
    {
        Selected = mSelected;
        X = wX;
        Y = hY;
        Name = Convert.ToString(X) + "x" + Convert.ToString(Y);
    }
    public GuiListItem(int wX, int hY)
    {
        Selected = false;
        X = wX;
        Y = hY;
        Name = Convert.ToString(X) + "x" + Convert.ToString(Y);
    }
    public void enable()
    {
        Selected = true;
    }
    public void disable()
    {
        Selected = false;
    }
}
}
