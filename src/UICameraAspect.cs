/*
 * Sets the camera's aspect to width / height every LateUpdate, in edit mode too. The default
 * values give 800 / 500 = 1.6.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UICameraAspect : MonoBehaviour {
	
	Camera mCam;
    public float width = 800;
    public float height = 500;
	
	void Start ()
    {
		mCam = GetComponent<Camera>();
	}

    void LateUpdate ()
    {
        float aspect = width / height;
        if(mCam.aspect != aspect)
        {
            mCam.aspect = aspect;
        }
    }
}
