/*
 * Drives the options bar: sound effects, music and fullscreen toggles that are saved to the
 * profile and reported to analytics, plus a slide-out options panel. The checkboxes are inverted,
 * so checked means off. Opening the panel plays its tween and subscribes to presses on the generic
 * event handler. A later release closes the panel, and the tween-finished callback resets the open
 * and in-progress flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gui_OptionsBar : Gui {
	
	public UICheckbox effectsToggle;
    public UIButton fullscreenToggle;
	public UIButton optionsToggle;
    public UICheckbox musicToggle;

    //language change for standalone
    public UIPopupList languageSelector;

	private bool optionsOpen = false;
	private bool tweenInProgress = false;
	
	public override void LocalStart () {
		base.LocalStart();

        if (myProfileManager.currentProfile != null)
        {
            effectsToggle.isChecked = !myProfileManager.currentProfile.SoundEffectsOn;
            if (musicToggle != null)
            {
                musicToggle.isChecked = !myProfileManager.currentProfile.MusicOn;
            }
            // Effects volume is all or nothing: 0 when the checkbox is checked (effects off), and
            // 1 otherwise.
            NGUITools.soundVolume = (effectsToggle.isChecked == true) ? (0) : (1);
        }
	}

    void musicButton_onMouseClick()
    {
        // Checked means music off, so the saved state is the inverse of the checkbox.
        bool musicOn = !musicToggle.isChecked;
        myProfileManager.currentProfile.incrementVar("tab_music_toggle", 1);

        if (myProfileManager.currentProfile != null)
        {
            myProfileManager.currentProfile.MusicOn = musicOn;
            myProfileManager.currentProfile.SaveProfile();
            if (musicOn == true)
            {
                Analytics.optionEvent("music", "on");
            }
            else
            {
                Analytics.optionEvent("music", "off");
            }
        }
    }
    /// <summary>
    /// musicOn is the on state and is stored inverted in the checkbox.
    /// </summary>
    public void SetMusicToggle(bool musicOn)
    {
        musicToggle.isChecked = !musicOn;
    }
	
	void effectsButton_onMouseClick() {

        bool effectsOn = !effectsToggle.isChecked;

		// The volume changes at once, before the profile is saved.
		NGUITools.soundVolume = (effectsOn == true) ? (1) : (0);
        myProfileManager.currentProfile.incrementVar("tab_sound_toggle", 1);

		if(myProfileManager.currentProfile != null) {
			myProfileManager.currentProfile.SoundEffectsOn = effectsOn;
			myProfileManager.currentProfile.SaveProfile();
            if (effectsOn == true)
            {
                Analytics.optionEvent("effects", "on");
            }
            else
            {
                Analytics.optionEvent("effects", "off");
            }
		}
	}

	public void SetEffectsToggle(bool effectsOn) {
		
		effectsToggle.isChecked = !effectsOn;
	}
    
	void fullscreenOnOff_onMouseClick() {
        // Switches fullscreen on or off at the display's current resolution.
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, !Screen.fullScreen);
         myProfileManager.currentProfile.incrementVar("tab_fullscreen", 1);
		
	    if(Screen.fullScreen)
	    {
            Analytics.optionEvent("fullscreen", "on");
	    }
	    else
	    {
            Analytics.optionEvent("fullscreen", "off");
	    }
	}
	
	public void SetFullscreenToggle(bool fullscreen) {
	}
	
	void options_pressed() {
		// Ignored while the panel is open or a tween is running, so repeated presses do not add
		// the handler again.
		if(!optionsOpen && !tweenInProgress) {
            // If no generic handler exists, this bar becomes it, so presses anywhere reach
            // hide_options.
            if (UICamera.genericEventHandler == null)
                UICamera.genericEventHandler = this.gameObject;

            UIEventListener.Get(UICamera.genericEventHandler).onPress += hide_options;

			optionsToggle.GetComponent<UIButtonTween>().Play(true);
			optionsOpen = true;
			tweenInProgress = true;
            Analytics.optionEvent("options", "open");
		}	
	}
	
	void hide_options(GameObject objectPressedOn, bool pressed) {
		StartCoroutine(hideAfterFrameDelay(objectPressedOn, pressed));
	}
	
	IEnumerator hideAfterFrameDelay(GameObject objectPressedOn, bool pressed) {
		// Waits one frame before acting on the press.
		yield return null;
		// Closes only on release, and not while the language popup is open. The handler is removed
		// so it runs once per opening.
		if(!pressed && !languageSelector.isOpen) {
            Analytics.optionEvent("options", "closed");
            tweenInProgress = true;
            UIEventListener.Get(UICamera.genericEventHandler).onPress -= hide_options;
            optionsToggle.GetComponent<UIButtonTween>().Play(false);
		}
	}
	
	void optionsTweenComplete(UITweener tween) {
		// Clears both flags when the tween finishes, which lets options_pressed act again.
		optionsOpen = false;
		tweenInProgress = false;
	}

	void gifts_pressed() {
        // Opens the gifting window found through the GUI manager.
        Gui_GiftingWindow window = (Gui_GiftingWindow)	GuiManager.current.getGui("gifting_window");
        window.Open();
    }
    void language_pressed()
    {
    }
}
