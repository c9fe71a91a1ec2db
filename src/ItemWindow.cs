using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A window of item rows (Gui_ItemTemplate). GetItem hands out the row of one item, so a help box
/// can point at it ("getitem:window.item").
/// </summary>
public class ItemWindow : Gui
{
	protected List<GameObject> rows = new List<GameObject>();

	public GameObject GetItem(string itemId)
	{
		foreach (GameObject row in rows)
		{
			if (row.GetComponent<Gui_ItemTemplate>().InventoryItem.name == itemId)
			{
				return row;
			}
		}
		return null;
	}

	protected void addRow(GameObject row, InventoryItem item)
	{
		row.GetComponent<Gui_ItemTemplate>().Initialize(this, item);
		rows.Add(row);
	}

	protected void show()
	{
		if (!NGUITools.GetActive(gameObject))
		{
			NGUITools.SetActive(gameObject, true);
			Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
			GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
			UIDarkener.Instance.Show(gameObject, 0f);
		}
	}

	protected void hide()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);
	}

	protected void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
