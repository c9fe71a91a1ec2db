using UnityEngine;

public class DebugLogger : MonoBehaviour
{
	public static string text;
	
	// Update is called once per frame
	void Update () 
	{
		// Mirrors the static text to the attached GUIText only in debug mode.
		if (Constants.DEBUG_MODE)
		{
			GetComponent<GUIText>().text = text;
		}
	}
}
