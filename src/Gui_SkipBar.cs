using UnityEngine;

/// <summary>
/// The skip bar of a puzzle (Gui "skip_bar"), shown where Action_ShowSkipBar puts it while
/// Service_Hint has it on: it fills over time, and once full a click on skip skips the puzzle. Its
/// buy button buys the skip item, whose paid purchase skips at once.
/// </summary>
public class Gui_SkipBar : Gui
{
	public UISprite fillBar;
	public GameObject buyButton;

	private InventoryItem item;
	private Service_Hint hints = Service.get<Service_Hint>();

	/// <summary>
	/// The location is in screen pixels from the top left, as scene locations are.
	/// </summary>
	public void show(Point2D location, InventoryItem itemForPurchase)
	{
		item = itemForPurchase;
		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(buyButton, item != null);
		Vector3 p = NGUITools.FindCameraForLayer(gameObject.layer).ScreenToWorldPoint(new Vector3(location.x, Screen.height - location.y, 0f));
		transform.position = new Vector3(p.x, p.y, transform.position.z);
	}

	protected override void localUpdate()
	{
		if (!hints.isSkipBarOn())
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		fillBar.fillAmount = hints.skipFill;
	}

	private void skip_onMouseClick()
	{
		hints.skip(false);
	}

	private void buy_onMouseClick()
	{
		item.ItemClass.RequestPurchase(this);
	}
}
