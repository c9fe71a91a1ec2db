/*
 * Shows the results of a ranked round: the round's score, the stars earned, the puzzle's five rank
 * stars, the first found reward item and a weekly leaderboard of up to five entries. Open fills
 * these from the puzzle named by Service_RHog.lastPuzzleInstance, and only inside an "rhog" scene.
 * The replay button either spends coins and reloads the scene, or offers a diamond purchase whose
 * confirmation grants coins and retries the replay. Close plays a tween whose callback,
 * onFadeComplete, hides the window and may queue the collections window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Gui_HOBRankedCompleteWindow : GuiWindow
{
	public HighScoreSlot[] scoreSlots;
	public IOSHighScoreSlot[] iosScoreSlots;
	
	public UILabel PlayerScore;
	
	//exclusively these four will be used on the ranked portion lower in the window
	public UISprite RewardImage;
	public UISprite RewardStar;
	public UILabel StarLabel;
	public UILabel itemNameLabel;
	
	public UILabel scoreLabel;
	public UILabel facebookLabel;
	
	public UITable starRankTable;
	public GameObject filledStar;
    public GameObject emptyStar;
	public GameObject inProgressStar;
    public GameObject starParticle;
	
	public UIButton replayButton;
	public UILabel replayCostLabel;
	
	private Puzzle currentPuzzle;
	
	public Texture defaultPortrait;
	public GameObject[] addFriendButtons;
	public GameObject facebookButton;
	
	private Service_CongratsBox congratsSvc = Service.get<Service_CongratsBox>();
	private Service_Scripting scripting = Service.get<Service_Scripting>();
	
	private List<NeighbourItem> defaultFriends = new List<NeighbourItem>();
	
	public override void LocalStart()
	{
		base.LocalStart();
		
		// Captures the scene-set name, portrait and score of every slot except the last as
		// fallback leaderboard entries, while the slots still hold those values and before
		// ShowLeaderboard first initializes them.
		for(int i = 0; i < scoreSlots.Length-1; i++)
		{
			NeighbourItem ni = new NeighbourItem("default"+i, scoreSlots[i].nameLabel.text, scoreSlots[i].friendImage.material.mainTexture, scoreSlots[i].score);
			defaultFriends.Add(ni);
		}
		// The last slot supplies the default portrait instead of a leaderboard entry.
		defaultPortrait = scoreSlots[scoreSlots.Length-1].friendImage.mainTexture;
	}
	
	private void closeClicked()
	{
		Close();
	}
	
	/// <summary>
	/// Tween callback named in Close. The window hides, any pending congratulation script runs, the
	/// congrats service is deactivated and OnClose listeners are told, all before the collections
	/// window is queued.
	/// </summary>
	private void onFadeComplete()
	{
        NGUITools.SetActive(gameObject, false);//turn it off after the tweens complete
		
		if(!string.IsNullOrEmpty(congratsSvc.scriptID))
		{
			scripting.runScript(congratsSvc.scriptID );
		}
		
		congratsSvc.deactivate();
		
		if(OnClose != null)
			OnClose(this);
		
		// Set when ReplayClicked offered a coin purchase and cleared when a replay proceeds, so
		// closing after only seeing the offer leads to the collections window.
		if(m_shouldOpenCollections)
		{
			WindowQueue.Instance.Enqueue((Gui_Collections)GuiManager.current.getGui("collections_window"));
			m_shouldOpenCollections = false;
		}
	}
	
	private int m_coinsNeeded;
	private int m_diamondCost;
	
	private bool m_shouldOpenCollections;
	
	private void ReplayClicked()
	{
		if(currentPuzzle != null)
		{
			if(!myProfileManager.currentProfile.HasNCurrency(currentPuzzle.currentcoincost))
			{
	 			// The shortfall is measured against basecoincost and priced in proportion to
	 			// DiamondCost. With basecoincost 1000, 250 coins held and DiamondCost 20, 750
	 			// coins are needed, costing 15 diamonds. A 10-coin shortfall gives 0.2, which
	 			// rounds to 0 and is raised to 1.
	 			m_coinsNeeded = currentPuzzle.basecoincost - (int)myProfileManager.currentProfile.NCurrency;
				m_diamondCost = Mathf.RoundToInt((float)m_coinsNeeded / (float)currentPuzzle.basecoincost * currentPuzzle.DiamondCost);
				if(m_diamondCost <= 0)
					m_diamondCost = 1;
					
				Gui_ConfirmPurchaseWindow gui = GuiManager.current.getGui( "confirm_purchase") as Gui_ConfirmPurchaseWindow;
				if(gui != null)
				{
					// onPurchaseConfirmed reads m_coinsNeeded and m_diamondCost when the dialog
					// answers, so both fields must stay set until then.
					gui.Open(m_coinsNeeded + " " + Localization.Localize("credits"), Localization.Localize("ui_hob_replay_purchasecoins") + " " + m_diamondCost + " " + Localization.Localize("cash") + "?", "$" + m_diamondCost, GuiManager.current.gameplayGui.InventoryAtlas, "coins_6", onPurchaseConfirmed, Localization.Localize("ui_hob_replay_coinsbutton"));
				}
				
				m_shouldOpenCollections = true;
			}
			else
			{
				myProfileManager.currentProfile.SpendNCurrency(currentPuzzle.currentcoincost);
				m_shouldOpenCollections = false;
				
				Puzzle.PaymentMethod = Puzzle.EPaymentMethod.COINS;
				
	       		SceneTransitionData std = new SceneTransitionData();
	        	// An empty script ID keeps onFadeComplete from running the congratulation script
	        	// when the window closes for a replay.
	        	congratsSvc.scriptID = string.Empty;
				Close();
				
				std.secondSceneID = Game.current.currentScene.id;
				std.instanceID = Game.current.CurrentInstance;
                std.fadeToBlack = true;
                std.fadeFromBlack = true;
                std.fadeOutMusic = false;
				std.fadeToColor = GCTools.csvRGBAToColor("0,0,0,0");
				std.fadeFromColor = GCTools.csvRGBAToColor("0,0,0,0");
	    		Game.current.currentScene.requestSceneChange(std);
			}
		}
	}
	
	private void onPurchaseConfirmed(bool confirmed)
	{
		if(confirmed)
		{
			// On success the diamonds are tallied, the missing coins granted and ReplayClicked
			// runs again, so its coin check sees the new balance. On failure the store opens on
			// its diamonds tab.
			bool success = myProfileManager.currentProfile.SpendPCurrency((ulong)m_diamondCost);
			
	       	if(success)//success
			{				
				myProfileManager.currentProfile.incrementVar("tab_diamonds_hobs", m_diamondCost);
				myProfileManager.currentProfile.GrantNCurrencyForHOB((ulong)m_coinsNeeded);
				ReplayClicked();
	       	}
	       	else//buy diamonds
			{
				((Gui_CurrencyStoreWindow)GuiManager.current.getGui( "currency_store_window")).openToTab("diamonds");
				Analytics.PurchaseType = Analytics.EPurchaseType.BUYDIAMONDS;
				Analytics.PurchaseLocation = Analytics.EPurchaseLocation.HOBREPLAY;
			}
		}
	}
	
	public override void Open()
	{
        NGUITools.SetActive(gameObject, true);//turn this on before tweening or it won't be visible
		
		currentPuzzle = myProfileManager.currentProfile.puzzles.getByName(Service_RHog.lastPuzzleInstance);
		
		// Outside a round, or without the puzzle, none of the fields below change. The window
		// still opens with its previous contents and saves the profile.
		if(currentPuzzle != null && Game.current.currentScene.name.Contains("rhog"))
		{
			currentPuzzle.IncrementNumReplays();
			
			scoreLabel.text = currentPuzzle.InstanceScore.ToString("#,##0");
			
			if(congratsSvc.stars > 0)
			{
				StarLabel.text = "+" + congratsSvc.stars.ToString();
				RewardStar.color = Color.white;
                NGUITools.SetActive(starParticle, true);
			}
			else
			{
				StarLabel.text = "0";
				RewardStar.color = Color.gray;
                NGUITools.SetActive(starParticle, false);
			}
			
			if(currentPuzzle.RankedPuzzle)
			{
				GCTools.DestroyChildGameObjects(starRankTable.transform);
			
				// Builds stars from index 4 down to 0, each named by its index. With Ranking 2,
				// indices 4 and 3 are empty, 2 is in progress with its filler set to the progress
				// toward the next rank, and 1 and 0 are filled.
				for(int i = 4; i >= 0; i--)
	        	{
	        	
		            if(i == currentPuzzle.Ranking)
		            {
		                GameObject star = NGUITools.AddChild(starRankTable.gameObject, inProgressStar);
						star.name = i.ToString();
		                Transform filler = star.transform.FindChild("Filler Sprite");
						filler.GetComponent<UISprite>().fillAmount = currentPuzzle.GetNextRankUpPercentage(currentPuzzle.Score);
		            }
		            else if(i <= currentPuzzle.Ranking)
		            {
		                GameObject star = NGUITools.AddChild(starRankTable.gameObject, filledStar);
						star.name = i.ToString();
		            }
					else if(i > currentPuzzle.Ranking)
					{
					    GameObject star = NGUITools.AddChild(starRankTable.gameObject, emptyStar);
						star.name = i.ToString();						
					}
	        	}
				
				starRankTable.Reposition();
				starRankTable.GetComponent<UI_CenterChildren>().repositionNow = true;
				replayCostLabel.text = currentPuzzle.currentcoincost.ToString("#,##0");
			
				// Only the first FoundItems entry is shown; the loop breaks after one pass.
				if(congratsSvc.FoundItems.Count > 0)
				{
					foreach(KeyValuePair<InventoryItem, int> ki in congratsSvc.FoundItems)
					{
						RewardImage.spriteName = ki.Key.SpriteName;
						GCTools.ScaleSprite(RewardImage, new Vector3(128, 128, 128), true);
						itemNameLabel.text = Localization.Localize(ki.Key.name);
						break;
					}
				}
				else
				{
					RewardImage.spriteName = string.Empty;
				}
				
				ShowLeaderboard();
			}
		
		}
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		
		GCTools.playTweens(gameObject, CLOSED, true, true, null, string.Empty);
		GCTools.playTweens(gameObject, OPENED, true);
		
		myProfileManager.currentProfile.SaveProfile();
	}
	
	public void ShowLeaderboard( )
	{
		if(FaceBookWrapper.IsLoggedIn)
		{
			facebookLabel.text = Localization.Localize("ui_hob_ranked_complete_challenge");
		}
		else
		{
			facebookLabel.text = Localization.Localize("ui_hob_ranked_complete_connect");
		}
		
		List<NeighbourItem> personalFriendsList = myProfileManager.currentProfile.GetLeaderboardScores(Service_RHog.lastPuzzleInstance, NeighbourItem.ScoreType.WEEKLY);
		personalFriendsList.AddRange(defaultFriends);
		// Sorts by weekly score, highest first, because the comparator subtracts the first score
		// from the second: 300 and 900 sort as 900, 300.
		personalFriendsList.Sort(delegate(NeighbourItem ni1, NeighbourItem ni2)
		{
			return ni2.GetRhogScore(Service_RHog.lastPuzzleInstance, NeighbourItem.ScoreType.WEEKLY) - ni1.GetRhogScore(Service_RHog.lastPuzzleInstance, NeighbourItem.ScoreType.WEEKLY);
		});
			
			
		int i = 0;
		// neighborRank counts skipped entries too, so each slot shows the entry's true position in
		// the sorted list.
		int neighborRank = 0;
		bool foundSelf = false;
		foreach(NeighbourItem ni in personalFriendsList)
		{
			if(i >= 5)
			{
				break;
			}
			neighborRank++;
			HighScoreSlot slot;

			slot = scoreSlots[i];
			if(ni.NeighbourType == NeighbourItem.ENeighbourType.SELF)
			{
				foundSelf = true;
			}
			//make sure that the player usually appears in the lower four slots
			//and sometimes in the top 5 if she ranks better than some pregenerated scores
			if(i >= 4 && !foundSelf)
			{
				continue;
			}
			slot.Initialize(ni, neighborRank);
			i++;
		}
		//turn off the ones not being used
		if(i < scoreSlots.Length)
		{
			// Hides the slots left unfilled, such as the fifth when the player has no entry.
			for(int k = i; k < 5; k++)
				NGUITools.SetActive(scoreSlots[k].gameObject, false);
		}
		
	}
	
	public void FacebookClicked()
	{
		if(FaceBookWrapper.IsLoggedIn)
		{
			FaceBookWrapper.InviteFriends("leaderboard");	
		}
		else
		{
			// LoginComplete refreshes the leaderboard once the upsell finishes, if the player
			// logged in.
			Gui_UpsellFacebook.instance.onUpsellComplete += new VoidEvent(LoginComplete);
			Gui_UpsellFacebook.instance.Open();
		}
	}
	
	public void LoginComplete()
	{
		if(FaceBookWrapper.IsLoggedIn)//if the player submitted the 'allow access' window.
		{	
			StartCoroutine(loadFriendInfo());
		}
	}
	
	public IEnumerator loadFriendInfo()
	{
		ShowLeaderboard( );
		yield break;
	}

	private const int CLOSE = 0;
	private const int CLOSED = 0;
	private const int OPENED = 0;
	public override void Close()
	{    
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		
		//be certain to add a callback to turn off the object.
		GCTools.playTweens(gameObject, CLOSE, false, true, gameObject, "onFadeComplete");
	}
	
	public override void Enqueue(Dictionary<string, string> parameters)
	{
		
	}
}
