using UnityEngine;

#pragma warning disable 219, 162

/// <summary>
/// Main must sit on the same object, since Start fetches it with GetComponent and every frame
/// dereferences it.
/// </summary>
[RequireComponent(typeof(Main))]
public class CameraGestures : MonoBehaviour
{
	Main m_main;                // Main class reference

	void Start() {
		m_main = GetComponent<Main>();
	}
	
	// ==============================================================
	// Pinch for zoom
	// ==============================================================
	void FixedUpdate() {
		// If there are two touches on the device...
		if (Input.touchCount == 2) {

			// ... if either of them moved, ...
			if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved) {

				// Store both touches.
				Touch touchOne = Input.GetTouch(0);
				Touch touchTwo = Input.GetTouch(1);

				// Find the vector between touches...
				Vector2 dist = touchOne.position - touchTwo.position;

				// ... and then the vector between touches at the last frame. 
				Vector2 prevPos = touchOne.position - touchOne.deltaPosition - (touchTwo.position - touchTwo.deltaPosition);

				// Find their magnitude.
				float deltaMagnitudeDiff = dist.magnitude - prevPos.magnitude;

				m_main.Pinching = true;
				m_main.OnPinch(deltaMagnitudeDiff * Time.deltaTime * 2);
			}
		}

		// Pinching stays set until fewer than two touches remain, so Main can tell a pinch is
		// still in progress.
		if (m_main.Pinching && Input.touchCount < 2) {
			m_main.Pinching = false;
		}
	}
	// ==============================================================
	// Pinch for zoom ends here
	// ==============================================================
}
