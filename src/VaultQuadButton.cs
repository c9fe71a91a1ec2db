/*
 * One slot of the vault puzzle, with a pop-out set of selection buttons. A click closes every
 * slot's selections through the parent VaultPuzzle, then opens this slot's own unless it is locked
 * or still open. Choosing an option copies its sprite into SelectionSprite and asks the vault to
 * check the solution.
 */
using UnityEngine;

public class VaultQuadButton : MonoBehaviour
{
	public string SolutionSpriteName;
	public bool IsLocked;
	public UISprite SelectionSprite;

	VaultSelectionButton[] selectionButtonArray;
	private VaultPuzzle vault;
	private bool isExpanded = false;

	// Use this for initialization
	void Start()
	{
		vault = NGUITools.FindInParents<VaultPuzzle>(gameObject);

		selectionButtonArray = GetComponentsInChildren<VaultSelectionButton>();
		for(int i = 0; i < selectionButtonArray.Length; i ++)
		{
			NGUITools.SetActive(selectionButtonArray[i].gameObject, false);
		}
	}

	// Use this for initialization
	void Awake()
	{
		// With no solution name set, the sprite shown at start counts as the answer.
		if(string.IsNullOrEmpty(SolutionSpriteName))
		{
			SolutionSpriteName = SelectionSprite.spriteName;
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	void OnClick()
	{
		// Because isExpanded stays true until the collapse finishes, clicking an open slot only
		// closes it.
		vault.ClearPreviousSelections();

		if(!IsLocked && !isExpanded)
		{
			ExpandSelections();
		}
	}

	private void ExpandSelections()
	{
		for(int i = 0; i < selectionButtonArray.Length; i ++)
		{
			GCTools.playTweens(selectionButtonArray[i].gameObject, 0, true, false);
		}

		isExpanded = true;
	}

	public void CollapseSelections()
	{
		for(int i = 0; i < selectionButtonArray.Length; i ++)
		{
			GCTools.playTweens(selectionButtonArray[i].gameObject, 0, false, false, this.gameObject, "OnFinishCollapse");
		}
	}

	public void SetSelection(UISprite selectedSprite)
	{
		CollapseSelections();
		SelectionSprite.spriteName = selectedSprite.spriteName;
		SelectionSprite.alpha = 1.0f;

		vault.CheckSolution();
	}

	private void OnFinishCollapse()
	{
		// The buttons are hidden only if this slot was open.
		if(isExpanded)
		{
			for(int i = 0; i < selectionButtonArray.Length; i ++)
			{
				NGUITools.SetActive(selectionButtonArray[i].gameObject, false);
			}

			isExpanded = false;
		}
	}
}
