/*
 * Publishes the most recently started controller and its game camera through a static field.
 */
using UnityEngine;

public class GUIController : MonoBehaviour {
	public Camera gameCamera;
	
    public static GUIController instance = null;
	void Start ()
    {
        instance = this;
	}
}
