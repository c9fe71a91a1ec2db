/*
 * A splash component that retries every frame until the bundle manager has finished loading and
 * the current profile is loaded. It then records the gameloader tutorial flag once per user and
 * loads the next level.
 */
using UnityEngine;
using System.Collections;

public class SplashScreenScript : MonoBehaviour {
	
	private string nextLevel = "defaultStandalone";
	private void Start ()
	{
		loadNextLevel();
	}
	
	System.Collections.Generic.IEnumerator<WaitForSeconds> LevelChangeDelay () {
		yield return new WaitForSeconds(0.50f);
	}

    void loadNextLevel()
    {
        if(myBundleManager.IsInitialized == false)
        {
            return;
        }
        if(myBundleManager.IsDoneLoading() == false)
        {
            return;
        }
        if(myBundleManager.IsDoneLoadingScenes() == false)
        {
            return;
        }    
        if(myProfileManager.currentProfile == null)
        {
            return;
        }  
        if(myProfileManager.currentProfile.IsLoaded == false)
        {
            return;
        }
        // The flag is written only when both the profile variable and the per-user PlayerPrefs key
        // are unset. Both are then set, so this runs once for each user.
        if(myProfileManager.currentProfile.getVar("p1_tutorial_gameloader") == 0 && PlayerPrefs.HasKey(Main.UserID+".gameloader") == false)
        {
            myProfileManager.currentProfile.setVar("p1_tutorial_gameloader", 42);
            PlayerPrefs.SetInt(Main.UserID+".gameloader",1);
        }

        if (myProfileManager.currentProfile == null)
        {
            return;
        }
        if (myProfileManager.currentProfile.IsLoaded == false)
        {
            return;
        }               

        myBundleManager.newLoadStarted = false;
        Application.LoadLevel(nextLevel);
    }
    
	
	// Update is called once per frame
	void Update () {
            // Each unmet condition in loadNextLevel simply returns, so calling it every frame
            // keeps polling until loading is complete.
            loadNextLevel();
	}
}
