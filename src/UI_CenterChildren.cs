using UnityEngine;

/// <summary>
/// Once asked, shifts the children sideways so that together they are centred on this object (after
/// a grid or table has laid them out from one side).
/// </summary>
public class UI_CenterChildren : MonoBehaviour
{
	public bool repositionNow = false;

	void LateUpdate()
	{
		if (!repositionNow) return;

		repositionNow = false;
		float offset = NGUIMath.CalculateRelativeWidgetBounds(transform).center.x;
		foreach (Transform child in transform)
		{
			child.localPosition -= new Vector3(offset, 0f, 0f);
		}
	}
}
