using System.Collections.Generic;

/// <summary>
/// The inventory bar stays open while any cause holds it open.
/// </summary>
public class Service_Inventory : Service
{
	public enum ActivationCause
	{
		SCENE_MANDATED,
		SUBSCENE,
		MOUSE
	}

	private List<ActivationCause> causes = new List<ActivationCause>();

	public void inventoryOpen(ActivationCause cause)
	{
		if (!causes.Contains(cause)) causes.Add(cause);
		Gui_InventoryBar.Instance.ShowMainBar();
	}

	public void inventoryClose(ActivationCause cause)
	{
		if (causes.Remove(cause) && causes.Count == 0)
		{
			Gui_InventoryBar.Instance.HideMainBar(0f, 0.5f);
		}
	}
}
