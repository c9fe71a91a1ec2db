/*
 * Runs the standalone settings panel. Open fills the version, volume sliders and fullscreen box
 * from the current profile and the screen, and pauses game scripts when a game exists. Closing
 * fades the panel out and unpauses. The slider and checkbox handlers write changes straight to the
 * profile or the screen. Credits are loaded additively, after the volume ceiling is set to zero.
 */
using UnityEngine;

public class Gui_StandaloneSettings : MonoBehaviour
{
	public UILabel VersionLabel;
	public UISlider MusicSlider;
	public UISlider SoundFXSlider;
	public UICheckbox FullscreenCheckbox;
	
	/// <summary>
	/// Set in Awake to the last settings panel that woke.
	/// </summary>
	public static Gui_StandaloneSettings instance;

	public void Close()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT); 
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
	}
	
	void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
		
		if (Game.current != null)
		{
			Game.current.PauseScripts = false;
		}
	}
	
	public void Open()
	{
		NGUITools.SetActive(gameObject, true);
		VersionLabel.text = "v" + myLevelManager.version;
		MusicSlider.sliderValue = myProfileManager.currentProfile.volumeMusic;
		SoundFXSlider.sliderValue = myProfileManager.currentProfile.volumeEffects;
		FullscreenCheckbox.isChecked = Screen.fullScreen;
		
		if (Game.current != null)
		{
			Game.current.PauseScripts = true;
		}

		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		
		GCTools.playTweens(gameObject, 0, true);
	}
	
	private void SupportClicked()
	{
		if (!string.IsNullOrEmpty(myLevelManager.supportLink))
		{
			Application.OpenURL(myLevelManager.supportLink);
		}
		else
		{
			Application.OpenURL("https://support.example/a/secret-of-the-pendulum/?p=web&hpn=1&han=1");
		}
	}
	
	private void CreditsClicked()
	{
		// Gui_Credits.changeLevel restores this ceiling when the credits are left.
		myProfileManager.currentProfile.volumeMax = 0.0f;
		
		Application.LoadLevelAdditive("Credits");
	}

	private void OnMusicSliderChange()
	{
		myProfileManager.currentProfile.volumeMusic = MusicSlider.sliderValue;
	}

	private void OnSoundFXSliderChange()
	{
		myProfileManager.currentProfile.volumeEffects = SoundFXSlider.sliderValue;
		// NGUI's own UI sound volume follows the effects slider as well.
		NGUITools.soundVolume = SoundFXSlider.sliderValue;
	}
	
	private void FullscreenClicked()
	{
		Debug.Log("FullscreenClicked");
		if (FullscreenCheckbox.isChecked)
		{
			Screen.fullScreen = true;
		}
		else
		{
			Screen.fullScreen = false;
		}
	}
	
	private void Awake()
	{
		instance = this;
	
		// The panel registers itself and then hides until Open is called.
		NGUITools.SetActive(gameObject, false);
	}
}
