using UnityEngine;

/// <summary>
/// Lists the powerups and materials the player holds, one storage row each.
/// </summary>
public class Gui_StorageWindow : ItemWindow
{
	public UIGrid grid;
	public GameObject itemTemplate;

	public void Open()
	{
		GCTools.DestroyChildGameObjects(grid.transform);
		rows.Clear();
		foreach (InventoryItem item in myProfileManager.currentProfile.inventory.items)
		{
			if (item.IsPurchaseable && item.Quantity > 0)
			{
				GameObject row = NGUITools.AddChild(grid.gameObject, itemTemplate);
				row.name = item.name;
				addRow(row, item);
			}
		}
		grid.Reposition();
		show();
	}

	public void Close()
	{
		hide();
	}

	private void close_onMouseClick()
	{
		Close();
	}
}
