/*
 * Shows the player's pending Facebook app requests in a modal, paused window with a scrolling grid
 * of Gui_InboxItemTemplate rows. Open shows a loading header, clears the grid and calls
 * checkForMessages. That method either fetches requests, opens the Facebook upsell, or signs in
 * first. Whichever path completes, it ends in InitializeInboxRequests. Closing fades the window
 * out, and onFadeComplete then releases exclusivity, unpauses and raises OnClose. Rows call
 * DestroyMessage to remove themselves and refresh the header.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gui_InboxWindow : GuiWindow
{
	public UILabel headerLabel;
	public UIScrollBar scrollBar;
	public UIButton closeButton;
	public UIGrid inboxGrid;
	public GameObject inboxTemplate;
	public GameObject defaultInboxTemplate;
	
	private void close_onMouseClick()
	{
		Close ();
	}
	
	/// <summary>
	/// Rows are appended here, and the grid is cleared only in Open. The default invite row is
	/// always added last, even when there are no requests.
	/// </summary>
	public void InitializeInboxRequests()
	{
		GameObject newGui = null;

		foreach (AppRequest appRequest in FaceBookWrapper.getAllAppRequests())
		{
			newGui = NGUITools.AddChild(inboxGrid.gameObject, inboxTemplate);

			if(newGui!=null) 
			{
				newGui.GetComponent<Gui_InboxItemTemplate>().Initialize(appRequest, this);
			}
			else
			{
				UnityEngine.Debug.Log("newGui is null!!");
			}
		}

		newGui = NGUITools.AddChild(inboxGrid.gameObject, defaultInboxTemplate);
		newGui.GetComponent<Gui_InboxItemTemplate>().Initialize(null, this);

		if (myProfileManager.currentProfile != null)
		{
			// The header comes from FaceBookWrapper.AppRequestCount, not from the number of rows.
			// For example, 0 gives the empty text, 1 gives "1 " plus the singular text, and 3
			// gives "3 " plus the plural text.
			if (FaceBookWrapper.AppRequestCount <= 0)
			{
				headerLabel.text = Localization.Localize("ui_inbox_empty");
			}
			else if (FaceBookWrapper.AppRequestCount == 1)
			{
				headerLabel.text = "1 " + Localization.Localize("ui_inbox_single");
			}
			else
			{
				headerLabel.text = FaceBookWrapper.AppRequestCount + " " + Localization.Localize("ui_inbox_multiple");
			}
		}
		
		inboxGrid.Reposition();
	}
	
	private void onFadeComplete()
	{
		Service.get<Service_Exclusivity>().drop(this);
		Game.current.PauseScripts = false;
		
		if (OnClose != null)
		{
			OnClose(this);
		}
		
		NGUITools.SetActive(gameObject, false);
	}

	public override void Open()
	{
		headerLabel.text = Localization.Localize("ui_inbox_loading");
		GCTools.DestroyChildGameObjects(inboxGrid.transform);

		Service.get<Service_Exclusivity>().request(this);
		Game.current.PauseScripts = true;

		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);

		NGUITools.SetActive(gameObject, true);

		checkForMessages();

		UITweener fadeOut = GetComponent<UITweener>();
		if(fadeOut != null)
		{
			fadeOut.eventReceiver = null;
			fadeOut.callWhenFinished = string.Empty;
			fadeOut.Play(true);
		}
		
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	public void checkForMessages()
	{
		if (FaceBookWrapper.IsLoggedIn)
		{
			// Removing the handler before adding it keeps it subscribed once, even when
			// checkForMessages runs again after a sign-in.
			FaceBookWrapper.OnRequestsRecieved -= InitializeInboxRequests;
			FaceBookWrapper.OnRequestsRecieved += InitializeInboxRequests;
			
			FaceBookWrapper.GetUserPendingRequests();
		}
		else if (Gui_UpsellFacebook.instance != null)
		{
			Gui_UpsellFacebook.instance.onUpsellComplete -= upsellComplete;
			Gui_UpsellFacebook.instance.onUpsellComplete += upsellComplete;
	
			Gui_UpsellFacebook.instance.Open();
		}
		else
		{
			FaceBookWrapper.onLoginComplete -= signInComplete;
			FaceBookWrapper.onLoginComplete += signInComplete;
	
			FaceBookWrapper.SignIn();
		}
	}
	
	private void upsellComplete()
	{
		// If the upsell ended without a login, the list is built anyway, so the header and invite
		// row still replace the loading text.
		if (FaceBookWrapper.IsLoggedIn)
		{
			checkForMessages();
		}
		else
		{
			InitializeInboxRequests();
		}
	}

	private void signInComplete(bool result)
	{
		if (result)
		{
			checkForMessages();
		}
		else
		{
			InitializeInboxRequests();
		}
	}

	public override void Close()
	{
		UITweener fadeOut = GetComponent<UITweener>();
		if(fadeOut != null)
		{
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

	public void DestroyMessage(Gui_InboxItemTemplate message)
	{
		NGUITools.Destroy(message.gameObject);
		
		inboxGrid.Reposition();

		// The scroll bar is updated at once so that it matches the shorter grid.
		scrollBar.ForceUpdate();

		if (myProfileManager.currentProfile != null)
		{
			if (FaceBookWrapper.AppRequestCount <= 0)
			{
				headerLabel.text = Localization.Localize("ui_inbox_empty");
			}
			else if (FaceBookWrapper.AppRequestCount == 1)
            {
                headerLabel.text = "1 " + Localization.Localize("ui_inbox_single");
            }
            else
            {
                headerLabel.text = FaceBookWrapper.AppRequestCount + " " + Localization.Localize("ui_inbox_multiple");
            }
        }
    }
}
