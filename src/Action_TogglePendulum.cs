/*
 * Shows or hides the pendulum on the inventory bar GUI. Visible defaults to false, so a missing
 * attribute hides it.
 */
using UnityEngine;

public class Action_TogglePendulum : GCAction 
{
	bool visible = false;

	public override void initialize(Scene scene, GCXmlNode node) 
	{
		base.initialize(scene, node);
		this.visible = GCTools.stringToBool(node.getAttribute("visible"), false);
	}
	public override void  activate() 
	{
		base.activate();
		Gui_InventoryBar ib = GuiManager.current.getGui("inventory") as Gui_InventoryBar;
		if (visible)
		{
			ib.ShowPendulum();
		}
		else
		{
			ib.HidePendulum();
		}
	}
}
