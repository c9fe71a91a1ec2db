using UnityEngine;

/// <summary>
/// Vault puzzle: it counts as solved once every quad shows its solution sprite at an alpha above
/// zero.
/// </summary>
public class VaultPuzzle : MonoBehaviour
{
	VaultQuadButton[] buttonArray;
	public string ScriptID;
	bool solved = false;

	// Use this for initialization
	void Start ()
	{
		//Only reset the alpha when setting up for the first time..
		gameObject.GetComponent<UIPanel>().alpha = 0.0f;

		// Buttons are gathered once in Start, so quads added later are ignored.
		buttonArray = GetComponentsInChildren<VaultQuadButton>();

		ResetPuzzle();
	}

	//Starts and/or resets the puzzle when switching back screens
	public void ResetPuzzle()
	{
		//Reset any selections that are not locked...
		if(buttonArray.Length > 0)
		{
			foreach(VaultQuadButton vqb in buttonArray)
			{
				if(!vqb.IsLocked)
				{
					// Locked quads keep their sprite visible, so their answers count toward the
					// solution.
					vqb.SelectionSprite.alpha = 0.0f;
				}
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public void ClearPreviousSelections()
	{
		for(int i = 0; i < buttonArray.Length; i ++)
		{
			buttonArray[i].CollapseSelections();
		}
	}


	//FOR TESTING
	public void SolvePuzzle()
	{
		for(int i = 0; i < buttonArray.Length; i ++)
		{
			buttonArray[i].SelectionSprite.spriteName = buttonArray[i].SolutionSpriteName;
			buttonArray[i].SelectionSprite.alpha = 1.0f;
		}

		CheckSolution();
	}

	public void CheckSolution()
	{
		// With no buttons, isSolved stays false and the puzzle can never be solved.
		bool isSolved = false;
		for(int i = 0; i < buttonArray.Length; i ++)
		{
			if(buttonArray[i].SelectionSprite.spriteName == buttonArray[i].SolutionSpriteName &&
				buttonArray[i].SelectionSprite.alpha > 0.0f)
			{
				isSolved = true;
			}
			else
			{
				isSolved = false;
				break;
			}
		}

		if(isSolved && !solved)
		{
			solved = true;
			if(Game.current != null)
			{
				Game.current.gameCamera.eventReceiverMask = 0;
			}
			
			Service.get<Service_Scripting>().runScript(ScriptID);
		}
	}

	void StartPuzzle()
	{
		TweenAlpha.Begin(this.gameObject, 0.5f, 1.0f);
		if(Game.current != null)
		{
			Game.current.gameCamera.eventReceiverMask = 1 << LayerMask.NameToLayer("Default");
		}
	}
}
