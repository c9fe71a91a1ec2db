/*
 * Shows one giftable inventory item inside the gifting window and sends it as a gift when its
 * button is clicked. Gui_GiftingWindow calls Initialize for each row. A click stores the item as
 * the selected gift, closes the window and asks FaceBookWrapper to send it, with no recipient list
 * but with the profile's excluded neighbours.
 */
using UnityEngine;

public class Gui_GiftingTemplate : MonoBehaviour
{
	public UILabel giftLabel;
	public UISprite giftImage;

	protected InventoryItem inventoryItem;
	
	private Gui_GiftingWindow parentWindow;
	
	public InventoryItem InventoryItem
	{
		get
		{
			return inventoryItem;
		}
	}

	public void Initialize(Gui_GiftingWindow gw, InventoryItem ii)
	{
		inventoryItem = ii;
		parentWindow = gw;

		giftLabel.text = Localization.Localize(ii.name);
		// The scale is read before the sprite changes, so ScaleSprite fits the new sprite into the
		// template's original box.
		Vector3 originalScale = giftImage.transform.localScale;
		giftImage.spriteName = inventoryItem.SpriteName;

		GCTools.ScaleSprite(giftImage, originalScale, true);
	}
	
	private void sendButton_onMouseClick()
	{
		InventoryItem.SelectedGift = inventoryItem;
		parentWindow.Close();
		FaceBookWrapper.SendGift(inventoryItem.name,null, myProfileManager.currentProfile.GetExcludedNeighboursForGift().ToArray());
	}
	
	private void OnLocalize(Localization loc)
	{
		if(inventoryItem != null)
		{
			giftLabel.text = Localization.Localize(inventoryItem.name);
		}
	}
	
	private void Update()
	{
		// Re-localizing every frame keeps the label current even without an OnLocalize message.
		if(inventoryItem != null)
		{
			giftLabel.text = Localization.Localize(inventoryItem.name);
		}
	}
}
