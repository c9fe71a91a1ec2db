using UnityEngine;

/**
 * Use this action to lock camera panning.
 */ 
public class Action_LockPan : GCAction
{
    public Action_LockPan()
    {
    }

    public override void activate()
    {
        // Acts on the game's current scene.
        Game.current.currentScene.lockPan();
    }
}
