/*
 * Collects a new profile name on the title screen. OKPressed accepts a non-empty name with no
 * existing save file and otherwise shows a localized error with a sound. Close updates the welcome
 * label straight away when the name was confirmed. Only after the fade-out does onFadeComplete
 * pass the name to Gui_TitleScreen.ConfirmNewProfile.
 */
using UnityEngine;

public class Gui_NewProfile : MonoBehaviour
{
	public UIInput inputLabel;
	public Gui_TitleScreen titleScreen;
	public UILabel errorLabel;
	public AudioClip errorSound;
	
	private bool confirmed = false;
	
	void Awake()
	{
		// The panel starts hidden and is shown only through Open.
		NGUITools.SetActive(gameObject, false);
	}
		
	public void OKPressed()
	{
		if(isValidProfileName(inputLabel.text))
		{
			if(isNameUnique(inputLabel.text))
			{
				confirmed = true;
				Close();
			}
			else
			{
				displayError(Localization.Localize("ui_newprofile_taken"));
			}
		}
		else
		{
			displayError(Localization.Localize("ui_newprofile_invalid"));
		}

	}
	
	private void displayError(string message)
	{
		NGUITools.PlaySound(errorSound);
		errorLabel.text = message;
	}
	
	public void Cancel()
	{
		Close();
	}
	
	public void Open()
	{
		NGUITools.SetActive(this.gameObject, true);
		inputLabel.text = string.Empty;
		inputLabel.defaultText = Localization.Localize("ui_newprofile_entername");
		errorLabel.text = string.Empty;
		// Resetting confirmed stops a cancel after an earlier confirmed name from creating that
		// profile again.
		confirmed = false;

		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);

		GCTools.playTweens(this.gameObject, 0, true);
	}
	
	public void Close()
	{
		if(confirmed)
		{
			// update titlescreen's welcome label
			titleScreen.profileLabel.text = Localization.Localize("ui_title_welcome") + " " + inputLabel.text;
		}

		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);

		// onFadeComplete runs when these tweens finish, so the profile is created only after the
		// panel has faded out.
		GCTools.playTweens(this.gameObject, 0, false, false, this.gameObject, "onFadeComplete");
	}
	
	void onFadeComplete()
	{
		if(confirmed)
		{
			titleScreen.ConfirmNewProfile(inputLabel.text);
		}
		NGUITools.SetActive(gameObject, false);
	}
	
	private bool isValidProfileName(string profileName)
	{
		// Only null or empty names are rejected. Spaces and other characters pass.
		if(string.IsNullOrEmpty(profileName)) return false;
		
		return true;
	}
	
	private bool isNameUnique(string profileName)
	{
		// The name "Ann" is checked against MobileFilePath + "Ann.sav".
		if(GCTools.FileExists(myProfile.MobileFilePath + profileName + ".sav"))
			return false;
		
		return true;
	}
}
