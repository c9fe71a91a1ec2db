/*
 * Defines the purchasable powerups, each overriding the shared Powerup hooks. CanBeUsed gates use
 * by the current scene, Activate applies the effect and returns false when it refuses, and
 * PurchaseVerified runs after a store purchase. On a successful purchase most types add themselves
 * to the current profile and add the item's premium cost to a per-category profile counter. While
 * the profile's "conversion_premium_item" property still reads "nothing", they also record their
 * own ID there. Refusals show a localized thought through Game.current, and adding an episode key
 * to the profile can start its episode at once.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Powerup_CompassHint : Powerup
{
    public override bool CanBeUsed
    {
        get
        {
            // Usable only when the current scene's id contains "rhog".
            if (Game.current.currentScene.id.Contains("rhog"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public override void RequestPurchase(Gui sender)
    {
        base.RequestPurchase(sender);
    }

    public override bool Activate()
    {
        Game.current.thought(Localization.Localize("rhog_powerup_fail"), string.Empty, Alignment.NONE, string.Empty, new Point2D(), string.Empty);
        return false;
    }

    public override void PurchaseVerified(bool success, StoreData.CurrencyType type)
    {
        // A purchase of this hint only adds it to the profile; no spending counter or conversion
        // property is touched, unlike the other types that add themselves.
        if (success)
        {
            myProfileManager.currentProfile.AddPowerup(this);
        }
    }
}

[System.Serializable]
public class Powerup_DoubleCoinsBoost : Powerup
{
    /// <summary>
    /// Boost length in seconds: 60 * 60 * 24 = 86400, one day, kept until Initialize reads the
    /// node.
    /// </summary>
    private int seconds = 60 * 60 * 24;

    public override void RequestPurchase(Gui sender)
    {
        base.RequestPurchase(sender);
    }

    public override void Initialize(GCXmlNode node)
    {
        base.Initialize(node);
        // A missing attribute is logged but not fatal: getAttribute then yields the default string
        // "86400", which stringToInt turns back into the one-day length.
        if (!node.hasAttribute("timeinseconds"))
        {
            Debug.Log("Powerup DoubleCoinsBoost has no timeinseconds!!!!!");
        }
        seconds = GCTools.stringToInt(node.getAttribute("timeinseconds", ""+(60*60*24)));
    }
    
    public override bool Activate()
    {
        // Hands the configured length to the profile, which runs the boost; activation always
        // reports success.
        myProfileManager.currentProfile.ActivateDoubleCoinBoost(seconds);
        return true;
    }
    
    public override void PurchaseVerified(bool success, StoreData.CurrencyType type)
    {
        if (success)
        {
            myProfileManager.currentProfile.AddPowerup(this);
            // Adds this item's premium cost to the "tab_diamonds_powerups" total, so the counter
            // grows by the catalog price on each purchase, e.g. three purchases at 20 add 60.
            myProfileManager.currentProfile.incrementVar("tab_diamonds_powerups", myProfileManager.currentProfile.getItem(ID).GetPremiumCost());
			// Only the first premium item bought is recorded: once the property holds an ID
			// instead of "nothing", later purchases leave it alone. The other powerups repeat this
			// same step.
			if (myProfileManager.currentProfile.getUserProperty("conversion_premium_item") == "nothing")
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", ID);
        }
    }
}

[System.Serializable]
public class Powerup_EpisodeKey : Powerup
{
    public override void RequestPurchase(Gui sender)
    {
        base.RequestPurchase(sender);
    }

    /// <summary>
    /// The rank stars are charged only when the episode is unlocked and its exhibit level is above
    /// 0, that is when the scene change below happens.
    /// </summary>
    public override bool Activate()
    {
        // The episode ID is this key's ID with "_key" removed, e.g. "episode_3_key" gives
        // "episode_3". An unknown episode skips everything but base.Activate.
        var epData = EpisodeManager.GetEpisodeData(ID.Replace("_key", string.Empty));
        if (epData != null)
        {
            SceneTransitionData trData = new SceneTransitionData();
            string sceneGoTo = epData.FirstSceneID;
            // FirstSceneID may carry an instance path: "inst/7" gives instance "inst" and scene
            // "inst/scene_7", while a bare "7" uses the current instance and gives
            // "<current>/scene_7".
            if (sceneGoTo.Contains("/"))
            {
                trData.instanceID = sceneGoTo.Substring(0, sceneGoTo.LastIndexOf("/"));
                trData.secondSceneID = trData.instanceID + "/scene_" + sceneGoTo.Substring(sceneGoTo.LastIndexOf("/")+1);
            }
            else
            {
                trData.instanceID = Game.current.CurrentInstance;
                trData.secondSceneID = trData.instanceID + "/scene_" + sceneGoTo;
            }

            if (EpisodeManager.CanBegin(epData.ID) == EpisodeData.Status.UNLOCKED && Collection.GetCollection(epData.ExhibitID).Level > 0)
            {
                // Spends the episode's cost in rank stars and adds the same amount to
                // RankStarOffset, so the two move by equal and opposite amounts.
                myProfileManager.currentProfile.addRankStars(-epData.Cost);
                myProfileManager.currentProfile.RankStarOffset += epData.Cost;
                trData.fadeToBlack = true;
                trData.fadeFromBlack = true;
                trData.fadeOutMusic = true;
                trData.fadeToColor = GCTools.csvRGBAToColor("0,0,0,0");
                trData.fadeFromColor = GCTools.csvRGBAToColor("0,0,0,0");

                (GuiManager.current.getGui("map") as Gui_MapScreen).closeMap();

                // A one-item loot result holding this key is what Main.SaveEpisodeBegin records
                // for the episode start.
                Service_Loot.LootResult lootResult = new Service_Loot.LootResult();
                lootResult.Items.Add(myProfileManager.currentProfile.getItem(ID), 1);

                // When the profile var "promo2" equals 1, the promo window opens with the
                // "diamondPromo2" premium purchase and a value of 1800 passed alongside it.
                if (myProfileManager.currentProfile.getVar("promo2") == 1)
                {
                    var promo = GuiManager.current.getGui("promo_window") as Gui_PromoWindow;
                    promo.Open("ui_promo_offer", "ui_promo_desc", myProfileManager.currentProfile.inventory.getPremiumPurchaseByID("diamondPromo2"), 1800);
                }

                Main.SaveEpisodeBegin(epData.ID, lootResult);

                Gui_EpisodeConfirmationWindow dialog = null;
                // Episode "episode_11" uses its own confirmation window; every other episode
                // shares "ep_confirm".
                if (epData.ID == "episode_11")
                {
                    dialog = (Gui_EpisodeConfirmationWindow)GuiManager.current.getGui("ep_confirm_final");
                }
                else
                {
                    dialog = (Gui_EpisodeConfirmationWindow)GuiManager.current.getGui("ep_confirm");
                }
                // If the confirmation window is showing, the transition is handed to it and the
                // window is closed instead of requesting the scene change here. This way the
                // change is requested at most once from this method.
                if (dialog != null && NGUITools.GetActive(dialog.gameObject))
                {
                    dialog.transition = trData;
                    dialog.Close();
                    Service_Sound.play(SoundsManager.requestAudioClip("ui_game_start_stinger"), SoundType.EFFECT);
                    return base.Activate();
                }

                Service_Sound.play(SoundsManager.requestAudioClip("ui_game_start_stinger"), SoundType.EFFECT);
                Game.current.currentScene.requestSceneChange(trData);
            }
        }
        // Whether or not the episode started, the result comes from base.Activate.
        return base.Activate();
    }

    public override void PurchaseVerified(bool success, StoreData.CurrencyType type)
    {
        if (success)
        {
            myProfileManager.currentProfile.AddPowerup(this);
            myProfileManager.currentProfile.incrementVar("tab_diamonds_episodes", myProfileManager.currentProfile.getItem(ID).GetPremiumCost());
			if  (myProfileManager.currentProfile.getUserProperty("conversion_premium_item") == "nothing")
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", ID);
        }
    }

    public override void PowerupAdded()
    {
        var epData = EpisodeManager.GetEpisodeData(ID.Replace("_key", string.Empty));
        // A key for an episode not yet started is used as soon as it is added; base.PowerupAdded
        // runs afterwards in every case.
        if (epData != null && !EpisodeManager.HasBeenStarted(epData.ID))
        {
            Activate();
        }

        base.PowerupAdded();
    }
}

[System.Serializable]
public class Powerup_SpyglassHint : Powerup
{
    /// <summary>
    /// Looked up once when the object is created; CanActivate reports whether that lookup found the
    /// service.
    /// </summary>
    private Service_Hint hintServ = Service.get<Service_Hint>();
    public override bool CanBeUsed
    {
        get
        {
            // Unlike the other scene checks, a missing game or scene yields false instead of being
            // read.
            if (Game.current != null && Game.current.currentScene != null)
            {
                if (Game.current.currentScene.id.Contains("rhog"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    public override void RequestPurchase(Gui sender)
    {
        base.RequestPurchase(sender);
    }

    public override bool Activate()
    {
        if (Game.current.currentScene.id.Contains("rhog"))
        {
            // The hint attempt's own result is not returned: in a "rhog" scene activation reports
            // true either way.
            myProfileManager.currentProfile.objectives.attemptHint(true);
            return true;
        }
        else
        {
            Game.current.thought(Localization.Localize("rhog_powerup_fail"), string.Empty, Alignment.NONE, string.Empty, new Point2D(), string.Empty);
            return false;
        }
    }

    public bool CanActivate()
    {
        return hintServ != null;
    }

    /// <summary>
    /// Uses the hint service's instant hint instead of the profile objectives; the scene check and
    /// the refusal match Activate.
    /// </summary>
    public bool ActivateRechargeable()
    {
        
        if (Game.current.currentScene.id.Contains("rhog"))
        {
            hintServ.UseRHogInstantHint();
            return true;
        }
        else
        {
            Game.current.thought(Localization.Localize("rhog_powerup_fail"), string.Empty, Alignment.NONE, string.Empty, new Point2D(), string.Empty);
            return false;
        }
        
    }

    public override void PurchaseVerified(bool success, StoreData.CurrencyType type)
    {
        if (success)
        {
            myProfileManager.currentProfile.AddPowerup(this);
            // Spyglass and radar purchases, and the combo and bomb types that inherit this method,
            // all add to the same "tab_diamonds_hobpowerups" total.
            myProfileManager.currentProfile.incrementVar("tab_diamonds_hobpowerups", myProfileManager.currentProfile.getItem(ID).GetPremiumCost());
			if  (myProfileManager.currentProfile.getUserProperty("conversion_premium_item") == "nothing")
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", ID);
        }
    }
}

/// <summary>
/// Combo boost, usable and bought like the spyglass: for the rest of the round the combo runs down
/// slower and misclicks cost nothing. Outside a round the spyglass's refusal shows.
/// </summary>
[System.Serializable]
public class Powerup_ComboHint : Powerup_SpyglassHint
{
    public override bool Activate()
    {
        if (!CanBeUsed)
        {
            return base.Activate();
        }
        // The flag is set on the Service_RHog instance, and activation reports success without
        // further checks.
        Service.get<Service_RHog>().ComboBoostActive = true;
        return true;
    }
}

/// <summary>
/// Bomb, usable and bought like the spyglass: collects one listed item at once. It is not used up
/// when no item can be collected.
/// </summary>
[System.Serializable]
public class Powerup_BombHint : Powerup_SpyglassHint
{
    public override bool Activate()
    {
        if (!CanBeUsed)
        {
            return base.Activate();
        }
        return myProfileManager.currentProfile.objectives.doRhogBombHint();
    }
}

[System.Serializable]
public class Powerup_Material : Powerup
{
    /// <summary>
    /// CanBeUsed is always false here, and no Activate override exists in this type.
    /// </summary>
    public override bool CanBeUsed
    {
        get
        {
            return false;
        }
    }

    public override void RequestPurchase(Gui sender)
    {
        base.RequestPurchase(sender);
    }

    public override void PurchaseVerified(bool success, StoreData.CurrencyType type)
    {
        if (success)
        {
            myProfileManager.currentProfile.AddPowerup(this);
            myProfileManager.currentProfile.incrementVar("tab_diamonds_materials_individual", myProfileManager.currentProfile.getItem(ID).GetPremiumCost());
			if  (myProfileManager.currentProfile.getUserProperty("conversion_premium_item") == "nothing")
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", ID);
        }
    }
}

[System.Serializable]
public class Powerup_QuestHint : Powerup
{
    public override bool CanBeUsed
    {
        get
        {
            // No current scene means not usable; otherwise it is usable only inside a scene that
            // EpisodeManager counts as an episode.
            if (Game.current.currentScene == null)
                return false;
            return EpisodeManager.IsEpisode(Game.current.currentScene.id);
        }
    }

    public override void RequestPurchase(Gui sender)
    {
        base.RequestPurchase(sender);
    }

    public override bool Activate()
    {
        if (EpisodeManager.IsEpisode(Game.current.currentScene.id))
        {
            // Unlike the spyglass, the hint attempt's result is passed on, so a failed attempt
            // reports false.
            if (myProfileManager.currentProfile.objectives.attemptHint(true))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // Uses the quest refusal text, not the "rhog" one.
            Game.current.thought(Localization.Localize("quest_powerup_fail"), string.Empty, Alignment.NONE, string.Empty, new Point2D(), string.Empty);
            return false;
        }
    }

    public override void PurchaseVerified(bool success, StoreData.CurrencyType type)
    {
        if (success)
        {
            myProfileManager.currentProfile.AddPowerup(this);
            InventoryItem item = myProfileManager.currentProfile.getItem(ID);
            int cost = item.GetPremiumCost();
            myProfileManager.currentProfile.incrementVar("tab_diamonds_hints", cost);
			if  (myProfileManager.currentProfile.getUserProperty("conversion_premium_item") == "nothing")
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", ID);
        }
    }
}

[System.Serializable]
public class Powerup_RadarHint : Powerup
{
    private Service_Hint hintServ = Service.get<Service_Hint>();
    public override bool CanBeUsed
    {
        get
        {
            if (Game.current.currentScene.id.Contains("rhog"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public override void RequestPurchase(Gui sender)
    {
        base.RequestPurchase(sender);
    }

    public override bool Activate()
    {
        // Activate checks CanBeUsed itself, so the radar and its refusal follow the same "rhog"
        // scene rule.
        if (CanBeUsed)
        {
            hintServ.UseRadar();
            return true;
        }
        else
        {
            Game.current.thought(Localization.Localize("rhog_powerup_fail"), null, Alignment.LEFT, string.Empty, new Point2D(), string.Empty);
        }

        return false;
    }

    public override void PurchaseVerified(bool success, StoreData.CurrencyType type)
    {
        if (success)
        {
            myProfileManager.currentProfile.AddPowerup(this);
            myProfileManager.currentProfile.incrementVar("tab_diamonds_hobpowerups", myProfileManager.currentProfile.getItem(ID).GetPremiumCost());
			if  (myProfileManager.currentProfile.getUserProperty("conversion_premium_item") == "nothing")
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", ID);
        }
    }
}

/// <summary>
/// Unlike the other powerups, a successful skip purchase is not added to the profile: it records the
/// spending and at once skips the puzzle whose skip bar shows.
/// </summary>
[System.Serializable]
public class Powerup_Skip : Powerup
{
    public override void RequestPurchase(Gui sender)
    {
        base.RequestPurchase(sender);
    }

    public override bool Activate()
    {
        return base.Activate();
    }

    public override void PurchaseVerified(bool success, StoreData.CurrencyType type)
    {
        if (success)
        {
            // Records the spending before asking the hint service to skip.
            myProfileManager.currentProfile.incrementVar("tab_diamonds_puzzles", myProfileManager.currentProfile.getItem(ID).GetPremiumCost());
            Service.get<Service_Hint>().skip(true);
			if  (myProfileManager.currentProfile.getUserProperty("conversion_premium_item") == "nothing")
				myProfileManager.currentProfile.replaceUserProperty("conversion_premium_item", ID);
        }
    }
}
