/*
 * Button that rotates a target on press, ignoring presses while the target's rotation tween runs
 * or the target is inactive. A throwaway clone computes the end orientation. The button stays
 * disabled until the tween finishes, then re-enables and asks the puzzle to check for a win.
 */
using UnityEngine;

public class RotateButton : MonoBehaviour
{
    public Vector3 rotationAmount;
    public GameObject target;
    public float duration;
    public RotateButtonPuzzle puzzle;

    void OnPress(bool isPressed)
    {
		if(enabled && isPressed && NGUITools.GetActive(target))
        {
            TweenRotation twee = target.GetComponent<TweenRotation>();
            if(twee != null && twee.enabled)
            {
                return;
            }
            var tmpTransform = Instantiate(target.transform);
            // Rotates about the world axis along rotationAmount by its magnitude in degrees, so
            // (0, 90, 0) turns 90 degrees about world Y.
            tmpTransform.Rotate(rotationAmount.normalized, rotationAmount.magnitude, Space.World);
			twee = TweenRotation.Begin(target, duration, tmpTransform.localRotation);
            twee.method = UITweener.Method.EaseInOut;
            Destroy(tmpTransform.gameObject);

            //Make sure we have something listening for a callback...
            twee.onFinished = rotationFinished;

			// Disabled here and re-enabled in rotationFinished, so one press gives one rotation.
			enabled = false;
		}
	}

    void rotationFinished(UITweener tween)
    {
        if(puzzle != null)
        {
            puzzle.CheckWinState();
        }

        enabled = true;
    }
}
