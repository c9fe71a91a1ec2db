/*
 * Sets this camera's viewport and aspect from the screen positions of the Top and Bottom markers
 * seen by the source camera. The main viewport spans the full width and calls
 * Main.instance.ResetZoom when its rect changes, but only in scenes whose name contains "rhog_".
 * Other main scenes get the fixed aspect over the full screen. A full-screen rect is also restored
 * when there is no current scene or a marker is missing.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Game Viewport Camera")]
public class UIGameViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform Top;
	public Transform Bottom;
	public float Width;
	public float Height;
	public bool MainGameViewport;
	
	Camera mCam;

    void Start()
    {
        mCam = GetComponent<Camera>();

        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }
	
	void LateUpdate()
	{
		if (Game.current != null && Game.current.currentScene != null)
		{
			if (MainGameViewport)
			{
				if (Game.current.currentScene.name.Contains("rhog_"))
				{
					if (Top != null && Bottom != null)
					{
						Vector3 topScreenPos = sourceCamera.WorldToScreenPoint(Top.position);
						Vector3 bottomScreenPos = sourceCamera.WorldToScreenPoint(Bottom.position);
						
						Rect newViewport = new Rect(
						    0,
						    bottomScreenPos.y / Screen.height,
						    1,
						    (topScreenPos.y - bottomScreenPos.y) / Screen.height
						);
						
						float gameAspect = Width / Height;
						if (newViewport != mCam.rect)
						{
							mCam.rect = newViewport;
							Main.instance.ResetZoom();
						}
						
						if (gameAspect != mCam.aspect)
						{
							mCam.aspect = gameAspect;
						}
						return;
					}
				}
				else
				{
					float gameAspect = Width / Height;
					if (gameAspect != mCam.aspect)
					{
						mCam.aspect = gameAspect;
					}
				}
			}
			else
			{
				// The secondary viewport keeps the marker band's height, takes its width from the
				// fixed aspect capped at 1, and is recentred horizontally. Example: a band of 0.5
				// on a 1920×1080 screen with aspect 1.6 gives 0.5×1080×1.6/1920 = 0.45.
				Vector3 topScreenPos = sourceCamera.WorldToScreenPoint(Top.position);
				Vector3 bottomScreenPos = sourceCamera.WorldToScreenPoint(Bottom.position);
				
				Rect newViewport = new Rect(
				    topScreenPos.x / Screen.width,
				    bottomScreenPos.y / Screen.height,
				    (bottomScreenPos.x - topScreenPos.x) / Screen.width,
				    (topScreenPos.y - bottomScreenPos.y) / Screen.height
				);
				
				float gameAspect = Width / Height;
				newViewport.width = newViewport.height * Screen.height * gameAspect / Screen.width;
				if (newViewport.width > 1f) {
					newViewport.width = 1f;
				}
				var tc = newViewport.center;
				tc.x = 0.5f;
				newViewport.center = tc;
				
				if (newViewport != mCam.rect)
				{
					mCam.rect = newViewport;
				}
				return;
			}			
		}
		
		mCam.rect = new Rect(0, 0, 1, 1);
	}
}
