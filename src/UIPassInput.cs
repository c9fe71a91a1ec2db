using UnityEngine;

/// <summary>
/// Passes the chosen NGUI event that reaches this object's collider on to the target.
/// </summary>
public class UIPassInput : MonoBehaviour
{
	public enum Trigger
	{
		OnTooltip
	}

	public Trigger trigger = Trigger.OnTooltip;
	public GameObject target;

	void OnTooltip(bool show)
	{
		if (trigger == Trigger.OnTooltip)
		{
			target.SendMessage("OnTooltip", show, SendMessageOptions.DontRequireReceiver);
		}
	}
}
