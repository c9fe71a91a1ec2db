using UnityEngine;

/// <summary>
/// The inventory item carried from the bar onto the scene; its picture follows the pointer. The
/// game's mouse up decides whether it was used (empty) or goes back to its bar slot (drop).
/// </summary>
public class Gui_Dragger : Gui
{
	public static Gui_Dragger instance;

	public UISprite itemImage;

	private InventoryItem item = null;
	private Camera uiCamera;

	public InventoryItem Item
	{
		get { return item; }
	}

	protected override void localAwake()
	{
		instance = this;
	}

	public void pickup(InventoryItem newItem)
	{
		item = newItem;
		itemImage.spriteName = item.SpriteName;
		GCTools.ScaleSprite(itemImage, new Vector3(64, 64, 1), true);
		followPointer();
		NGUITools.SetActive(itemImage.gameObject, true);
	}

	/// <summary>
	/// A copy of the picture springs back to the item's slot in the bar, which shows the item again
	/// when it arrives.
	/// </summary>
	public void drop()
	{
		if (item == null) return;

		GameObject itemInBar = Gui_InventoryBar.Instance.GetItem(item.name);
		Gui_InventoryBarItemTemplate template = itemInBar != null ? itemInBar.GetComponent<Gui_InventoryBarItemTemplate>() : null;
		if (template != null)
		{
			GameObject copy = NGUITools.AddChild(gameObject, itemImage.gameObject);
			copy.transform.localPosition = itemImage.transform.localPosition;
			copy.transform.localScale = itemImage.transform.localScale;

			SpringPosition spring = SpringPosition.Begin(copy, transform.InverseTransformPoint(template.transform.position), 10f);
			spring.onFinished = template.SpringComplete;
			template.returnSpring = spring;
		}
		empty();
	}

	public void empty()
	{
		item = null;
		NGUITools.SetActive(itemImage.gameObject, false);
	}

	protected override void localUpdate()
	{
		if (item != null)
		{
			followPointer();
		}
	}

	private void followPointer()
	{
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
		Vector3 pos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
		pos.z = itemImage.transform.position.z;
		itemImage.transform.position = pos;
	}
}
