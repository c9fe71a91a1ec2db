/*
 * Shows a localized tooltip on hover, and a separate locked text plus a suffix while the button is
 * disabled. Start copies the object's box or sphere collider into a child that forwards tooltip
 * events back here. Update keeps the child enabled exactly when the original collider is disabled,
 * so hover still reaches OnTooltip.
 */
using UnityEngine;

public class UIButtonTooltip : MonoBehaviour {
	
	public string TooltipText = string.Empty;
	public string LockedTooltipText = string.Empty;
	public string LockedSuffix = string.Empty;
	
	private UIButton mButton;
	
	private BoxCollider mBox;
	private BoxCollider mLockedCollider;
	
	private SphereCollider mSphere;
	private SphereCollider mLockedSphere;
	
	private bool mStarted = false;
	void Start() 
	{
		if (!mStarted)
		{
			// No child collider is made unless a locked text is set and the object has a button
			// and a collider. mStarted is set only in that case.
			mButton = GetComponent(typeof(UIButton)) as UIButton;
			
			// only does things if we used LockedTooltipText.
			if (!string.IsNullOrEmpty(LockedTooltipText) && mButton != null && gameObject.GetComponent(typeof(Collider)) != null)
			{
				// sphere?
				mSphere = gameObject.GetComponent(typeof(Collider)) as SphereCollider;
				if (mSphere != null)
				{
					// The child sits at the local origin with the same radius, center and trigger
					// flag as the original. Its UIPassInput relays only tooltip events to this
					// object.
					mLockedSphere = NGUITools.AddChild<SphereCollider>(gameObject);
					mLockedSphere.radius = mSphere.radius;
					mLockedSphere.isTrigger = mSphere.isTrigger;
					mLockedSphere.center = mSphere.center;
					mLockedSphere.transform.localPosition = Vector3.zero;
					UIPassInput input = mLockedSphere.gameObject.AddComponent<UIPassInput>();
					input.trigger = UIPassInput.Trigger.OnTooltip;
					input.target = gameObject;
				}
				else
				{
					// box?
					mBox = gameObject.GetComponent(typeof(Collider)) as BoxCollider;
					if (mBox != null)
					{
						mLockedCollider = NGUITools.AddChild<BoxCollider>(gameObject);
						mLockedCollider.size = mBox.size;
						mLockedCollider.isTrigger = mBox.isTrigger;
						mLockedCollider.center = mBox.center;
						mLockedCollider.transform.localPosition = Vector3.zero;
						UIPassInput input = mLockedCollider.gameObject.AddComponent<UIPassInput>();
						input.trigger = UIPassInput.Trigger.OnTooltip;
						input.target = gameObject;
					}
					else
					{
						// Any other collider shape only logs this warning, and no child collider
						// is created.
						Debug.LogWarning("UIButtonTooltip '" + name + "' requires a Box or Sphere Collider for Locked Tooltips to function!");	
					}
				}
				
				mStarted = true;
			}
		}
	}
	
	// Update
	private void Update()
	{
		// Catching sync issues
		if (mBox != null && mLockedCollider != null)
		{
			// When both colliders share a state, the child is flipped to the opposite of the
			// original, so only one of them takes hover.
			if (mBox.enabled == mLockedCollider.enabled)
			{
				mLockedCollider.enabled = !mBox.enabled;
			}
		}	
		
		if (mSphere != null && mLockedSphere != null)
		{
			if (mSphere.enabled == mLockedSphere.enabled)
			{
				mLockedSphere.enabled = !mSphere.enabled;
			}
		}	
	}
	
	// OnTooltip
	void OnTooltip (bool show)
	{
		if (show)
		{
			#region tooltip
			// A disabled button shows the localized locked text with the suffix appended
			// unlocalized. Hiding passes null, which clears the tooltip.
			if (mButton != null && !mButton.isEnabled)
			{
				UICursorTooltip.ShowText(Localization.Localize(LockedTooltipText) + LockedSuffix);	
			}
			else
			{
				UICursorTooltip.ShowText(Localization.Localize(TooltipText));
			}
			
			#endregion
		}
		else
		{
			UICursorTooltip.ShowText(null);
		}
	}
}
