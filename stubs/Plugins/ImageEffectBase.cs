// Stand-in for Unity's Standard Assets image effects: ImageEffectBase, the base of the camera effects, with the material built from its shader.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material mMaterial;

	protected Material material
	{
		get
		{
			if (mMaterial == null) mMaterial = new Material(shader);
			return mMaterial;
		}
	}
}
