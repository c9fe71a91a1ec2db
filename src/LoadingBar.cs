using UnityEngine;

public class LoadingBar : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        // The bar starts empty. Its x scale then tracks Progress directly, so a full bar is scale
        // 1.
        transform.localScale = new Vector3(0f, transform.localScale.y, transform.localScale.z);
	}
	
	// Update is called once per frame
	void Update () {
        // The bar follows Progress only while a load is active and otherwise keeps its last width.
        if (myBundleManager.newLoadStarted)
            transform.localScale = new Vector3(myBundleManager.Progress, transform.localScale.y, transform.localScale.z);
	}
}
