using UnityEngine;

public class Action_CreditsTransition : GCAction
{
	private bool running = false;
	public Action_CreditsTransition ()
	{
	}
	
	public override void activate ()
	{
		this.running = true;
	}
	
	/// <summary>
	/// Lowers the master darkness alpha by deltaTime each frame, so a full fade from 1 takes about
	/// one second. Credits load once, when alpha reaches 0.
	/// </summary>
	public override void update (float deltaTime)
	{
		base.update (deltaTime);
		
		if(this.running)
		{
			Color newColor = GuiManager.current.masterDarkness;
			newColor.a = Mathf.Clamp(GuiManager.current.masterDarkness.a - deltaTime, 0.0f, 1.0f);
			
			GuiManager.current.masterDarkness = newColor;
			
			if(newColor.a == 0f)
			{
				Application.LoadLevel("Credits");
				this.running = false;
			}
		}
	}
}
