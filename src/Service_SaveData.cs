/*
 * Saves progress: stores the current scene's state in the profile, then writes the profile.
 */
using UnityEngine;

public class Service_SaveData : Service
{
	public Service_SaveData ()
	{
	}
	
	public void save()
	{
		myProfileManager.currentProfile.saveSceneStateToMemory (ref Game.current.currentScene);
		myProfileManager.currentProfile.SaveProfile ();
	}
}
