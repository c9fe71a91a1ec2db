/*
 * Asks the "rhog_bar" gui for a tutorial hint when activated.
 */
using UnityEngine;

public class Action_AddHint : GCAction 
{
	public Action_AddHint ()
	{
	}
	
	public override void activate()
	{
		((Gui_RHogBar)GuiManager.current.getGui("rhog_bar")).GiveTutorialHint();
	}
}
