/*
 * Options bar for standalone builds. It uses the same slide-out panel logic as the other options
 * bar, without the language-popup check, and adds buttons for settings, going back to the splash
 * screens, and quitting.
 */
using UnityEngine;
using System.Collections;

public class Gui_StandaloneOptionsBar : Gui {

    public UIButton optionsToggle;
    private bool optionsOpen = false;
    private bool tweenInProgress = false;

    public override void LocalStart()
    {
        base.LocalStart();
    }

    void options_pressed()
    {
        if (!optionsOpen && !tweenInProgress)
        {
            if (UICamera.genericEventHandler == null)
                UICamera.genericEventHandler = this.gameObject;

            UIEventListener.Get(UICamera.genericEventHandler).onPress += hide_options;

            optionsToggle.GetComponent<UIButtonTween>().Play(true);
            optionsOpen = true;
            tweenInProgress = true;
        }
    }
    void optionsTweenComplete(UITweener tween)
    {
        optionsOpen = false;
        tweenInProgress = false;
    }
    private void hide_options(GameObject objectPressedOn, bool pressed)
    {
        StartCoroutine(hideAfterFrameDelay(objectPressedOn, pressed));
    }

    private IEnumerator hideAfterFrameDelay(GameObject objectPressedOn, bool pressed)
    {
        yield return null;
        // No popup keeps the panel open here; any release closes it.
        if (!pressed)
        {
            Analytics.optionEvent("options", "closed");
            tweenInProgress = true;
            UIEventListener.Get(UICamera.genericEventHandler).onPress -= hide_options;
            optionsToggle.GetComponent<UIButtonTween>().Play(false);
        }
    }
    void settings_pressed()
    {
        Gui_StandaloneSettings.instance.Open();
    }
    void mainmenu_pressed()
    {
        // Stops all sounds and music before loading the splash-screen scene and unloading the game
        // scene.
        Service_Sound.stopAll();
        MusicSound.cutAll();
        Application.LoadLevel("SplashScreensStandalone"); Application.UnloadLevel("defaultStandalone");
    }
    void quit_pressed()
    {
        Application.Quit();
    }
}
