/*
 * Runs a modal window that lists the current profile's giftable items. Open claims exclusivity,
 * pauses game scripts, rebuilds the grid and plays the fade-in. Close plays the fade-out with
 * onFadeComplete as its callback. onFadeComplete then releases exclusivity, unpauses, raises
 * OnClose and hides the window. Each Open therefore needs a matching Close so that the pause and
 * the exclusivity claim are released.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gui_GiftingWindow : GuiWindow
{
	public UIButton closeButton;
	public UIGrid giftGrid;
	public GameObject giftTemplate;
	
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();
	
	private void close_onMouseClick()
	{
		Close ();
	}
	
	private void onFadeComplete()
	{
		exclusivity.drop(this);
		Game.current.PauseScripts = false;
		
		if (OnClose != null)
		{
			OnClose(this);
		}
		
		NGUITools.SetActive(gameObject, false);
	}

	public override void Open()
	{
		exclusivity.request(this);
		Game.current.PauseScripts = true;
		
		NGUITools.SetActive(gameObject, true);
		
		// Old rows are destroyed first, so reopening the window never duplicates entries.
		GCTools.DestroyChildGameObjects(giftGrid.transform);
		
		List<InventoryItem> allGifts = new List<InventoryItem>();
		foreach(InventoryItem ii in myProfileManager.currentProfile.inventory.items)
		{
			// Items flagged AskToWall are left out even when they are giftable.
			if((ii.Giftable && !ii.AskToWall))
			{
				allGifts.Add(ii);
			}
		}
		
		foreach (InventoryItem ii in allGifts)
		{
			GameObject newGui = NGUITools.AddChild(giftGrid.gameObject, giftTemplate);
			if(newGui!=null) 
			{
				// Padding the unlock level to three digits makes name order follow level order:
				// level 7 becomes "007_…", which sorts before "012_…".
				newGui.name = ii.GetGiftUnlockLevel().ToString().PadLeft(3,'0') + "_" + ii.name;
				newGui.GetComponent<Gui_GiftingTemplate>().Initialize(this, ii);
			}
			else
			{
				UnityEngine.Debug.Log("newGui is null!!");
			}
		}
		
		giftGrid.Reposition();

		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		
		UITweener fadeOut = GetComponent<UITweener>();
		if(fadeOut != null)
		{
			// The finish callback is cleared so that the fade-in cannot trigger onFadeComplete.
			// Only Close sets it.
			fadeOut.eventReceiver = null;
			fadeOut.callWhenFinished = string.Empty;
			fadeOut.Play(true);
		}
		
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	public override void Close()
	{
		UITweener fadeOut = GetComponent<UITweener>();
		if(fadeOut != null)
		{
			// Without a UITweener this callback is never set, so onFadeComplete does not run and
			// the pause stays on.
			fadeOut.eventReceiver = this.gameObject;
			fadeOut.callWhenFinished = "onFadeComplete";
			fadeOut.Play(false);
		}
		
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		
		UIDarkener.Instance.Hide(gameObject);
	}

	public override void Enqueue (System.Collections.Generic.Dictionary<string, string> parameters)
	{
	}
}
