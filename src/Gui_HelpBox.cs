using UnityEngine;

/// <summary>
/// Shows the help box Service_HelpBox hands it, next to what the box points at (a scene widget, a
/// Gui object or the bar slot of an item), and tells the service when the box is done: its target
/// was clicked, its item used, or its OK button pressed. A modal or exclusive box holds the input
/// while it shows; an exclusive one lets only its widget have clicks.
/// </summary>
public class Gui_HelpBox : Gui
{
	public UILabel textLabel;
	public UISprite background;
	public GameObject arrow;
	public GameObject okButton;

	private QueuedBox box = null;
	private Vector3 homePosition;
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();

	public override void LocalStart()
	{
		homePosition = transform.localPosition;
	}

	public void show(QueuedBox newBox)
	{
		box = newBox;
		NGUITools.SetActive(gameObject, true);

		textLabel.text = Localization.Localize(box.text);
		background.transform.localScale = new Vector3(box.size.x, box.size.y, 1f);

		// Placed at the target unless the location is meant on the screen.
		Vector3 position = homePosition;
		GameObject target = getTarget();
		if (target != null && !box.positionToScreen)
		{
			Camera from = NGUITools.FindCameraForLayer(target.layer);
			Camera to = NGUITools.FindCameraForLayer(gameObject.layer);
			position = transform.parent.InverseTransformPoint(to.ScreenToWorldPoint(from.WorldToScreenPoint(target.transform.position)));
			position.z = homePosition.z;
		}
		transform.localPosition = position + new Vector3(box.location.x, -box.location.y, 0f);

		NGUITools.SetActive(arrow, box.arrowVisible);
		float angle = box.arrowAngle * Mathf.Deg2Rad;
		arrow.transform.localPosition = new Vector3(box.arrowOffset.x + Mathf.Cos(angle) * box.arrowRange, -box.arrowOffset.y + Mathf.Sin(angle) * box.arrowRange, 0f);
		arrow.transform.localRotation = Quaternion.Euler(0f, 0f, box.arrowAngle);

		NGUITools.SetActive(okButton, box.modal);

		if (box.modal || box.exclusive)
		{
			exclusivity.request(this);
		}
		if (box.exclusive && box.widget != null)
		{
			exclusivity.request(box.widget);
		}
	}

	public void hide()
	{
		if (box != null)
		{
			exclusivity.drop(this);
			if (box.widget != null) exclusivity.drop(box.widget);
			box = null;
		}
		NGUITools.SetActive(gameObject, false);
	}

	public void onTargetClicked(GameObject target)
	{
		if (box != null && target != null && target == getTarget())
		{
			Service.get<Service_HelpBox>().dismissHelpBox();
		}
	}

	public void onItemUsed()
	{
		InventoryItem used = GuiManager.current.getItemInHand();
		if (box != null && used != null && used.name == box.item)
		{
			Service.get<Service_HelpBox>().dismissHelpBox();
		}
	}

	private void okButton_onMouseClick()
	{
		Service.get<Service_HelpBox>().dismissHelpBox();
	}

	private GameObject getTarget()
	{
		if (box.widget != null) return box.widget.gameObject;
		if (box.gui != null) return box.gui;
		if (!string.IsNullOrEmpty(box.item)) return Gui_InventoryBar.Instance.GetItem(box.item);
		return null;
	}
}
