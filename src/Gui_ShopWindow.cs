using UnityEngine;

/// <summary>
/// Item shop ("shop", "hobshop", "energy_menu"): sells the purchasable items whose store data names
/// this window's id, one paged grid per tab, each row made from the template the store data names.
/// </summary>
public class Gui_ShopWindow : ItemWindow
{
	public UIPageGrid[] tabs;
	public GameObject[] templates;

	private string currentTab = string.Empty;
	private bool filled = false;

	private void fill()
	{
		filled = true;
		foreach (InventoryItem item in myProfileManager.currentProfile.inventory.getPurchasable())
		{
			if (item.StoreData.containsStore(id))
			{
				string tab = item.StoreData.getTabID(id);
				if (currentTab == string.Empty)
				{
					currentTab = tab;
				}
				GameObject row = getTab(tab).AddItem(getTemplate(item.StoreData.getStoreTemplate(id)));
				row.name += item.name;
				addRow(row, item);
			}
		}
	}

	private UIPageGrid getTab(string tab)
	{
		foreach (UIPageGrid grid in tabs)
		{
			if (grid.name == tab)
			{
				return grid;
			}
		}
		return null;
	}

	private GameObject getTemplate(string template)
	{
		foreach (GameObject t in templates)
		{
			if (t.name == template)
			{
				return t;
			}
		}
		return templates[0];
	}

	public void openTab(string tab)
	{
		if (!filled)
		{
			fill();
		}
		currentTab = tab;
		show();
		foreach (UIPageGrid grid in tabs)
		{
			if (grid.name == tab)
			{
				grid.Show();
				grid.gotoPage(1);
			}
			else
			{
				grid.Hide();
			}
		}
	}

	public void openMenu()
	{
		if (!filled)
		{
			fill();
		}
		openTab(currentTab);
	}

	/// <summary>
	/// Opens the tab that sells the item and turns to the row's page; an item this store does not
	/// sell opens the menu as it was.
	/// </summary>
	public void openToItem(string itemID)
	{
		openMenu();
		GameObject row = GetItem(itemID);
		if (row != null)
		{
			openTab(row.GetComponent<Gui_ItemTemplate>().InventoryItem.StoreData.getTabID(id));
			getTab(currentTab).gotoPage(row.transform.parent.gameObject);
		}
	}

	public void closeMenu()
	{
		// The hint shop pauses the round when it opens (Gui_RHogBar.openHintShop).
		Service.get<Service_RHog>().Paused = false;
		hide();
	}

	private void close_onMouseClick()
	{
		closeMenu();
	}
}
