using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Post-puzzle tally: plays scene complete, rolls base, time and skill counters in turn, then fills
/// rank stars and opens the matching result window.
/// </summary>
public class Gui_HOBTallyScreen : GuiWindow
{
	public HOBRankStar[] RankStars;
	private int currentStarIndex;
	public GameObject starTemplate;
	public UITable starRankTable;
	
	public UIRollingCounter scoreLabel;
	
	public UIRollingCounter timeLabel;
	
	public UIRollingCounter skillLabel;
	
	public ParticleSystem backgroundParticle;
	
	public UITweener containerTween;
	
	public GameObject		sceneCompleteObject;
	public GameObject 		scoreObject;
	public GameObject		timeObject;
	public GameObject		skillObject;
	public GameObject		starsObject;
	
	public GameObject		darkenerObject;
	
	public GameObject		flourishDestinationObject;
    public GameObject       rankUpFlourishParticle;
	
	private float baseScore;
	private float timeBonus;
	private float skillBonus;
	
	private Service_CongratsBox congratsSvc = Service.get<Service_CongratsBox>();
	
	private Puzzle currentPuzzle;

	
	public override void LocalStart()
	{
		base.LocalStart();
		// All three counters share counterFinished, which chains time into skill and skill into
		// stars or dismissal.
		scoreLabel.onFinished += counterFinished;
		timeLabel.onFinished += counterFinished;
		skillLabel.onFinished += counterFinished;
		
		for(int i = 0; i < RankStars.Length; i++)
		{
			HOBRankStar star = RankStars[i];
			star.onFinished += starFillComplete;
			star.onStarFilled += starFilled;
			star.tallyScreen = this;
		}
		
		// These subscriptions are removed in OnDestroy; keep both in step.
		congratsSvc.activated += congratsSvc_activated;
		congratsSvc.deactivated += congratsSvc_deactivated;
	}
	
	void congratsSvc_activated()
	{
		// Outside a round the congratulation is Gui_CongratsBox's.
		if (!Game.current.currentScene.name.Contains("rhog"))
		{
			return;
		}
		currentPuzzle = myProfileManager.currentProfile.puzzles.getByName(Service_RHog.lastPuzzleInstance);
		WindowQueue.Instance.Push(this);
	}
	
	void congratsSvc_deactivated()
	{
		Close ();
	}
	
	void playSceneComplete()
	{
        NGUITools.SetActive(backgroundParticle.gameObject, true);
		backgroundParticle.Play(true);
		UITweener t = darkenerObject.GetComponent<UITweener>();
		if(t != null)
		{
			// The closing callback set in Close is cleared so opening tweens don't call disable.
			t.callWhenFinished = string.Empty;
			t.eventReceiver = null;
		}
		GCTools.playTweens(darkenerObject, 0, true);
		GCTools.playTweens(sceneCompleteObject, 0, true);
	}
	
	private void dismissSceneComplete()
	{
		GCTools.playTweens(sceneCompleteObject, 1, true);
	}
	
	private void bringInScore()
	{
        NGUITools.SetActive(sceneCompleteObject, false);
		GCTools.playTweens(scoreObject, 0, true);
	}
	
	private void bringInTimeBonus()
	{
		GCTools.playTweens(timeObject, 0, true);
	}
	
	private void countTimeBonus()
	{
		timeLabel.SetLabel(timeBonus, "#,##0", "+");
		scoreLabel.SetLabel(baseScore + timeBonus, "#,##0");
	}
	
	private void bringInSkillBonus()
	{
		GCTools.playTweens(skillObject, 0, true);
	}
	
	private void countSkillBonus()
	{
		skillLabel.SetLabel(skillBonus, "#,##0", "+");
		scoreLabel.SetLabel(baseScore + timeBonus + skillBonus, "#,##0");
	}
	
	private void bringInRankStars()
	{
		GCTools.playTweens(starsObject, 0, true);
	}
	
	private void fillRankStars()
	{
		if(currentPuzzle != null)
		{
			//The number of stars you should have based on your score
			int starsToBe = currentPuzzle.Ranking;
			//See if you have enough stars currently
			if(currentStarIndex < starsToBe)
			{
				//fully fill the star
				RankStars[currentStarIndex].SetFill(1);
			}
			else //fill to the new partial star
			{
				float newPercentage = currentPuzzle.GetNextRankUpPercentage(currentPuzzle.Score);
				if(newPercentage > 0)
				{
					//fill partially
					RankStars[currentStarIndex].SetFill(newPercentage);
				}
				else //this didn't put you close to the next rank
				{
					//if it was at 100 percent previously due to leaderboard mishmash, it is now a max ranking puzzle.
					if(currentPuzzle.IsNewlyMaxRank)
					{
						// A newly max ranked puzzle fills the top star and clears the flag so this
						// happens once.
						RankStars[4].SetFill(1);
						currentPuzzle.IsNewlyMaxRank = false;
					}
					else
					{
						starFillComplete(null); //dismiss
					}
				}
			}
		}
	}
	
	private void starFilled(HOBRankStar star)
	{
		currentStarIndex++;
		// Five stars at most; reaching the fifth ends the fill.
		if(currentStarIndex >= Constants.MAX_HOB_RANK)
		{			
			starFillComplete(star);
			return;
		}
		else
		{
			fillRankStars();
		}
	}
	
	private void starFillComplete(HOBRankStar star)
	{
		dismiss();
	}
	
	private void dismiss()
	{
		containerTween.Play(true);
		
		if(currentPuzzle != null)
		{
			if(currentPuzzle.RankedPuzzle)
			{				
				((Gui_HOBRankedCompleteWindow)GuiManager.current.getGui("hob_ranked_complete")).Open();
			}
			else
			{				
				((Gui_HOBUnrankedCompleteStandaloneWindow)GuiManager.current.getGui("hob_unranked_complete")).Open();
			}
		}
	
	}
	
	private void counterFinished(UIRollingCounter counter)
	{
		if(counter == timeLabel)
		{
			bringInSkillBonus();		
		}
		else if(counter == skillLabel)
		{
			if(currentPuzzle != null)
			{		
				if(currentPuzzle.RankedPuzzle)
				{
					bringInRankStars();
				}
				else
				{
					dismiss();
				}
			}
		}
	}
	
	private void disable()
	{		
		if(currentPuzzle != null)
		{
			Game.current.PauseScripts = false;
			Service.get<Service_Exclusivity>().drop(this);
			congratsSvc.Reset();
		}
		
		NGUITools.SetActive(gameObject, false);
		
		if(OnClose != null)
			OnClose(this);
	}
	
    /// <summary>
    /// Shows all HOB congratulations GUI's
    /// </summary>
	public override void Open()
	{		
		if(currentPuzzle != null && Game.current.currentScene.name.Contains("rhog"))
		{			
			NGUITools.SetActive(gameObject, true);
			containerTween.Reset();

			// Base score is items found times the level-1 combo base; skill is what the service
			// scored beyond that, and the time bonus is the rest of the instance score. Example:
			// 20 items at 100 gives 2000 base; service score 2600 gives 600 skill; instance 3100
			// gives 500 time.
			baseScore = Constants.COMBO_LEVELS[1].BaseScore * Service.get<Service_RHog>().NumFoundItems;
			skillBonus = Service_RHog.BaseScore - baseScore;
			timeBonus = currentPuzzle.InstanceScore - baseScore - skillBonus;
			
			if(baseScore <= 0)
			{
				Debug.LogError ("Puzzle baseScore is 0!\nComboLevel[1].BaseScore = " + Constants.COMBO_LEVELS[1].BaseScore + "\nTotalNumItems = " + Service.get<Service_RHog>().TotalNumItems);
			}
			
			scoreLabel.Init(baseScore, "#,##0");
			
			timeLabel.Init(0, "#,##0");
			
			skillLabel.Init(0, "#,##0");
			
			if(currentPuzzle.RankedPuzzle)
			{
				//figure out how many stars should be white, and what to set the percentage fill of and where.			
				float endPercentage = currentPuzzle.GetNextRankUpPercentage(currentPuzzle.Score - currentPuzzle.InstanceScore);			
				int finishStarIndex = currentPuzzle.Ranking + Mathf.FloorToInt(endPercentage);
				
				//Scores below the badge levels result in negative percentages through the GetNextRankUpPercentage function
				//In this case, set the endpercentage to something like (1 + endpercentage), which is the real star percentage
				if(endPercentage < 0)
				{
					// Negative percentages wrap into 0..1; -0.25 becomes 0.75.
					endPercentage = 1 + (endPercentage % 1);
				}
				
				//Hold the stars we should fill
				currentStarIndex = finishStarIndex;
				
				for(int i = 0; i < Constants.MAX_HOB_RANK; i++)
				{
					HOBRankStar star = RankStars[i];
					
					//Fill this star based on where it is
					if(i == finishStarIndex)
					{
						star.Initialize(endPercentage);
					}
					else if(i < finishStarIndex)//certainly white, because we have this star
					{
						star.Initialize(1);
					}
					else if(i > finishStarIndex) //certainly not white, because we don't have this star
					{
						star.Initialize(0);
					}
				}
			}
			
			//make sure this garbage gets turned off.
			backgroundParticle.Stop();
			// Children start hidden; playSceneComplete then brings in the darkener and scene
			// complete parts.
			NGUITools.SetActiveChildren(containerTween.gameObject, false);
			
			Service.get<Service_Exclusivity>().request(this);
			Game.current.PauseScripts = true;
			
		}
		
		// Plays even when no puzzle is found, so the scene complete banner still shows.
		playSceneComplete();
	}
	
	private const int CLOSE = 0;
	
	public override void Close()
	{
		backgroundParticle.Stop();
        NGUITools.SetActive(backgroundParticle.gameObject, false);
		UITweener t = darkenerObject.GetComponent<UITweener>();
		if(t != null)
		{
			// Darkener fade-out calls disable, which releases exclusivity, unpauses scripts and
			// resets the congrats service.
			t.callWhenFinished = "disable";
			t.eventReceiver = gameObject;
		}
		GCTools.playTweens(darkenerObject, CLOSE, false);
	}
	
	public override void Enqueue(Dictionary<string, string> parameters)
	{
		
	}
	
	void OnDestroy()
	{
		congratsSvc.activated -= congratsSvc_activated;
		congratsSvc.deactivated -= congratsSvc_deactivated;
	}
}
