using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Title screen controller: lists saved profiles, switches or creates one, and starts play with a
/// portal transition into the game level.
/// </summary>
public class Gui_TitleScreen : MonoBehaviour
{
	#region Public Inspector Settings
	
	public UIButton continueButton;					
	public Gui_NewProfile newProfileWindow;		
	public Gui_ProfileList switchProfileWindow;		
	
	public GameObject 	splash;
	public GameObject 	switchProfileButton;

	public UILabel		profileLabel;

	public AudioClip	portalOpenSound;
	
	public Animation	portalAnimation;
	public GameObject	Fader;
	
	#endregion	
	
	#region Public Settings
	
	public List<string> profileList = new List<string>();	
	
	#endregion
	
	#region Privates

	private bool 	m_initialized;
	
	
	#endregion

	#region MonoBehaviour Methods

	private void Awake()
	{
		Cursor.visible = true;

		EnumerateProfiles();
		
		// With no level manager the splash is shown and the stored profile is not loaded here;
		// otherwise the splash is skipped and the stored profile is switched to at once.
		if(myLevelManager.instance == null)
		{
			// Begin Showing Splash
			NGUITools.SetActive(splash, true);
		}
		else
		{
			LoadInitialProfile();
			NGUITools.SetActive(splash, false);
			
			SplashComplete();			
		}
		
		// Both service tables are emptied on every title screen wake, so any service registered
		// before this point must register again.
		Service.serviceRegistry.Clear();
		Service.serviceIDLookup.Clear();
	}
		
	private void Start()
	{
		Init();
	}
	
	private void Init()
	{
		// With no profiles there is nothing to continue, so Continue and Switch Profile are
		// disabled.
		if(profileList.Count == 0)
		{
			continueButton.isEnabled = false;
			NGUITools.SetActive(switchProfileButton, false);
		}
		else
		{
			profileLabel.text = Localization.Localize("ui_title_welcome") + " " + myProfileManager.ProfileName;
			
			continueButton.isEnabled = true;
			NGUITools.SetActive(switchProfileButton, true);
		}
		
		m_initialized = true;		
	}	

	#endregion

	#region Private Methods

	/// <summary>
	/// Enumerates all profiles in the persistent directory
	/// </summary>
	private void EnumerateProfiles()
	{
		List<string> directoryContents = GCTools.GetDirectoryContents(Application.persistentDataPath, "*.sav");
		foreach(string file in directoryContents)
		{
			// The names come without their folder; stripping ".sav" turns "Anna.sav" into "Anna".
			profileList.Add(file.Substring(file.LastIndexOf("\\") + 1).Replace(".sav", string.Empty));
		}
	}	
	
	#endregion	
	
	/// <summary>
	/// Called when Splash Complete.
	/// </summary>
	public void SplashComplete()
	{
		MusicSound.play(SoundsManager.requestAudioClip("mus_main_menu"), 0);
	}	

	#region Profile Actions

	/// <summary>
	/// Loads the stored profile, 
	/// if there is one.
	/// </summary>	
	public void LoadInitialProfile()
	{
		if(!string.IsNullOrEmpty( myProfileManager.ProfileName ))
		{
			SwitchProfiles(myProfileManager.ProfileName);
		}
	}

	public void NewGame()
	{
		ShowNewProfileWindow();	
	}
	
	public void Continue()
	{
		StartCoroutine(Transition());
	}
	
	/// <summary>
	/// Runs as a coroutine; the waits let the grow (0.5s) and burst (0.7s) animations play and the
	/// 0.5s fade reach full black (0.6s) before the level loads.
	/// </summary>
	public IEnumerator Transition()
	{
		MusicSound.stopAll();
		
		NGUITools.PlaySound(portalOpenSound, 0.5f);
		
		Service_Sound.play(SoundsManager.requestAudioClip("ui_game_start_stinger"), SoundType.EFFECT);
		
		portalAnimation.PlayQueued("PortalGrow");
		yield return new WaitForSeconds(0.5f);
		
		portalAnimation.PlayQueued("PortalBurst");
		yield return new WaitForSeconds(0.7f);
		
		TweenAlpha.Begin(Fader, 0.5f, 1.0f);
		yield return new WaitForSeconds(0.6f);

		UnityEngine.Application.LoadLevel("defaultStandalone");
		yield break;
	}
	
	/// <summary>
	/// Opens the settings window.
	/// </summary>
	public void Options()
	{
		Gui_StandaloneSettings.instance.Open();
	}

	public void Quit()
	{
		UnityEngine.Application.Quit();
	}	

	/// <summary>
	/// Opens the window for making
	/// a new profile
	/// </summary>
	private void ShowNewProfileWindow()
	{
		newProfileWindow.Open();	
	}

	/// <summary>
	/// Opens the window for switching
	/// profiles
	/// </summary>
	private void ShowSwitchProfileWindow()
	{
		switchProfileWindow.Open(profileList, myProfileManager.ProfileName);
	}

	/// <summary>
	/// Called when yes, create
	/// a new profile is clicked
	/// </summary>
	public void ConfirmNewProfile(string newProfileName)	
	{
		//Preserve these settings
		float originalVolumeEffects = myProfileManager.currentProfile.volumeEffects;
		float originalVolumeMusic = myProfileManager.currentProfile.volumeMusic;
		
		// PlayerPrefs are wiped for every profile change, so nothing stored there survives a new
		// or switched profile except the two volumes carried across below.
		myProfileManager.ResetProfile();
		
		//Delete all PlayerPrefs
		PlayerPrefs.DeleteAll();
		
		Main.SetUserID(newProfileName);
		
		// The profile is reloaded after the user ID is set, so it reads data for the new name.
		myProfileManager.currentProfile.LoadCurrentProfile(myProfileManager.currentProfile.GetMobileProfile());
		
		//Restore profile settings from the former profile
		myProfileManager.currentProfile.volumeEffects = originalVolumeEffects;
		myProfileManager.currentProfile.volumeMusic = originalVolumeMusic;
			
		Debug.LogWarning("Profile Reset! New profile is: '" + newProfileName + "'");
	
		// A new profile goes straight into play instead of back to the title screen.
		Continue();
	}	

	/// <summary>
	/// Called when a profile is selected from
	/// the switch profile dialog
	/// </summary>
	public void SwitchProfiles (string profileName)
	{
		// -1 marks "no previous profile"; a real volume of exactly -1 would be treated the same
		// way.
		float original_vol_fx = -1f;
		float original_vol_mus = -1f;
		if(myProfileManager.currentProfile != null)
		{
			//Preserve these settings
			original_vol_fx = myProfileManager.currentProfile.volumeEffects;
			original_vol_mus = myProfileManager.currentProfile.volumeMusic;
		}
				
		myProfileManager.ResetProfile();		
		
		//Delete all PlayerPrefs
		PlayerPrefs.DeleteAll();
		
		Main.SetUserID(profileName);
		
		myProfileManager.currentProfile.LoadCurrentProfile(myProfileManager.currentProfile.GetMobileProfile());
		
		//Restore profile settings from the former profile
		if(original_vol_fx != -1f)
		{
			myProfileManager.currentProfile.volumeEffects = original_vol_fx;
			myProfileManager.currentProfile.volumeMusic = original_vol_mus;			
		}
		else
		{
			// With no previous profile the loaded effects volume is pushed to NGUI here, since
			// nothing else carries it over.
			NGUITools.soundVolume = myProfileManager.currentProfile.volumeEffects;	
		}
				
		profileLabel.text = Localization.Localize("ui_title_welcome") + " " + myProfileManager.ProfileName;		
			
		Debug.Log("Current profile is: '" + profileName + "'");
		
		// Init runs again so the buttons reflect the profile list after the switch.
		Init();
	}	
	
	#endregion
		
}
