using UnityEngine;

/// <summary>
/// Invites the player to connect to Facebook. onUpsellComplete fires whenever the window has closed,
/// connected or not; its handlers are kept, so callers check FaceBookWrapper.IsLoggedIn.
/// </summary>
public class Gui_UpsellFacebook : Gui
{
	public static Gui_UpsellFacebook instance;

	public VoidEvent onUpsellComplete;

	protected override void localAwake()
	{
		instance = this;
	}

	public void Open()
	{
		NGUITools.SetActive(gameObject, true);
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	private void connect_onMouseClick()
	{
		FaceBookWrapper.SignIn();
		close_onMouseClick();
	}

	private void close_onMouseClick()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);
	}

	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
		if (onUpsellComplete != null)
		{
			onUpsellComplete();
		}
	}
}
