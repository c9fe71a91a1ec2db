/*
 * Loads the "default" scene asynchronously as soon as it starts.
 */
using UnityEngine;
using System.Collections;

public class MainMenuController : MonoBehaviour {
	

	IEnumerator Start() {
		yield return Application.LoadLevelAsync("default");

	}

}
