/*
 * Rotating-tray circuit puzzle in which each finished button rotation calls CheckWinState, and the
 * puzzle completes once every tray's Y rotation rounds to zero. Completion turns off camera input
 * and the buttons, tweens this object back to identity rotation if needed, then spawns the
 * completion effect and runs the win script. A separate tower camera is moved under the game
 * camera, kept in step with its zoom each frame, and destroyed together with this object.
 */
using UnityEngine;

public class CircuitPuzzle : RotateButtonPuzzle
{
    public GameObject[] towerTrays;
    public string winScript = string.Empty;
    public Camera towerCam;
    public UIForwardEvents eventCatcher;
    public UIButton[] buttons;
    public GameObject CompleteEffectPrefab;
    public AudioClip CompleteSound;

    // Use this for initialization
    void Start ()
    {
        if (towerCam != null)
        {
            // After this the tower camera is no longer under this object, which is why OnDestroy
            // removes it explicitly.
            towerCam.transform.parent = Game.current.gameCamera.transform;
        }
        if (eventCatcher != null)
        {
            eventCatcher.target = Main.instance.gameObject;
            eventCatcher.GetComponent<Collider>().enabled = false;
        }
    }

    // Puzzle game starts
    public void StartPuzzle()
    {
        // Restricts game camera events to the Default layer; completePuzzle sets the mask back to
        // 0.
        Game.current.gameCamera.eventReceiverMask = 1 << LayerMask.NameToLayer("Default");

        foreach(var button in buttons)
        {
            button.isEnabled = true;
        }
    }

    // Workspace widget calls this to check win state
    public override void CheckWinState()
    {
        foreach (GameObject tray in towerTrays)
        {
            // Y is rounded to whole degrees, so 359.7 becomes 360, which is folded to 0 and counts
            // as solved.
            int yRotation = Mathf.RoundToInt(tray.transform.localRotation.eulerAngles.y);
            if(yRotation >= 360)
            {
                yRotation = 0;
            }

            if(yRotation != 0)
            {
                return;
            }
        }

        completePuzzle();
    }

    public void skipPuzzle(){
        foreach (GameObject tray in towerTrays)
        {
            int yRotation = Mathf.RoundToInt(tray.transform.localRotation.eulerAngles.y);
            if(yRotation >= 360)
            {
                yRotation = 0;
            }
            
            if(yRotation != 0)
            {
                // Trays not already at zero are tweened there over half a second before
                // completion.
                TweenRotation.Begin(tray, 0.5f, Quaternion.identity);
            }
        }

        completePuzzle();
    }

    public void completePuzzle()
    {
        // A mask of 0 stops the game camera delivering events, blocking further input.
        Game.current.gameCamera.eventReceiverMask = 0;
        if (eventCatcher != null)
        {
            eventCatcher.GetComponent<Collider>().enabled = false;
        }

        foreach(var button in buttons)
        {
            button.isEnabled = false;
        }

        int yRotation = Mathf.RoundToInt(transform.localRotation.eulerAngles.y);
        if(yRotation >= 360)
        {
            yRotation = 0;
        }

        // The sound and the 1.5 second tween only happen when this object is rotated; otherwise
        // the finish step runs at once with a null tween.
        if(yRotation != 0)
        {
            TweenRotation twee = TweenRotation.Begin(gameObject, 1.5f, Quaternion.identity);
            twee.onFinished += finalTweenComplete;
            NGUITools.PlaySound(CompleteSound, 2.0f);	
        }
        else
        {
            //this is a bit of a hack to get around a missed callback...
            finalTweenComplete(null);
        }
    }

    public void finalTweenComplete(UITweener tween)
    {
        var effect = NGUITools.AddChild(gameObject, CompleteEffectPrefab);
        NGUITools.SetActive(effect, true);
        Service.get<Service_Scripting>().runScript(winScript);
    }


    //Used by the Action_SetTrayActive.cs for scripting
    public void setTrayActive(int index)
    {
        // Indices at or past the tray count are ignored.
        if(index < towerTrays.Length)
        {
            GameObject tray = towerTrays[index];
            if(tray != null)
            {
                NGUITools.SetActive(tray, true);
            }
        }
    }


    //UNITY LIFECYCLE
    void LateUpdate()
    {
        // Keep the FOVs synced to the parent camera every frame...
        // since the parent can change, we account for that situation
        if (towerCam != null)
        {
            // Maps orthographic size to a perspective field of view: size 400 gives 60 degrees,
            // size 200 gives 30.
            towerCam.fieldOfView = Game.current.gameCamera.GetComponent<Camera>().orthographicSize / 400 * 60;
        }

    }

    void OnDestroy()
    {
        if (towerCam != null)
        {
            Destroy(towerCam.gameObject);
        }

    }
}
