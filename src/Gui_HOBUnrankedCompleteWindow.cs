/*
 * Shows the results of a completed unranked round: its score, the first found reward item and a
 * share button that posts the completion to Facebook. Sharing needs a login, so without one the
 * click goes through the upsell window first. Closing plays a tween whose callback,
 * onFadeComplete, hides the window, runs any pending congratulation script and deactivates the
 * congrats service.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Gui_HOBUnrankedCompleteWindow : GuiWindow
{
    public UISprite RewardImage;
    public UILabel itemNameLabel;
    public UILabel scoreLabel;
    public UIButton shareButton;

    private Puzzle currentPuzzle;

    private Service_CongratsBox congratsSvc = Service.get<Service_CongratsBox>();
    private Service_Scripting scripting = Service.get<Service_Scripting>();

    private void closeClicked()
    {
        Close();
    }

    private void onFadeComplete()
    {
        NGUITools.SetActive(gameObject, false);//turn it off after the tweens complete

        if (!string.IsNullOrEmpty(congratsSvc.scriptID))
        {
            scripting.runScript(congratsSvc.scriptID);
        }

        congratsSvc.deactivate();

        if (OnClose != null)
            OnClose(this);
    }
	
	void shareClicked()
	{
        if( FaceBookWrapper.IsLoggedIn )
        {
		    publishHobComplete();
        }
        else
        {
            // Without a login the share goes through the upsell.
            Gui_UpsellFacebook.instance.onUpsellComplete -= publishHobComplete;
            // Removing before adding keeps repeated clicks from stacking the handler, so
            // publishHobComplete runs once per completed upsell.
            Gui_UpsellFacebook.instance.onUpsellComplete += publishHobComplete;
            Gui_UpsellFacebook.instance.Open();
        }	
	}
	
	void publishHobComplete()
	{
        // Checked again because this also runs as the upsell callback, where the player may not
        // have logged in.
        if( FaceBookWrapper.IsLoggedIn )
        {
            bool sentPost = false;
            // This local variable hides the field and is looked up afresh from the last puzzle
            // instance.
            Puzzle currentPuzzle = myProfileManager.currentProfile.puzzles.getByName(Service_RHog.lastPuzzleInstance);
            if(currentPuzzle != null)
            {
                // sentPost holds the negation of PostHobComplete's result, so the button stays
                // enabled only when that call returns false.
                sentPost = !FaceBookWrapper.PostHobComplete( currentPuzzle.PublishID );
            }
            
            if(shareButton != null)
            {
                shareButton.isEnabled = sentPost;
            } 
        }	
	}

    /// <summary>
    /// Shows all HOB congratulations GUI's
    /// </summary>
    public override void Open()
    {
        // Sharing is re-enabled on every opening, since publishHobComplete may have disabled the
        // button.
        if(shareButton != null)
        {
            shareButton.isEnabled = true;
        }
        
		
        NGUITools.SetActive(gameObject, true);//turn this on before tweening or it won't be visible

        currentPuzzle = myProfileManager.currentProfile.puzzles.getByName(Service_RHog.lastPuzzleInstance);

        if (currentPuzzle != null && Game.current.currentScene.name.Contains("rhog") )
        {
            // Score and reward are filled only for an existing puzzle in an "rhog" scene;
            // otherwise the previous contents remain.
            scoreLabel.text = currentPuzzle.InstanceScore.ToString("#,##0");

            if (congratsSvc.FoundItems.Count > 0)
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
}
