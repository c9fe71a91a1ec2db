/*
 * Shows one friend entry in a friend bar: its name, level and portrait, plus a failure label if
 * the portrait download fails. Initialize stores the NeighbourItem and fills the text, and Update
 * then polls that item every frame until its portrait arrives or fails. A click acts by neighbour
 * type: it opens the gifting window, with the friend selected only for playing friends and
 * neighbours. On mobile without a Facebook login, the click opens the Facebook upsell instead and
 * tries the click again once it completes.
 */
using UnityEngine;

public class Gui_FriendBarItemTemplate : MonoBehaviour
{
    public UITexture friendPortrait;
    public UILabel friendName;
    public UILabel levelLabel;
	public UILabel failLabel;

    /// <summary>
    /// Set once the portrait is applied or the download has failed, so Update stops checking the
    /// image.
    /// </summary>
    private bool initializedImage = false;
	
    protected NeighbourItem neighbourItem;

    public NeighbourItem NeighbourItem
    {
        get
        {
            return neighbourItem;
        }
    }

    public void Initialize(Gui_InventoryBar gib, NeighbourItem item)
    {
		neighbourItem = item;
		friendName.text = GCTools.getTruncatedText(friendName, item.FirstName);
        
        levelLabel.text = item.Level.ToString();

        // Subtracting the level from int.MaxValue puts higher levels first in an ascending sort by
        // name: level 10 gives "2147483637_…", which sorts before level 5's "2147483642_…",
        // because both prefixes have ten digits.
        this.name = (int.MaxValue - neighbourItem.Level).ToString() + "_" + item.FirstName + "_" + item.ID;
    }

    void Update()
    {
        if (!initializedImage && neighbourItem != null)
        {
            if (neighbourItem.ProfileImage != null)
            {
                friendPortrait.mainTexture = neighbourItem.ProfileImage;
                initializedImage = true;
            }
			
			//Handle image download failures
			if(neighbourItem.WWWfail)
			{
				NGUITools.SetActive(failLabel.gameObject, true);
				initializedImage = true;
			}
        }

        // Refreshed every frame, so level changes on the NeighbourItem show without calling
        // Initialize again.
        levelLabel.text = neighbourItem.Level.ToString();
    }

    void button_onClick()
    {
        // Cleared first, so SELF and INVITE clicks open nothing with a friend still selected from
        // earlier.
        NeighbourItem.SelectedFriend = null;

        if (FaceBookWrapper.IsLoggedIn || !Main.IsMobile)
        {
            if (neighbourItem.NeighbourType == NeighbourItem.ENeighbourType.SELF)
            {
                return;
            }
            else if (neighbourItem.NeighbourType == NeighbourItem.ENeighbourType.INVITE)
            {
                ((Gui_GiftingWindow)GuiManager.current.getGui("gifting_window")).Open();
                return;
            }
            else if (neighbourItem.NeighbourType == NeighbourItem.ENeighbourType.PLAYING || neighbourItem.NeighbourType == NeighbourItem.ENeighbourType.NEIGHBOUR)
            {
                NeighbourItem.SelectedFriend = neighbourItem;
                ((Gui_GiftingWindow)GuiManager.current.getGui("gifting_window")).Open();
            }
        }
        else
        {
            // The handler runs when the upsell completes and repeats this click only if the login
            // then succeeded.
            Gui_UpsellFacebook.instance.onUpsellComplete += upsellComplete;
            Gui_UpsellFacebook.instance.Open();
        }
    }

    void upsellComplete()
    {
        if (FaceBookWrapper.IsLoggedIn)
        {
            button_onClick();
        }
    }
}
