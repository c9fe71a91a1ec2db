/*
 * Locks the button on the current profile's named variable, which enables it at 1 or above. The
 * listed objects are deactivated when the button becomes locked and reactivated when it unlocks.
 */
using UnityEngine;

// Requires a Button script.
[RequireComponent (typeof(UIButton))]

public class UIAutoHideByVariable : MonoBehaviour {
	private bool m_isEnabled;
	public GameObject[] ObjectsToHide;
	
	private UIButton button;
	
	// Variable lock
	public string lockedVar = string.Empty;
	
	// Awake
	private void Awake()
	{
		button = GetComponent(typeof(UIButton)) as UIButton;
		// Objects change only when the button's state differs from this remembered state. A button
		// that is already disabled in Awake leaves them untouched until it first unlocks.
		m_isEnabled = button.isEnabled;
	}
	
	// Update
	private void Update()
	{
		// check for profile
		if (myProfileManager.currentProfile == null) {
			return;
		}
		
		// check for var locking
		if (!string.IsNullOrEmpty(lockedVar)) {
			button.isEnabled = ((myProfileManager.currentProfile.getVar(lockedVar) >= 1));
			if (m_isEnabled && !button.isEnabled)
			{
				foreach(GameObject hideObject in ObjectsToHide)
				{
					NGUITools.SetActive(hideObject, false);	
				}
				
				m_isEnabled = button.isEnabled;
			}
			else if (!m_isEnabled && button.isEnabled)
			{
				foreach(GameObject showObject in ObjectsToHide)
				{
					NGUITools.SetActive(showObject, true);	
				}		
				
				m_isEnabled = button.isEnabled;
			}
		}
	}
}
