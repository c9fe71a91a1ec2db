/*
 * Enables the button only while the current profile's named variable is 1 or more. When a locked
 * caption is set, the label swaps between that caption and the last other text it held.
 */
using UnityEngine;

[RequireComponent (typeof (UIButton))]
public class Gui_VariableLock : MonoBehaviour {
	public UILabel label;
	public bool Debug;
	public int DebugValue;

	private UIButton button;

	public string lockedVar = string.Empty;
	public string LockedText = string.Empty;
	
	[HideInInspector]
	public string originalText = string.Empty;
	
	// Awake
	private void Awake () {
		button = GetComponent(typeof(UIButton)) as UIButton;
		if (label != null) {
			originalText = label.text;	
		}
	}

	// Update
	private void Update () {
		// check for NGUI text changes
		if (label != null) {
			// Label text that is neither the locked caption nor the remembered text is treated as
			// a new caption. This lets text changed elsewhere come back on unlock.
			if (label.text != LockedText && 
				label.text != originalText) {
				originalText = label.text;	
			}
		}
			
		// check for profile
		if (myProfileManager.currentProfile == null) {
			return;
		}
		
		// check for var locking
		if (!string.IsNullOrEmpty(lockedVar)) {
			button.isEnabled = ((myProfileManager.currentProfile.getVar(lockedVar) >= 1));
			if (label != null && !string.IsNullOrEmpty(LockedText))
			{
				if (button.isEnabled == true)
				{
					label.text = originalText;	
				}
				else
				{
					label.text = LockedText;	
				}
			}
		}
	}
}
