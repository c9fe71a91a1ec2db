using UnityEngine;

/// <summary>
/// Each frame, moves this object to where AnchorObject appears through SourceCamera, as seen by
/// DestCamera.
/// </summary>
public class ScreenSpaceAnchor : MonoBehaviour {
	public Camera 	SourceCamera;
	public Camera	DestCamera;
	public GameObject AnchorObject;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (SourceCamera != null && DestCamera != null && AnchorObject != null)
		{
			Vector3 screenPoint = SourceCamera.WorldToScreenPoint(AnchorObject.transform.position);
			// The screen depth from SourceCamera is reused as DestCamera's distance.
			gameObject.transform.position = DestCamera.ScreenToWorldPoint(screenPoint);
		}
	}
}
