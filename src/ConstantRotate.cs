using UnityEngine;

/// <summary>
/// Spins around axis at rotateRate degrees per second, independent of frame rate.
/// </summary>
public class ConstantRotate : MonoBehaviour {

    public Vector3 axis;
    public float rotateRate;
	
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(axis, rotateRate * Time.deltaTime);
	}
}
