/*
 * Sets the panel's clip width to the screen width in NGUI root units, less 20, and recomputes it
 * whenever the screen size changes.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]

public class ResizeClippingWindow : MonoBehaviour
{
	private UIPanel m_panel;
	private int m_height;
	private int m_width;
		
	// Awake
	private void Awake()
	{
		m_panel = GetComponent(typeof(UIPanel)) as UIPanel;
		Resize();
	}

	// Update
	private void Update()
	{
		if (Screen.height != m_height || Screen.width != m_width)
		{
			Resize();
		}
	}

	public void Resize()
	{
		m_height = Screen.height;
		m_width = Screen.width;
		UIRoot root = GetComponentInParent<UIRoot>();
		// Example: an activeHeight of 720 on a 1080-pixel-high screen gives a ratio of 0.667, so a
		// 1920-wide screen clips at 1280 - 20 = 1260.
		float pixelratio = (float)root.activeHeight / (float)Screen.height;
		Vector4 clip = m_panel.clipRange;
		clip.z = Screen.width * pixelratio - 20;
		m_panel.clipRange = clip;
	}
}
