using UnityEngine;

/// <summary>
/// Holds an effect reference only; it has no runtime behaviour.
/// </summary>
public class Portal_instancer : MonoBehaviour
{
	public GameObject poiEffect;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
