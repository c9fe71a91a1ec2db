/*
 * Shows the reward from a completed unranked round. Inside an "rhog" scene, Open displays the
 * first found item's sprite and localized name, or clears the sprite when nothing was found. Close
 * plays the closing tween with onFadeComplete as its callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Gui_HOBUnrankedCompleteStandaloneWindow : GuiWindow
{
	public UISprite RewardImage;
	public UILabel itemNameLabel;
	
	private Puzzle currentPuzzle;
	
	private Service_CongratsBox congratsSvc = Service.get<Service_CongratsBox>();
	private Service_Scripting scripting = Service.get<Service_Scripting>();
	
	private void closeClicked()
	{
		Close();
	}
	
	/// <summary>
	/// Runs after the closing tween. The window hides, any pending congratulation script runs, the
	/// congrats service is deactivated and OnClose listeners are told last.
	/// </summary>
	private void onFadeComplete()
	{
        NGUITools.SetActive(gameObject, false);//turn it off after the tweens complete
		
		if(!string.IsNullOrEmpty(congratsSvc.scriptID))
		{
			scripting.runScript(congratsSvc.scriptID);
		}
		
		congratsSvc.deactivate();
		
		if(OnClose != null)
			OnClose(this);

	}
	
	private const int CLOSE = 0;
	private const int CLOSED = 0;
	private const int OPENED = 0;
	public override void Close()
	{    
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		
		//be certain to add a callback to turn off the object.
		GCTools.playTweens(gameObject, CLOSE, false, true, gameObject, "onFadeComplete");
    }

	public override void Enqueue(Dictionary<string, string> parameters)
	{
		
	}
	
    /// <summary>
    /// Opens the window for just the reward.
    /// </summary>
	public override void Open()
	{
        NGUITools.SetActive(gameObject, true);//turn this on before tweening or it won't be visible
		
		currentPuzzle = myProfileManager.currentProfile.puzzles.getByName(Service_RHog.lastPuzzleInstance);
		
		if(currentPuzzle != null && Game.current.currentScene.name.Contains("rhog"))
		{			
			// Only the first FoundItems entry is displayed; the loop breaks after one pass.
			if(congratsSvc.FoundItems.Count > 0)
			{
				foreach(KeyValuePair<InventoryItem, int> ki in congratsSvc.FoundItems)
				{
					RewardImage.spriteName = ki.Key.SpriteName;
					GCTools.ScaleSprite(RewardImage, new Vector3(128, 128, 128), true);
					itemNameLabel.text = Localization.Localize(ki.Key.name);
					break;
				}
			}
			else
			{
				RewardImage.spriteName = string.Empty;
			}
		}
		
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		
		GCTools.playTweens(gameObject, CLOSED, true, true, null, string.Empty);
		GCTools.playTweens(gameObject, OPENED, true);
    }
}
