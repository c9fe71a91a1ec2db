/*
 * Loads a splash image from the asset folder, calls playTweens with 0, and holds for four seconds
 * before calling playTweens with 1. With showPortalSplash off, only the call with 1 runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StandaloneSplashScreen : MonoBehaviour
{
    private WWW splashLoader;

    public UITexture splashTexture;
    public bool showPortalSplash = true;

    // Use this for initialization
    void Awake()
    {
        StartCoroutine(loadSplashTexture());
    }

    private IEnumerator loadSplashTexture()
    {
        if (showPortalSplash)
        {
            splashLoader = new WWW("file://" + GCTools.getAssetFolder() + "/Managed/splashscreen.png");

            yield return splashLoader;

            // On a load error the texture is left unchanged, but the tweens and the wait still
            // run.
            if (string.IsNullOrEmpty(splashLoader.error))
                splashTexture.mainTexture = splashLoader.texture;

            GCTools.playTweens(gameObject, 0, true);
            yield return new WaitForSeconds(4);
        }

        GCTools.playTweens(gameObject, 1, true);

        yield return null;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
