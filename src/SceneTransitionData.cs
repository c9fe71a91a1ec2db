/*
 * Holds the options for one scene change: target scene, instance, movie and fade settings.
 * Scene.requestSceneChange passes it on, and the data-based SceneTransition constructor reads it.
 */
using UnityEngine;

public class SceneTransitionData {
	public bool fadeToBlack;
	public bool fadeFromBlack;
	public Color fadeToColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	public Color fadeFromColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	public bool fadeFromBlackWhenUnblurring = true;
	public Material fadeMaterial;
	public bool unblurEffect;
	public bool fadeOutMusic;
	public string secondSceneID = string.Empty;
	public string instanceID = string.Empty;
	public string movieID = string.Empty;
}
