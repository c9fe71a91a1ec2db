using UnityEngine;
/// <summary>
/// Service to display the rewards screen.
/// </summary>
public class Service_RewardScreen : Service
{
	public VoidEvent    rewardScreenActivated;
    public VoidEvent    rewardScreenFinished;
    /// <summary>
    /// Fires 3.75 s after activate, and the screen deactivates on its own then.
    /// </summary>
    public AutoTimer    fadeTimer = new AutoTimer(3.75f, false);
    
    public Service_RewardScreen()
	{
       fadeTimer.onTimer += fadeTimer_onTimer;
    }
	
	/// <summary>
	/// Plays the stinger, raises the event, then restarts the auto-close timer.
	/// </summary>
	public override void activate ()
	{
		base.activate ();
		
        Service_Sound.play(SoundsManager.requestAudioClip("ui_puzzle_complete_stinger"), SoundType.EFFECT);
		
		// fire off our event
		if ( rewardScreenActivated != null )
			rewardScreenActivated();

        // start our timer
        fadeTimer.reset(); 
	}
	
    public override void deactivate()
    {
        base.deactivate();

        fadeTimer.stop();

        // fire off our event
        if (rewardScreenFinished != null)
            rewardScreenFinished();
    }

    void fadeTimer_onTimer()
    {
        deactivate();
    }

	/// <summary>
	/// The timer advances only while the screen is active, so a screen that is not active never
	/// auto-closes.
	/// </summary>
	public override void update (float deltaTime)
	{
		base.update (deltaTime);
		
		if ( isActive )
		{
            this.fadeTimer.update(deltaTime);
		
		}
	}
	
    /// <summary>
    /// Skip to being done quest.
    /// </summary>
    public void skip()
    {
        if (isActive)
        {
            deactivate();
        }
    }
}
