using UnityEngine;

/// <summary>
/// The play screen over the scene: the atlases scene widgets borrow, the pan arrows, and the generic
/// NGUI event handler through which typed keys reach the game's keyboard cheats. Presses over the
/// scene reach Main as the fall-through that GuiManager sets when this registers.
/// </summary>
public class Gui_Gameplay : Gui
{
	public UIAtlas Atlas;
	public UIAtlas InventoryAtlas;
	public GameObject panLeftButton;
	public GameObject panRightButton;

	private bool panLocked = false;

	public override void LocalStart()
	{
		UICamera.genericEventHandler = gameObject;
		UIEventListener.Get(gameObject).onInput = Main.instance.OnInputDelegate;
	}

	public void setPanLock(bool locked)
	{
		if (panLocked == locked) return;

		panLocked = locked;
		NGUITools.SetActive(panLeftButton, !locked);
		NGUITools.SetActive(panRightButton, !locked);
	}

	private void panLeft_onMouseClick()
	{
		Game.current.PanLeft();
		Game.current.currentScene.sendActivatorMessage(ActivatorMessage.SCENE_PANNED);
	}

	private void panRight_onMouseClick()
	{
		Game.current.PanRight();
		Game.current.currentScene.sendActivatorMessage(ActivatorMessage.SCENE_PANNED);
	}
}
