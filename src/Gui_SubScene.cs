using UnityEngine;

/// <summary>
/// The frame around an open close-up sub-scene. topLeft and bottomRight mark the corners of the
/// viewport the sub-scene is drawn in; the close button shows only while the sub-scene is unlocked.
/// </summary>
public class Gui_SubScene : Gui
{
	public UISprite frame;
	public GameObject topLeft;
	public GameObject bottomRight;
	public GameObject closeButton;

	public void showSubscenePanel(bool closable)
	{
		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(closeButton, closable);
	}

	public void hideSubscenePanel()
	{
		NGUITools.SetActive(gameObject, false);
	}

	private void closeButton_onMouseClick()
	{
		Game.current.currentScene.closeCurrentSubscene();
	}
}
