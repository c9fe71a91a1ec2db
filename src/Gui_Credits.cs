/*
 * Rewrites the credits label with localized text when it starts, and later leaves the credits.
 * Start fades Fader out and replaces each "#" line's key with its translation. ContinuePressed
 * fades Fader back in and calls changeLevel after the same one second. changeLevel either loads
 * the splash scene or unloads the Credits scene that was loaded on top of another.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gui_Credits : MonoBehaviour
{
	public UILabel creditsLabel;
	public GameObject Fader;
	public UIButton continueButton;

	private void Start()
	{
	    UnityEngine.Cursor.visible = true;
	    TweenAlpha.Begin(Fader, 1f, 0f);
	
	    List<string> lines = new List<string>();
	    foreach(string line in GCTools.csvToStringList(creditsLabel.text, "\n"))
	    {
	        // A "#" line must hold a bracketed prefix, then one character, then the key, then a
	        // "[". For example, "[ff0000]#credits_title[-]" gives the prefix "[ff0000]" and the
	        // key "credits_title". It is rebuilt as the prefix, then the localized key, then
	        // "[-]".
	        if(line.Contains("#"))
	        {
	            // split the line
	            string prefix = line.Substring(0, line.IndexOf("]") + 1);
	            string localKey = line.Substring(line.IndexOf("]") + 2);
	            localKey = localKey.Substring(0, localKey.IndexOf("["));
	
	            lines.Add(prefix + Localization.Localize(localKey) + "[-]");
	        }
	        else
	        {
	            lines.Add(line);
	        }
	    }
	
	    string final = string.Empty;
	
	    foreach(string line in lines)
	    {
	        // Leading empty lines disappear, because final stays empty until the first non-empty
	        // line is added.
	        if(string.IsNullOrEmpty(final))
	        {
	            final += line;
	        }
	        else
	        {
	            final += "\n" + line;
	        }
	    }
	
	    creditsLabel.text = final;
	}
	
	public void ContinuePressed()
	{
		// Disabling the button stops repeated presses from queueing a second changeLevel during
		// the one-second fade.
		continueButton.isEnabled = false;
		TweenAlpha.Begin(Fader, 1f, 1f);
		Invoke("changeLevel", 1f);

		
	}
	
	public void changeLevel()
	{
		// Restores the volume ceiling that Gui_StandaloneSettings.CreditsClicked sets to zero
		// before loading the credits additively.
		myProfileManager.currentProfile.volumeMax = Constants.SYSTEM_VOLUME_MAX;
		
		if (UnityEngine.Application.loadedLevelName == "Credits")
		{
			UnityEngine.Application.LoadLevel("SplashScreensStandalone");
		}
		else
		{
			if (UnityEngine.Application.loadedLevelName == "defaultStandalone")
			{
				UnityEngine.Cursor.visible = false;
			}
			
			UnityEngine.Application.UnloadLevel("Credits");
		}
	}
}
