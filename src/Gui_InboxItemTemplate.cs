/*
 * Drives one inbox row, which is either a Facebook app request (ASK or GIFT) or, when the request
 * is null, the default invite-friends row. SetLabels fills the text and icon from the request, the
 * sender neighbour and the item. acceptPressed and cancelPressed act on the request through
 * FaceBookWrapper and ask the parent Gui_InboxWindow to remove the row. When the user is not
 * logged in, each button signs in first and then repeats itself through a login callback.
 */
using UnityEngine;

public class Gui_InboxItemTemplate : MonoBehaviour
{
	public UILabel description;
	public UILabel buttonLabel;

	public UITexture portraitImage;
	public UISprite iconImage;

	private AppRequest m_appRequest;

	private Gui_InboxWindow parentWindow;

	/// <summary>
	/// Set once an accepted gift has been turned into a return offer. The next accept press then
	/// sends the gift back instead of logging it again.
	/// </summary>
	public bool IsReturn = false;

	public AppRequest MyAppRequest
	{
		get
		{
			return m_appRequest;
		}
	}
	
	public bool IsDefaultInvite
	{
		get
		{
			return m_appRequest == null;
		}
	}

	public void Initialize(AppRequest request, Gui_InboxWindow inbox)
	{
		parentWindow = inbox;

		if (request != null)
		{
			m_appRequest = request;	
		}
		else
		{
			m_appRequest = null;
		}

		SetLabels();
	}
	
	private void OnLocalize(Localization loc)
	{
		SetLabels();
	}

	private void SetLabels()
	{
		Vector3 size;
		
		if (m_appRequest != null)
		{
			NGUITools.SetActive(gameObject, true);
			
			NeighbourItem neighbour = myProfileManager.currentProfile.GetNeighbour(m_appRequest.senderID);
			InventoryItem item = myProfileManager.currentProfile.getItem(m_appRequest.itemId);
			// Used as the sender's name when the sender is not among the profile's neighbours.
			string neighbourName = "Someone";

			if (neighbour != null)
			{
				neighbourName = neighbour.FirstName;
			}

			string messageDescription = string.Empty;

			// Request types other than ASK and GIFT leave the description empty and the images and
			// button label unchanged.
			switch (m_appRequest.RequestType)
			{
			case AppRequestType.ASK:

				messageDescription = neighbourName + " " + Localization.Localize("ui_inbox_ask") + " " + Localization.Localize(m_appRequest.itemId) + ".";

				NGUITools.SetActive(portraitImage.gameObject, false);						
				NGUITools.SetActive(iconImage.gameObject, true);

				// ASK and GIFT rows hide the portrait and fit the item sprite into a 60 by 60 box.
				size = new Vector3(60f, 60f, 1f);
				iconImage.spriteName = item.SpriteName;

				GCTools.ScaleSprite(iconImage, size, true);

				buttonLabel.text = Localization.Localize("ui_inbox_send") + " " + Localization.Localize(m_appRequest.itemId);

				break;
			case AppRequestType.GIFT:

				messageDescription = neighbourName + " " + Localization.Localize("ui_inbox_gift") + " " + Localization.Localize(m_appRequest.itemId) + "!";

				NGUITools.SetActive(portraitImage.gameObject, false);						
				NGUITools.SetActive(iconImage.gameObject, true);

				size = new Vector3(60f, 60f, 1f);
				iconImage.spriteName = item.SpriteName;

				GCTools.ScaleSprite(iconImage, size, true);

				buttonLabel.text = Localization.Localize("ui_inbox_accept");

				break;
			}

			description.text = messageDescription;
		}
		else
		{
			// The default invite row shows the silhouette sprite in the same 60 by 60 box.
			NGUITools.SetActive(portraitImage.gameObject, false);						
			NGUITools.SetActive(iconImage.gameObject, true);		

			size = new Vector3(60f, 60f, 1f);

			iconImage.spriteName = "friend_silhouette";
			
			GCTools.ScaleSprite(iconImage, size, true);

			description.text = Localization.Localize("ui_inbox_invite");
			buttonLabel.text = Localization.Localize("ui_inbox_invitebutton");
		}
	}

	/// <summary>
	/// When the sender can still receive gifts, the accepted gift row becomes a "return" offer with
	/// %item replaced by the localized item name. Otherwise the row is removed.
	/// </summary>
	public void MakeGiftIntoReturn()
	{
		if (MyAppRequest != null)
		{
			NeighbourItem sender = myProfileManager.currentProfile.GetNeighbour(MyAppRequest.senderID);

			if (sender != null && sender.CanGiftToFriend)
			{
				IsReturn = true;
				
				buttonLabel.text = Localization.Localize("ui_inbox_returnbutton");
				buttonLabel.gameObject.transform.localScale = new Vector3(25f, 25f, 1f);

				description.text = Localization.Localize("ui_inbox_return").Replace("%item", Localization.Localize(m_appRequest.itemId));
			}
			else
			{
				parentWindow.DestroyMessage(this);
			}
		}
	}

	public void acceptPressed()
	{
		if (FaceBookWrapper.IsLoggedIn)
		{
			//message has been read and taken action on, clean it up from the list
			if (MyAppRequest != null)
			{
				// The request is deleted on every logged-in accept press, including the second
				// press on a return row.
				FaceBookWrapper.DeleteAppRequest(MyAppRequest.RequestID);
				
				if (MyAppRequest.RequestType == AppRequestType.ASK)
				{
					// An ASK is answered by sending the requested item back to the sender alone.
					FaceBookWrapper.SendGift(MyAppRequest.itemId, new string[] {MyAppRequest.senderID}, null);
					
					parentWindow.DestroyMessage(this);

					Analytics.messageReceivedEvent(MyAppRequest.senderID, "ask" + MyAppRequest.itemId, MyAppRequest.RequestID);
				}
				else if (MyAppRequest.RequestType == AppRequestType.GIFT)
				{
					if (IsReturn)
					{
						NeighbourItem sender = myProfileManager.currentProfile.GetNeighbour(MyAppRequest.senderID);
						
						if (sender != null && sender.CanGiftToFriend)
						{
							FaceBookWrapper.SendGift(MyAppRequest.itemId, new string[] {MyAppRequest.senderID}, null);
						}
						
						parentWindow.DestroyMessage(this);
					}
					else
					{
						// On the first accept of a GIFT, the gift is logged as received and the
						// row becomes a return offer instead of being removed.
						Analytics.giftReceivedEvent(MyAppRequest.senderID, new Service_Loot.LootResult(0,0,myProfileManager.currentProfile.getItem(MyAppRequest.itemId)), "gift", true);

						MakeGiftIntoReturn();
					}
				}
			}
			else
			{
				// The default row has no request, so accepting it opens the friend invite instead.
				FaceBookWrapper.InviteFriends("inbox");
			}
		}
		else
		{
			// Removing the handler before adding it keeps at most one subscription from this row,
			// however many times the button is pressed while logged out.
			FaceBookWrapper.onLoginComplete -= signInCompleteFromAccept;
			FaceBookWrapper.onLoginComplete += signInCompleteFromAccept;

			FaceBookWrapper.SignIn();
		}
	}

	private void signInCompleteFromAccept(bool result)
	{
		if (result)
		{
			// After a successful sign-in, the parent refetches its requests, and then the accept
			// press is retried.
			parentWindow.checkForMessages();

			acceptPressed();
		}
	}
	
	public void cancelPressed()
	{
		if (MyAppRequest != null)
		{
			if (FaceBookWrapper.IsLoggedIn)
			{
				if (MyAppRequest.RequestType == AppRequestType.GIFT)
				{
					Analytics.giftReceivedEvent(MyAppRequest.senderID, new Service_Loot.LootResult(0,0,myProfileManager.currentProfile.getItem(MyAppRequest.itemId)), "freegift", false);
				}
				
				if (MyAppRequest.RequestType == AppRequestType.ASK)
				{
					Analytics.messageReceivedEvent(MyAppRequest.senderID, "ask" + MyAppRequest.itemId, MyAppRequest.RequestID);
				}
				
				// The type is changed to INVITE before the request is deleted and the row is
				// removed.
				MyAppRequest.RequestType = AppRequestType.INVITE;
				
				FaceBookWrapper.DeleteAppRequest(MyAppRequest.RequestID);
				
				parentWindow.DestroyMessage(this);
			}
			else
			{
				FaceBookWrapper.onLoginComplete -= signInCompleteFromCancel;
				FaceBookWrapper.onLoginComplete += signInCompleteFromCancel;

				FaceBookWrapper.SignIn();
			}
		}
		else
		{
			// A row without a request is removed without contacting Facebook.
			parentWindow.DestroyMessage(this);
		}
	}
	
	private void signInCompleteFromCancel(bool result)
	{
		if (result)
		{
			cancelPressed();
		}
	}
}
