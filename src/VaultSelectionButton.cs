using UnityEngine;

/// <summary>
/// Clicking passes this option's sprite to its owning quad button.
/// </summary>
public class VaultSelectionButton : MonoBehaviour {

	public VaultQuadButton mainButton;
	public UISprite selectionSprite;

	void OnClick(){
		mainButton.SetSelection(selectionSprite);
	}
}
