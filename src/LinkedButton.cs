/*
 * A toggle-button puzzle. A click flips this button and each button in links. The puzzle is won
 * when every LinkedButton under the same parent is in its winningState, which locks all of them,
 * runs the victory script and plays the tweens on the grandparent.
 */
using UnityEngine;

public class LinkedButton : MonoBehaviour 
{
	public LinkedButton[] links;
	LinkedButton[] allButtons;
	
	bool isWon = false;
	
	public string victoryScript;
	
	public UISprite sprite;
	
	public string up;
	public string down;

	public bool initial_state;
	bool state;

	public bool winningState = true;

	void Start()
	{
		SetPressed( initial_state );
		// Collects every LinkedButton under this button's parent, this one included, for the win
		// check.
		allButtons = transform.parent.GetComponentsInChildren<LinkedButton>();
	}
	
	public void StartPuzzle()
	{
		// Sets the camera's event mask to the Default layer only.
		Game.current.gameCamera.eventReceiverMask = 1 << LayerMask.NameToLayer("Default");
	}

	public void Clicked()
	{
		if(!isWon)
		{
			Toggle();

			foreach(LinkedButton link in links)
			{
				link.Toggle();
			}

			checkWin();
		}
	}
	
	public void Toggle()
	{
		SetPressed( !state );
	}
	public void SetPressed( bool newstate )
	{
		state = newstate;
		
		if (newstate)
		{
			sprite.spriteName = down;
		}
		else
		{
			sprite.spriteName = up;
		}
	}
	
	public bool checkIsCorrect()
	{
		return (state == winningState);
	}
	
	protected void checkWin()
	{
		// Returns at the first button whose state differs from its winningState.
		foreach(LinkedButton button in allButtons)
		{
			if(!button.checkIsCorrect())
				return;
		}

		foreach(LinkedButton button in allButtons)
		{
			button.isWon = true;
		}

		Service.get<Service_Scripting>().runScript(victoryScript);
		GCTools.playTweens(this.transform.parent.parent.gameObject, 0, true, false, null, string.Empty, true);
		// Sets the event mask to the single layer named "Nothing".
		Game.current.gameCamera.eventReceiverMask = 1 << LayerMask.NameToLayer("Nothing");
	}

	/// <summary>
	/// Sets every button to its winning state, then runs checkWin so the normal win path runs.
	/// </summary>
	public void SkipPuzzle()
	{
		foreach(LinkedButton button in allButtons)
		{
			button.SetPressed(button.winningState);
		}

		checkWin();
	}
}
