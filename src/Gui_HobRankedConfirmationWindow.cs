/*
 * Shows a puzzle's title, preview image, high score and coin cost, lays out reward icons that
 * unlock by the puzzle's ranking, and builds a row of five rank stars. On play it charges coins,
 * or offers to buy the missing coins with diamonds, and then prepares a scene transition.
 * Open(puzzleID, scene[, script]) stores the ids and queues the window, and the parameterless Open
 * builds the view from those stored ids. Play stores a transition and calls Close, whose reverse
 * tween ends in onFadeComplete. onFadeComplete releases exclusivity, unpauses scripts, fires
 * OnClose and only then requests the stored scene change.
 */
using UnityEngine;
using System.Collections.Generic;

class Gui_HobRankedConfirmationWindow : GuiWindow
{
	public UILabel hobTitle;
	public UITexture hobPreviewTexture;
	public UIButton closeButton;
	/// <summary>
	/// Set by Play and consumed in onFadeComplete. While it is non-null a play is already under
	/// way, and Play returns early so repeat clicks cannot charge twice.
	/// </summary>
	private SceneTransitionData transition;
	
	private string PuzzleID = string.Empty;
	private string SceneID = string.Empty;
	private string ScriptID = string.Empty;
	
	public UILabel playCoinButtonLabel;
	public UILabel highScoreLabel;
	public UITable epicTable;
	public UITable rareTable;
	public UITable commonTable;
	public UITable starRankTable;
	public UIAtlas lootAtlas;
	public GameObject filledStar;
	public GameObject emptyStar;
	public GameObject inProgressStar;
	#region services
	/// <summary>
	/// Requested in the parameterless Open and dropped only in onFadeComplete, so each open must
	/// end through the Close fade to release it.
	/// </summary>
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();
	#endregion
	
	/// <summary>
	/// Filled in by Play when coins are short and read again by onPurchaseConfirmed, so the values
	/// must survive between the prompt and its callback.
	/// </summary>
	private int m_coinsNeeded;
	private int m_diamondCost;

	private static Dictionary<string,int> bp;

	
	#region cost labels
	//Shows the puzzle's current coin cost on the play button
	private void InitializeCostLabels(Puzzle puzzle)
	{
		// The pattern has no 0 placeholder, so 12500 shows as "12,500" and a cost of 0 shows as an
		// empty label.
		playCoinButtonLabel.text = puzzle.currentcoincost.ToString("#,###,###");
	}
	
	#endregion

	public void Open(string puzzleID, string scene)
	{
		// An empty script id means Play runs no script after closing.
		Open(puzzleID, scene, string.Empty);
	}

	public void Open(string puzzleID, string scene, string script)
	{
		PuzzleID = puzzleID;
		SceneID = scene;
		ScriptID = script;
		// The ids are stored before the push because the parameterless Open reads them to fill the
		// view.
		WindowQueue.Instance.Push(this);
	}
	
	/// <summary>
	/// Named as the tween callback in Close, so it runs once the hide animation finishes. The scene
	/// change is requested last, after OnClose listeners have run, and the field is cleared so a
	/// later close cannot repeat the change.
	/// </summary>
	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
		exclusivity.drop(this);
		Game.current.PauseScripts = false;
		
		if(OnClose != null)
		{
			OnClose(this);
		}

		if(transition != null)
		{
			Game.current.currentScene.requestSceneChange(transition);
			transition = null;
		}
	}

	#region button clicks
	private void PlayWithCoinsClicked()
	{
		// The payment method is set on the shared static before Play, so code reached from Play
		// sees coins as the method.
		Puzzle.PaymentMethod = Puzzle.EPaymentMethod.COINS;
		Play(false, true);
	}

	#endregion
	
	private void Play(bool payEnergy, bool payCoins)
	{
		// A transition is already pending, meaning a play was accepted and the window is closing.
		if(transition != null)
		{
			return;
		}
		
		var puzzle = myProfileManager.currentProfile.puzzles.getByName(PuzzleID);
		if(puzzle != null)
		{
			//Check to see if we have enough Coins
			if (!myProfileManager.currentProfile.HasNCurrency(puzzle.currentcoincost))
			{
				//first time running out of coins
				if(myProfileManager.currentProfile.getVar("_first_out_of_coins") == 0)
				{
					((Gui_Collections)GuiManager.current.getGui("collections_window")).openMenu();
					// The flag moves from 0 to 1 here, so only the first shortfall opens the
					// collections menu and every later one gets the diamond offer instead.
					myProfileManager.currentProfile.setVar("_first_out_of_coins", 1);
					Close();
				}
				else
				{
					// Missing coins are the cost minus the balance, for example 1000 - 400 = 600.
					m_coinsNeeded = puzzle.currentcoincost - (int)myProfileManager.currentProfile.NCurrency;
					
					// The puzzle's DiamondCost is scaled by the missing fraction. With 600 of 1000
					// missing and a DiamondCost of 5, 0.6 * 5 = 3 diamonds. With 1 of 1000
					// missing, 0.005 rounds to 0.
					m_diamondCost = Mathf.RoundToInt( (float)m_coinsNeeded / (float)puzzle.currentcoincost * puzzle.DiamondCost);
					// The charge is kept at least one diamond, so the 0 from a tiny shortfall
					// becomes 1.
					if(m_diamondCost <= 0)
					{
						m_diamondCost = 1;
					}
					
					//If we do not have enough coins offer to buy the missing coins with gems
					Gui_ConfirmPurchaseWindow confirmPurchase = GuiManager.current.getGui("confirm_purchase") as Gui_ConfirmPurchaseWindow;
					// If no purchase window is found, nothing is shown and the click just ends.
					if(confirmPurchase != null)
					{
						confirmPurchase.Open(m_coinsNeeded.ToString() + " " + Localization.Localize("credits"),
						                     Localization.Localize("ui_hob_replay_purchasecoins") + " " + m_diamondCost.ToString() + " " + Localization.Localize("cash") + "?", 
						                     "$"+m_diamondCost.ToString(), 
						                     GuiManager.current.gameplayGui.InventoryAtlas, 
						                     "coins_6", 
						                     onPurchaseConfirmed, 
						                     Localization.Localize("ui_hob_replay_coinsbutton"));
					}
				}
				// Play always stops here when coins are short. A successful diamond purchase
				// re-enters Play through onPurchaseConfirmed.
				return;
			}//Finish checking to make sure we have enough coins
			
			// Coins are spent in every case except this one puzzle id with a zero cost.
			if( !(puzzle.id == "rhog_crate_2" && puzzle.currentcoincost == 0))
			{
				myProfileManager.currentProfile.SpendNCurrency(puzzle.currentcoincost);
			}
			
			var t = new SceneTransitionData();
			
			// A scene id with a slash splits at the last slash. "a/b" gives instance "a" and scene
			// "a/scene_b", and "a/b/c" gives instance "a/b". Without a slash the current instance
			// is used, so "b" becomes "<current>/scene_b".
			if (SceneID.Contains("/"))
			{
				t.instanceID = SceneID.Substring(0, SceneID.LastIndexOf("/"));
				t.secondSceneID = t.instanceID + "/scene_" + SceneID.Substring(SceneID.LastIndexOf("/") + 1);
			}
			else
			{
				t.instanceID = Game.current.CurrentInstance;
				t.secondSceneID = t.instanceID + "/scene_" + SceneID;
			}

			t.fadeToBlack = true;
			t.fadeFromBlack = true;
			t.fadeOutMusic = true;
			t.fadeToColor = GCTools.csvRGBAToColor("0,0,0,0");//black
			t.fadeFromColor = GCTools.csvRGBAToColor("0,0,0,0");//black
			// The transition is only stored here and is requested in onFadeComplete after the
			// close animation. Until then it also blocks re-entry into Play.
			transition = t;
			
			// Close starts the fade. The map is closed and the script is run right away, before
			// the scene change happens.
			Close();

			// The map screen is closed too, so the play does not return to an open map.
			Gui_MapScreen mapScreen = GuiManager.current.getGui("map") as Gui_MapScreen;
			mapScreen.closeMap();

			// The optional script starts before the transition is requested.
			if (!string.IsNullOrEmpty(ScriptID))
			{
				Service.get<Service_Scripting>().runScript(ScriptID);
			}
		}
	}//Begin Play
	
	/// <summary>
	/// Declining does nothing. On confirm, if the diamonds can be spent, the spend is counted on a
	/// profile variable and exactly the missing coins are granted. Play is then rerun, which now
	/// passes the coin check and spends the full cost. If the diamonds cannot be spent, the
	/// currency store opens on its diamonds tab and the purchase type and location are recorded for
	/// analytics.
	/// </summary>
	private void onPurchaseConfirmed(bool confirmed)
	{
		if(confirmed)
		{
			if(myProfileManager.currentProfile.SpendPCurrency((ulong)m_diamondCost))
			{
				myProfileManager.currentProfile.incrementVar("tab_diamonds_hobs", m_diamondCost);

				myProfileManager.currentProfile.GrantNCurrencyForHOB((ulong)(m_coinsNeeded));
				Play(false,true);
			}
			else
			{
				//take them to the diamond tab
				Gui_CurrencyStoreWindow currencyStore = GuiManager.current.getGui("currency_store_window") as Gui_CurrencyStoreWindow;
				currencyStore.openToTab("diamonds");
				Analytics.PurchaseType = Analytics.EPurchaseType.BUYDIAMONDS;
				Analytics.PurchaseLocation = Analytics.EPurchaseLocation.HOB;
			}
		}
	}
	
	/// <summary>
	/// The view is filled only when the puzzle exists and the scene id contains "rhog". Otherwise
	/// the window still opens with whatever content it had before.
	/// </summary>
	public override void Open()
	{
		NGUITools.SetActive(gameObject, true);

		Puzzle p = myProfileManager.currentProfile.puzzles.getByName(PuzzleID);
		if(p!=null && SceneID.Contains("rhog"))
		{
			hobTitle.text = Localization.Localize(p.Name);

			p.ResetNumReplays();

			//Initialize our cost labels
			InitializeCostLabels(p);
			
			//Set's the previe image on the Puzzle Link button
			hobPreviewTexture.mainTexture = TextureManager.loadTexture("data/images/" + p.ImageID);

			// The "#,##0" pattern shows a score of 0 as "0" and 12345 as "12,345".
			highScoreLabel.text = Localization.Localize("ui_hob_ranked_confirm_highscore") + " " + myProfileManager.currentProfile.GetHighScore(PuzzleID).ToString("#,##0");


			//load and display rewards
			GCTools.DestroyChildGameObjects(epicTable.transform);
			GCTools.DestroyChildGameObjects(rareTable.transform);
			GCTools.DestroyChildGameObjects(commonTable.transform);
			
			int rank = 0;
			int sliceAmount = -1;

			// Reward values are CSV lists of sprite names keyed by tier, and keys other than epic,
			// rare and common are ignored.
			foreach (KeyValuePair<string, string> item in p.RewardItems)
			{
				switch(item.Key)
				{
					case "epic":
						foreach(string hatStr in GCTools.csvToStringList(item.Value))
						{
							UISprite hatSprite;

							// Epic rewards unlock only at ranking 4 or above. Locked ones show as
							// a darkened placeholder sprite with an unlock tooltip and a collider.
							if(p.Ranking >= 4)
							{
								hatSprite = NGUITools.AddSprite(epicTable.gameObject, lootAtlas, hatStr);
							}
							else
							{
								hatSprite = NGUITools.AddSprite(epicTable.gameObject, lootAtlas, "hint_1");
								hatSprite.color = new Color(.125f,.125f,.125f);
								hatSprite.gameObject.AddComponent<UIButtonTooltip>().TooltipText = Localization.Localize("ui_hob_ranked_confirm_unlockatrank") + " 4";
								NGUITools.AddWidgetCollider(hatSprite.gameObject);
							}

							GCTools.ScaleSprite(hatSprite, new Vector3(80,80,1), true);

						}
						break;
					case "rare":
						// Each rare item needs one rank more than the one before it: the first
						// needs 2, the second 3 and the third 4.
						rank = 2;
						foreach(string charmStr in GCTools.csvToStringList(item.Value))
						{
							UISprite charmSprite;
							if(p.Ranking >= rank)
							{
								charmSprite = NGUITools.AddSprite(rareTable.gameObject, lootAtlas, charmStr);
							}
							else
							{
								charmSprite = NGUITools.AddSprite(rareTable.gameObject, lootAtlas, "hint_1");
								charmSprite.color = new Color(.125f,.125f,.125f);
								charmSprite.gameObject.AddComponent<UIButtonTooltip>().TooltipText = Localization.Localize("ui_hob_ranked_confirm_unlockatrank") + " " + rank;
								NGUITools.AddWidgetCollider(charmSprite.gameObject);
							}
							
							GCTools.ScaleSprite(charmSprite, new Vector3(80,80,1), true);

							// The required rank is put in front of the sprite name, so the name
							// carries its unlock rank.
							charmSprite.name  = rank + charmSprite.name;
							rank++;
						}
						break;
					case "common":
						// Starting at -1, the counter rises only on unlocked items and stops at 1.
						// At ranking 0 the first two common items show, and the rest are locked
						// with "rank 1" in the tooltip. At ranking 1 or above every common item
						// shows.
						sliceAmount = -1;
						foreach(string	cardStr in GCTools.csvToStringList(item.Value))
						{
							UISprite cardSprite;
			
							if(sliceAmount <= p.Ranking)
							{
								cardSprite = NGUITools.AddSprite(commonTable.gameObject, lootAtlas, cardStr);
								if(sliceAmount<1)
								{
									sliceAmount++;
								}
							}
							else
							{
								cardSprite = NGUITools.AddSprite(commonTable.gameObject, lootAtlas, "hint_1");
								cardSprite.color = new Color(.125f,.125f,.125f);
								cardSprite.gameObject.AddComponent<UIButtonTooltip>().TooltipText = Localization.Localize("ui_hob_ranked_confirm_unlockatrank") + " " + sliceAmount;
								NGUITools.AddWidgetCollider(cardSprite.gameObject);
							}
			
							GCTools.ScaleSprite(cardSprite, new Vector3(64,64,1), true);

							cardSprite.name  = sliceAmount + cardSprite.name;
						}
						break;
				}
			}

			// The tables are repositioned only after all their children exist, and centring is
			// flagged to run again.
			epicTable.Reposition();
			epicTable.GetComponent<UI_CenterChildren>().repositionNow = true;
			rareTable.Reposition();
			rareTable.GetComponent<UI_CenterChildren>().repositionNow = true;
			commonTable.Reposition();
			commonTable.GetComponent<UI_CenterChildren>().repositionNow = true;



			GCTools.DestroyChildGameObjects(starRankTable.transform);
			// Five stars are built from index 4 down to 0. For ranking 2, stars 4 and 3 are empty,
			// 2 is in progress and 1 and 0 are filled. Each star is named by its index.
			for(int i = 4; i >= 0; --i)
			{
				if(i == p.Ranking)
				{
					GameObject star = NGUITools.AddChild(starRankTable.gameObject, inProgressStar);
					star.name = i.ToString();
					
					// The in-progress prefab must contain a child called "Filler Sprite", and its
					// fill shows progress toward the next rank for the current score.
					Transform fillStar = star.transform.FindChild("Filler Sprite");
					fillStar.GetComponent<UISprite>().fillAmount = p.GetNextRankUpPercentage(p.Score);
				}
				else if(i <= p.Ranking)
				{
					GameObject star = NGUITools.AddChild(starRankTable.gameObject, filledStar);
					star.name = i.ToString();
				}
				else
				{
					GameObject star = NGUITools.AddChild(starRankTable.gameObject, emptyStar);
					star.name = i.ToString();
				}
			}

			starRankTable.Reposition();
			starRankTable.GetComponent<UI_CenterChildren>().repositionNow = true;

			// The close button is disabled in tutorial mode, so the player can only leave by
			// playing.
			if(myProfileManager.currentProfile.TutorialMode)
			{
				closeButton.isEnabled = false;
			}
			else
			{
				closeButton.isEnabled = true;
			}

		}

		//Open request in Exclusivity
		exclusivity.request(this);
		// Scripts stay paused while the window is open, and onFadeComplete resumes them.
		Game.current.PauseScripts = true;
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"),SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0);
	}//Open
	
	public override void Close()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"),SoundType.EFFECT);
		// The reverse tween names onFadeComplete as its callback, so hiding the window and all
		// teardown happen there rather than here.
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);
	}//Close
	
	/// <summary>
	/// Queue parameters are ignored, and the window reads only the ids set by Open.
	/// </summary>
	public override void Enqueue(Dictionary<string, string> parameters)
	{
	}
}
