/*
 * Runs the camera image through an edge-detection material each frame, passing the threshold to
 * the shader.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Edge Detection")]
[ExecuteInEditMode]
public class EdgeDetectEffect : ImageEffectBase {
	public float threshold = 0.2f;
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {		
		// The shader gets the threshold squared, so the default 0.2 is sent as 0.04.
		material.SetFloat("_Treshold", threshold*threshold);
		Graphics.Blit (source, destination, material);
	}
}
