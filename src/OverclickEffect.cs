using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class OverclickEffect : MonoBehaviour {

	public UILabel CounterLabel;
	public AudioClip startSoundEffect;
	public AudioClip tickSoundEffect;

    private int timer = 0;
	private UIPanel mPanel;
	
	// Use this for initialization
	void Start () {
		mPanel = GetComponent<UIPanel>();
		mPanel.alpha = 0;
	}

    /// <summary>
    /// Show 4 second overclick countdown
    /// </summary>
    public void Show()
    {
        timer = 4;
        // Reset to invisible so each Show fades in fully.
        mPanel.alpha = 0;
        NGUITools.SetActive(this.gameObject, true);
        TweenAlpha.Begin(this.gameObject, 0.25f, 1);

		CounterLabel.text = string.Empty;
        // A countdown still running is dropped, with its pending Hide.
        CancelInvoke();
        // The first tick comes one second after Show, so the label stays blank and then reads 3,
        // 2, 1, 0.
        InvokeRepeating("tickDown", 1, 1);
		
		// Play start sound effect
		if (startSoundEffect != null)
		{
			NGUITools.PlaySound(startSoundEffect);
		}
    }
    /// <summary>
    /// Timer tick down
    /// </summary>
    private void tickDown()
    {
        timer--;
        if (timer <= 0)
        {
            CancelInvoke("tickDown");
            TweenAlpha.Begin(this.gameObject, 0.25f, 0);
            // Hide waits out the 0.25-second fade-out.
            Invoke("Hide", 0.25f);
        }
        CounterLabel.text = timer.ToString();
		
		// Play tick down sound effect
		if (tickSoundEffect != null)
		{
			NGUITools.PlaySound(tickSoundEffect);
		}
    }

    /// <summary>
    /// Hides the Gui
    /// </summary>
    public void Hide()
    {
        NGUITools.SetActive(this.gameObject, false);
    }
}
