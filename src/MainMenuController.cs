using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the "default" scene asynchronously at startup.
/// </summary>
public class MainMenuController : MonoBehaviour {
	

	IEnumerator Start() {
		AsyncOperation async = Application.LoadLevelAsync("default");
		
		yield return async;

	}

}
