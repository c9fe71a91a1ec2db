/*
 * Runs typed debug commands during play: cheats for currency, items and puzzles, scene changes,
 * save and load tools, and promo window tests. Show plays the tween forward and then clears and
 * focuses the entry field, while Hide plays it backward and then deactivates the object. Show
 * claims the exclusivity service and hidden releases it. ParseCommand lowercases the text, checks
 * it against each keyword in a fixed order, and hands the work to the small private helpers below.
 * ParseCommand always ends by hiding the console.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Very simple in-game console that allows you to type basic
/// commands during runtime to speed up playing the game.
/// </summary>
public class InGameConsole : Gui
{
    public UITweener tween;
    public UILabel EntryLabel;
	
    /// <summary>
    /// Becomes true as soon as Show starts, but becomes false only in hidden, after the reverse
    /// tween finishes.
    /// </summary>
    public bool IsVisible;
	public void Toggle()
	{
		if(IsVisible)
		{
			Hide();	
		}
		else
		{
			Show();
		}
	}
	
	public void Show()
	{
		IsVisible = true;
		NGUITools.SetActive(this.gameObject, true);
        // The named method runs when the tween ends, so the entry field is cleared and focused
        // only after the console has fully appeared.
        tween.callWhenFinished = "activate";
        tween.Play(true);
		Service.get<Service_Exclusivity>().request(this);
	}

    public void activate()
    {
        EntryLabel.text = string.Empty;
        EntryLabel.GetComponent<UIInput>().selected = true;
    }
	
	public void Hide()
	{
        // Deactivation and releasing exclusivity wait for the reverse tween to finish, in hidden.
        tween.callWhenFinished = "hidden";
        tween.Play(false);
	}

    public void hidden()
    {
        IsVisible = false;
        NGUITools.SetActive(this.gameObject, false);
        Service.get<Service_Exclusivity>().drop(this);
    }

    public void ParseCommand()
    {
        // Commands run only in debug builds, and only when the text is not empty. Either way, the
        // console still hides at the end.
        if (Debug.isDebugBuild && EntryLabel.text!=string.Empty)
        {
            string command = EntryLabel.text;
			// Lowercasing means every ID passed on, such as scene, item, variable or file names,
			// reaches the helpers in lowercase.
			command = command.ToLower();
            //If it has to carat at the end, strip it off.
            command = command.Replace(EntryLabel.GetComponent<UIInput>().caratChar, string.Empty);
			
			// Side-chat secret code.
			if (command.Contains("start_ce")) {
				// The shortcut becomes an ordinary scene command, so the changescene branch just
				// below handles it.
				command = "changescene episode_12/vault_interior_night";
			}
			
            // Scene requested
            if (command.Contains("changescene "))
            {
                // For example, "changescene episode_12/vault_interior_night" passes
                // "episode_12/vault_interior_night" to DoSceneTransition.
                DoSceneTransition(command.Replace("changescene ", string.Empty));
                // Each matched branch clears command, so no later Contains check can match the
                // same text. This is why "saveas x" and "deletesave" do not also set off the plain
                // "save" branch further down.
                command = string.Empty;
            }

            // Konami Code: Give all items in Episode
            if(command.Contains("uuddlrlrbastart"))
            {
                foreach (InventoryItem item in myProfileManager.currentProfile.inventory.items)
                {
                    GiveItem(item.name);
                }
                command = string.Empty;
            }

            // Half Konami Code, Select+Start: Find all items in Episode
            if (command.Contains("uuddlrlrbaselectstart"))
            {
                foreach (InventoryItem item in myProfileManager.currentProfile.inventory.items)
                {
                    FindItem(item.name);
                }
                command = string.Empty;
            }

            // SENDMESSAGE OBJ_NAME MESSAGE
            if (command.Contains("sendmessage "))
            {
                command = command.Replace("sendmessage ", string.Empty);
                // The text before the first space is the object path and the rest is the message.
                // For "sendmessage door open", path is "door" and message is "open".
                string path = command.Substring(0, command.IndexOf(' '));
                string message = command.Substring(command.IndexOf(' ') + 1);
    
                GameObject go = GameObject.Find(path);
                if(go != null)
                {
                    go.SendMessage(message);
                }
                command = string.Empty;
            }

            //SETVAR KEY 1
            if(command.Contains("setvar "))
            {
                command = command.Replace("setvar ", string.Empty);
                string var = command.Substring(0, command.IndexOf(' '));
                // Everything from the first space onward goes to stringToInt, so for "key 1" the
                // value text is " 1", with a leading space.
                int value = GCTools.stringToInt(command.Substring(command.IndexOf(' ')));
                SetVariable(var, value);
                command = string.Empty;
            }

            //GIVECOINS X
            if(command.Contains("givecoins"))
            {
                command=command.Replace("givecoins ", string.Empty);
                int numCoins = GCTools.stringToInt(command);
                // The count is parsed as int and then cast to ulong before it is granted.
                myProfileManager.currentProfile.GrantNCurrency((ulong)numCoins, false);
                command = string.Empty;
            }
            if (command.Contains("givediamonds"))
            {
                command = command.Replace("givediamonds ", string.Empty);
                int numDiamonds = GCTools.stringToInt(command);
                myProfileManager.currentProfile.GrantPCurrency((ulong)numDiamonds, false);
                command = string.Empty;
            }
			
			//GIVESTARS
			if(command.Contains("givestars"))
			{
				command=command.Replace("givestars ", string.Empty);
				int numStars = GCTools.stringToInt(command);
				myProfileManager.currentProfile.addRankStars(numStars);
				command = string.Empty;
			}

            //GIVEITEM T_300
            if (command.Contains("giveitem "))
            {
                command = command.Replace("giveitem ", string.Empty);
                GiveItem(command);
                command = string.Empty;
            }

            if (command.Contains("finditem "))
            {
                command = command.Replace("finditem ", string.Empty);
				FindItem(command);
                command = string.Empty;
            }

            //RUNSCRIPT
            if (command.Contains("runscript "))
            {
                command = command.Replace("runscript ", string.Empty);
                RunScript(command);
                command = string.Empty;
            }
            //DROPITEM
            if (command.Contains("dropitem "))
            {
                command = command.Replace("dropitem ", string.Empty);
                DropItem(command);
                command = string.Empty;
            }

            //BEGINRHOG
            if(command.Contains("beginrhog "))
            {
                command = command.Replace("beginrhog ", string.Empty);
                BeginPuzzle(command);
                command = string.Empty;
            }
            //SETOBJ obj_pearl 1/0
            if(command.Contains("setobj "))
            {
                command = command.Replace("setobj ", string.Empty);
                string objective = command.Substring(0, command.IndexOf(' '));
                int value = GCTools.stringToInt(command.Substring(command.IndexOf(' ')));
                SetObjective(objective, value);
                command = string.Empty;
            }

            #region Promodollar Consumable Testing

			// Each promo test opens the promo window with a fixed premium purchase ID and the
			// number 60, without clearing command.
			if(command.Contains("promo1"))
			{
				Gui_PromoWindow window = GuiManager.current.getGui("promo_window") as Gui_PromoWindow;
				window.Open("ui_promo_offer", "ui_promo_desc", myProfileManager.currentProfile.inventory.getPremiumPurchaseByID("diamondPromo1"), 60);
			}
			
			if(command.Contains("promo2"))
			{
				Gui_PromoWindow window = GuiManager.current.getGui("promo_window") as Gui_PromoWindow;
				window.Open("ui_promo_offer", "ui_promo_desc", myProfileManager.currentProfile.inventory.getPremiumPurchaseByID("diamondPromo2"), 60);
			}
			
			if(command.Contains("promo3"))
			{
				Gui_PromoWindow window = GuiManager.current.getGui("promo_window") as Gui_PromoWindow;
				window.Open("ui_promo_congrats", "ui_promo_hobs", myProfileManager.currentProfile.inventory.getPremiumPurchaseByID("diamondPromo3"), 60);
			}

            #endregion

            //TO CLEAR THE LOCAL SAVE FILE
            if (command.Contains("clearprefs"))
            {
				// Saving is turned off before quitting, so nothing writes the preferences back on
				// exit.
				PlayerPrefs.DeleteAll();
				Debug.LogWarning("Local Save File Deleted. make sure you exit the game immediately if you dont want it to come back!");
				Main.SavingEnabled = false;
                Application.Quit();
                command = string.Empty;
            }
			
            //TO CLEAR THE ENTIRE EPISODE SAVE FILE
            if (command.Contains("deletesave"))
            {
				PlayerPrefs.DeleteAll();
                // Unlike clearprefs, this also deletes the profile's save file, not just
                // PlayerPrefs.
                myProfileManager.currentProfile.DeleteSaveFile();
                Debug.LogWarning("Save File Deleted. Please stop and reload the game for the change to take effect.");
				Main.SavingEnabled = false;
                Application.Quit();
                command = string.Empty;
            }

            //LOAD <userid>/UserData/MobileProfile.sav
            if (command.Contains("load "))
            {
                command = command.Replace("load ", string.Empty);
				myProfileManager.ResetProfile();
				PlayerPrefs.DeleteAll();
                // The whole argument is set as the user ID first, so GetMobileProfile loads from
                // that path. The ID then becomes the text after the last "/", and the profile is
                // saved and level 2 is loaded.
                Main.SetUserID(command);
                myProfileManager.currentProfile.LoadCurrentProfile(myProfileManager.currentProfile.GetMobileProfile());
                Main.SetUserID(command.Substring(command.LastIndexOf("/")+1));
                myProfileManager.currentProfile.MusicOn = true;
                myProfileManager.currentProfile.SoundEffectsOn = true;
                Main.CanSave = true;
                myProfileManager.currentProfile.SaveProfile();
                Main.SetSaveData();
                Application.LoadLevel(2);
                command = string.Empty;
            }

            //SAVEAS testfile
            if (command.Contains("saveas "))
            {
                command = command.Replace("saveas ", string.Empty);
                // For "saveas testfile", the profile is written as JSON to MobileFilePath +
                // "testfile.sav". SaveProfile runs first, so the serialized UserObject is current.
                string path = myProfile.MobileFilePath + command + ".sav";
                myProfileManager.currentProfile.SaveProfile();
                GCTools.saveFile(path, HSMiniJSON.Json.Serialize(myProfileManager.currentProfile.UserObject));

                Debug.LogWarning("Saved current profile as '" + path + "' to disc");
                command = string.Empty;
            }

            //SAVE -- FORCE THE STATE OF THE GAME TO SAVE
            if (command.Contains("save"))
            {
                Debug.LogWarning("forcing Save to disc!");
                Main.CanSave = true;
                myProfileManager.currentProfile.SaveProfile();
                Main.SetSaveData();
                command = string.Empty;
            }

            // t -- Remove all waiting time on neighbor items.
            if (command == "t")
            {
                foreach (Collection collection in Collection.collections)
                {
                    collection.lastCollectionTime -= new TimeSpan(4, 0, 0);
                }
                command = string.Empty;
            }

            //r = winRhog
            if (command == "r")
            {
                Service_RHog rhog = Service.get<Service_RHog>();
                Service_Hint hint = Service.get<Service_Hint>();
                if (rhog != null)
                {
                    rhog.SetComplete();
                }
                if (hint != null && hint.isSkipBarOn())
                {
                    hint.skip(true);
                }
                command = string.Empty;
            }

            if (command.Contains("invalid_session"))
            {
                GCTools.InvalidateSessionWithMessage("Invalidated by console!");
                command = string.Empty;
            }

            EntryLabel.text = string.Empty;
        }
        Hide();
    }

    /// <summary>
    /// Begin a scene transition but also preserve stuff like
    /// the current instance and even check if there's a scene
    /// specified in the span.
    /// </summary>
    /// <param name="sceneid"></param>
    void DoSceneTransition(string sceneid)
    {
        SceneTransitionData data = new SceneTransitionData();
        if(sceneid.Contains("/"))
        {
	        // With a slash, the part before the last "/" is the instance: "a/b/c" gives instance
	        // "a/b" and scene "a/b/scene_c". Without one, the current instance is used: "hall"
	        // gives "<current>/scene_hall".
	        data.instanceID = sceneid.Substring(0, sceneid.LastIndexOf("/"));
	        data.secondSceneID = data.instanceID + "/scene_" + sceneid.Substring(sceneid.LastIndexOf("/")+1);
        }
        else
        {
	        data.instanceID = Game.current.CurrentInstance;
	        data.secondSceneID = data.instanceID + "/scene_" + sceneid;
        }
        // All fades are turned off and both fade colors are transparent black, so the change
        // happens at once.
        data.fadeToBlack = false;
        data.fadeFromBlack = false;
        data.fadeOutMusic = false;
        data.fadeToColor = GCTools.csvRGBAToColor("0,0,0,0");
        data.fadeFromColor = GCTools.csvRGBAToColor("0,0,0,0");
        Game.current.currentScene.requestSceneChange(data);
    }

    void SetVariable(string var, int value)
    {
        Service_Variables vars = Service.get<Service_Variables>();
        vars.set(var, value);
    }

    void SetObjective(string objective, int value)
    {
        myProfileManager.currentProfile.objectives.activate(objective, value);
    }

    void GiveItem(string itemID)
    {
        myProfileManager.currentProfile.inventory.itemGrabbed(itemID, false, false);

        // The item is looked up again after it is grabbed, so the quest client gets the profile's
        // current copy.
        Main.SetItemForQuestClientSide(myProfileManager.currentProfile.getItem(itemID));
    }

    void DropItem(string itemID)
    {
        myProfileManager.currentProfile.inventory.drop(itemID);
    }

    void FindItem(string itemID)
    {
        InventoryItem item = myProfileManager.currentProfile.inventory.getItemByName(itemID);
        // Items already waiting to be found or already in hand are rejected, so only items in
        // other states are queued. The same warning is logged for those and for missing items.
        if (item != null && item.Status != ItemStatus.TO_BE_FOUND && item.Status != ItemStatus.IN_HAND)
        {
            List<InventoryItem> items = new List<InventoryItem>();
            items.Add(item);
            myProfileManager.currentProfile.inventory.newItemsToFind(items);
        }
        else
        {
            Debug.LogWarning("InGameConsole> The item '" + itemID + "' does not exist.");
        }
    }

    /// <summary>
    /// Finds all the actions necessary for a script and runs them.
    /// </summary>
    /// <param name="script"></param>
    void RunScript(string script)
    {
        Game.current.currentScene.playScript(script);
    }

    void BeginPuzzle(string id)
    {
        Puzzle puzzle = myProfileManager.currentProfile.puzzles.getByName(id);
        if(puzzle == null)
        {
            Debug.LogError("Couldn't locate a puzzle named '" + id + "'");
            return;
        }
        puzzle.begin();
    }
}
