// Stand-in for the Google Analytics for Unity plug-in (v3): GoogleAnalyticsV3 logs the events it is given; nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static GoogleAnalyticsV3 instance;

	public string bundleIdentifier;
	public string bundleVersion;

	void Awake() { instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("GoogleAnalyticsV3 event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value + " (" + bundleIdentifier + " " + bundleVersion + ")");
	}
}
