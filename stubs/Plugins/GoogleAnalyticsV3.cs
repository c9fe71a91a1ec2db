// Stand-in for the Google Analytics for Unity plug-in (v3): GoogleAnalyticsV3 keeps and logs the events it is given; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public static GoogleAnalyticsV3 instance;

	public string bundleIdentifier;
	public string bundleVersion;
	public List<string> events = new List<string>();

	void Awake() { instance = this; }
	void OnDestroy() { if (instance == this) instance = null; }

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		string e = eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value;
		events.Add(e);
		Debug.Log("GoogleAnalyticsV3 event " + e + " (" + bundleIdentifier + " " + bundleVersion + ")");
	}
}
