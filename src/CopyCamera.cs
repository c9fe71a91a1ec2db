/*
 * Each frame copies the pixel rect, aspect, orthographic size and clip planes of a source camera
 * onto this object's Camera.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
public class CopyCamera : MonoBehaviour {

    public Camera CamToCopy;

    void Update ()
    {
        if (CamToCopy == null)
        {
            CamToCopy = GameObject.FindGameObjectWithTag("ViewportCamera").GetComponent<Camera>();
        }

        GetComponent<Camera>().pixelRect = CamToCopy.pixelRect;
        GetComponent<Camera>().aspect = CamToCopy.aspect;
        GetComponent<Camera>().orthographicSize = CamToCopy.orthographicSize;
        GetComponent<Camera>().nearClipPlane = CamToCopy.nearClipPlane;
        GetComponent<Camera>().farClipPlane = CamToCopy.farClipPlane;

        Vector3 pos = CamToCopy.transform.position;
        // Follows the source camera's x and y but keeps this object's own depth.
        pos.z = transform.position.z;
        transform.position = pos;
    }
}
