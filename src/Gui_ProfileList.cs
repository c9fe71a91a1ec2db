/*
 * Lists profile names as radio-style ProfileListItem rows and switches profiles on close. Open
 * rebuilds the grid from the given names and the current selection. Checking a row writes its name
 * into Selected. Close asks the title screen to switch only when Selected differs from the active
 * profile.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gui_ProfileList : MonoBehaviour
{
	public UIScrollBar scrollBar;
	public UIGrid grid;
	public GameObject itemTemplate;
	public Gui_TitleScreen titleScreen;
	
	/// <summary>
	/// Written by ProfileListItem whenever a row becomes checked, and read by Close.
	/// </summary>
	public string Selected;
	
	private List<string> profileNames = new List<string>();
	
	
	void Awake()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	public void InitializeItems()
	{	
		GameObject newGui = null;
		foreach(string name in profileNames)
		{
			newGui = NGUITools.AddChild(grid.gameObject, itemTemplate);
			if(newGui!=null)
			{
				newGui.GetComponent<ProfileListItem>().Init(name, Selected, this);
			}
		}
		
		grid.Reposition();
	}
	
	void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
	}

	public void Open(List<string> names, string selected)
	{
		// The grid is cleared before rebuilding, so repeated Opens do not stack rows.
		GCTools.DestroyChildGameObjects(grid.transform);
		
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		
		NGUITools.SetActive(gameObject, true);
		
		// The caller's list is kept as it is, not copied.
		profileNames = names;
		Selected = selected;
		InitializeItems();
		
		GCTools.playTweens(gameObject, 0, true, true);
	}
	
	public void Close()
	{
		if(myProfileManager.ProfileName != Selected)
		{
			titleScreen.SwitchProfiles(Selected);
		}

		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");

		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
	}
}
