/*
 * Trigger pad in the rat maze: when the rat enters, it plays every trigger sound together, toggles
 * the linked control point's gate, sets its sprite to match the gate's new state, and runs the end
 * script if one is set.
 */
using UnityEngine;

public class RatMazeButton : MonoBehaviour
{
	public RatMazeControlPoint ControlPoint;
	public string OffSprite = string.Empty;
	public string OnSprite = string.Empty;
	public AudioClip[] OnTriggerSounds;
	public string EndScript = string.Empty;
	
	private UISprite mySprite;

	void Awake()
	{
		mySprite = GetComponent<UISprite>();
	}
	
	//Requires the other object to have a trigger collider AND include a rigidbody component
	void OnTriggerEnter(Collider other)
	{
		var ratMazeRat = other.GetComponent<RatMazeRat>();
		if(ratMazeRat != null)
		{
			if(OnTriggerSounds.Length > 0)
			{
				for(int i = 0; i < OnTriggerSounds.Length; i ++)
				{
					NGUITools.PlaySound(OnTriggerSounds[i], 0.65f);
				}
			}

			if(ControlPoint != null)
			{
				ControlPoint.ToggleGate();
				if(mySprite != null)
				{
					if(ControlPoint.IsGateOpen)
					{
						mySprite.spriteName = OnSprite;
					}
					else
					{
						mySprite.spriteName = OffSprite;
					}
				}
			}

			// This runs on every entry by the rat, not only the first.
			if(!string.IsNullOrEmpty(EndScript))
			{
				Service.get<Service_Scripting>().runScript(EndScript);
			}
		}
	}
}
