/*
 * Loads a texture by trying several sources in turn: the asset bundle, then raw jpg or png bytes
 * from Resources, then a Texture2D resource at the path, and finally the path with "data/"
 * removed. It returns null if all of them fail. The class also unloads unused assets and builds a
 * material for a video.
 */
using UnityEngine;
using System;

public class TextureManager
{
    public static Texture2D loadTexture(string filename)
	{		
		Texture2D texture = null;
		
		// Backslashes are changed to forward slashes so that the path matches the bundle and
		// Resources lookups.
		filename = filename.Replace("\\", "/");
		
		texture = myBundleManager.loadTextureFromAssetBundle(filename);
		if(texture != null)
		{
			return texture;
		}
		
		TextAsset bindata = (TextAsset)Resources.Load(filename+".jpg", typeof(TextAsset));
		
		if(bindata == null)
		{
			bindata = (TextAsset)Resources.Load(filename+".png", typeof(TextAsset));
		}
	
		if(bindata != null)
		{
			// The 1x1 size is only a starting size, because LoadImage resizes the texture to match
			// the decoded image.
			texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			texture.LoadImage( bindata.bytes );
			return texture;			
		}
	
		// no luck, try it with whatever it has!
		texture = Resources.Load(filename, typeof(Texture2D)) as Texture2D;
		if(texture != null)
		{
            return texture;			
		}
		
		// no luck, try it in a "data"-folder
		texture = Resources.Load(filename.Replace("data/", String.Empty), typeof(Texture2D)) as Texture2D;
		if(texture != null)
		{
			return texture;			
		}
		
		return null;
	}

	/// <summary>
	/// Every unused asset is unloaded, whichever scene is passed in.
	/// </summary>
	public static void uncacheScene(Scene scene)
	{
		Resources.UnloadUnusedAssets();
	}
	
	internal static Material getVideoTexture(string video)
	{
		Material mat = new Material(Shader.Find("Standard Gui"));
		
		if(mat!=null)
		{	
			mat.color = new Color(1f, 1f, 1f);
			mat.mainTexture = myBundleManager.loadMovieFromAssetBundle(video);
		}	
		
		return mat;
	}

}
