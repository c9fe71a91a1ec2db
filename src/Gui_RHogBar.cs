/*
 * Updates the in-scene puzzle bar every frame while the current scene's name contains "rhog_". It
 * re-activates the nine registered labels, shows items found and total, the score, the combo meter
 * and the hint fill. It also switches the hint-ready effect and the bar collider depending on
 * whether the puzzle service is active. The click handlers spend powerups or open the shop for
 * that item. The hint service's fill is shared: it is read in the update, set full by
 * GiveTutorialHint and spent by hintButton_onMouseClick.
 */
using UnityEngine;
using System.Collections.Generic;

using System;
using System.Linq;

public class Gui_RHogBar : Gui
{
	private string		hintReminderID;
	private Point2D		defaultShadowSize;
	private bool 		tutorialHintAvailable;

	public UILabel 		itemsFoundLabel;
	public UILabel 		itemsTotalLabel;
	public UILabel		scoreLabel;
	public UILabel 		comboLabel;
	public UISprite 	comboFillBar;
	public UISprite		previewHint;
	public GameObject 	barCollider; // yeah it's seperate instead of part of the bar object, sue me!
	public UIButton 	ComboHintButton;
	public UILabel	 	numCombo;
	public UIButton 	RadarHintButton;
	public UILabel	 	numRadar;
	public UIButton 	GlassHintButton;
	public UILabel	 	numGlass;
	public UIButton 	BombHintButton;
	public UILabel	 	numBomb;
	public GameObject 	BoostBarEffect;
	public OverclickEffect	overclickEffect;
	public UISprite		hintFill;
	public GameObject 	hintEffect;
	
	private Service_RHog rhog = Service.get<Service_RHog>();
	
	/// <summary>
	/// Indexes 0 to 8 are read on every frame in "rhog_" scenes, so the list must hold at least
	/// nine entries there.
	/// </summary>
	public List<UIRHogLabel> registeredLabels = new List<UIRHogLabel>();

	private Service_Hint m_hintService = Service.get<Service_Hint>();
	
	public void ShowBarForRHob(bool show)
	{
		NGUITools.SetActive(gameObject, show);
	}
	#region update
	
	protected override void localUpdate()
	{
		base.localUpdate();

		bool isRHOB = false;
		// The scene-name check also covers leaving the puzzle. In any other scene the update does
		// nothing beyond the base class.
		if(Game.current != null && Game.current.currentScene != null &&  Game.current.currentScene.name.Contains("rhog_"))
		{
			isRHOB = true;
		}
		//check in case we quit
		if(isRHOB)
		{

			if(!registeredLabels[0].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[0].gameObject, true);
			} 
			if(!registeredLabels[1].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[1].gameObject, true);
			} 
			if(!registeredLabels[2].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[2].gameObject, true);
			} 
			if(!registeredLabels[3].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[3].gameObject, true);
			} 	
			if(!registeredLabels[4].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[4].gameObject, true);
			} 	
			if(!registeredLabels[5].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[5].gameObject, true);
			} 	
			if(!registeredLabels[6].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[6].gameObject, true);
			} 
			if(!registeredLabels[7].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[7].gameObject, true);
			} 
			if(!registeredLabels[8].gameObject.activeInHierarchy)
			{
				NGUITools.SetActive(registeredLabels[8].gameObject, true);
			}

			float fillPercent = 0f;
			int inboundCombo = 0;
			int maxCombo = 0;
			
			// The combo service fills in all three values through ref parameters.
			rhog.getCurrentComboMeter(ref fillPercent, ref inboundCombo, ref maxCombo);
			
			if(previewHint != null)
			{
				// The preview hint is hidden on the first frame and the field is then nulled, so
				// this runs only once.
				previewHint.alpha = 0f;
				previewHint = null;
			}
			
			if(itemsTotalLabel != null)
			{
				// The total is items still to find plus items found, for example 7 + 3 = 10.
				int totalItems = rhog.NumItemsToFind + rhog.NumFoundItems;

				itemsTotalLabel.text = totalItems.ToString();
			}

			if(itemsFoundLabel != null)
			{
				int numFound = rhog.NumFoundItems;
					
				itemsFoundLabel.text = numFound.ToString();
			}
			
			if(scoreLabel != null)
			{
				long currentScore = rhog.getRHogScore();

				scoreLabel.text = currentScore.ToString("#,##0");
			}

			#region hint oversample
			
			// The extra 10 in the divisor keeps the bar short of full: with a fillDuration of 30
			// and a fill of 30, the bar shows 30/40 = 0.75. Readiness is taken from isHintFull,
			// not from the bar.
			hintFill.fillAmount = m_hintService.fill/(m_hintService.fillDuration + 10f);

			// The effect and the glass button change only when readiness changes, so the ready
			// sound plays once each time the hint fills.
			if(NGUITools.GetActive(hintEffect) == true)
			{
				if(!m_hintService.isHintFull)
				{
					NGUITools.SetActive(hintEffect, false);
					GlassHintButton.enabled = false;
				}
			}
			else
			{
				if(m_hintService.isHintFull)
				{
					NGUITools.SetActive(hintEffect, true);
					Service_Sound.play("ui_hint_ready", SoundType.EFFECT);
					
					GlassHintButton.enabled = true;
				}
			}

			#endregion
			
			// While the service is active, the combo bar and label update and the bar collider is
			// hidden.
			if(rhog.isActive == true)
			{

				if(comboFillBar != null)
				{
					comboFillBar.fillAmount = fillPercent;
					comboLabel.text = inboundCombo.ToString();
				}
				
				if(barCollider != null && NGUITools.GetActive(barCollider) == true)
				{
					NGUITools.SetActive(barCollider, false);
				}
			}
			
			// When inactive, the collider is shown again and any boost particles are stopped, and
			// the method returns.
			if(rhog.isActive == false)
			{
				if(barCollider != null && !NGUITools.GetActive(barCollider))
				{
					NGUITools.SetActive(barCollider, true);
				}
				if(BoostBarEffect != null && BoostBarEffect.GetComponent<ParticleSystem>().isPlaying)
				{
						BoostBarEffect.GetComponent<ParticleSystem>().Stop(true);
				}
				return;
			}
		}
	}
	#endregion update
	
	#region hintbutton
	public void comboButton_onMouseClick()
	{
		string powerupID = "obj_combo_hint";

		Service_Hint hintService = Service.get<Service_Hint>();

		// No combo hint is allowed while another hint is active, and no message is shown.
		if(hintService.HintActive == true)
		{
			return; //no msg
		}

		if(myProfileManager.currentProfile.canUsePowerUp(powerupID) == true)
		{
			myProfileManager.currentProfile.attemptPowerUpUse(powerupID);

			// The boost particles play once canUsePowerUp has passed, whatever attemptPowerUpUse
			// does.
			BoostBarEffect.GetComponent<ParticleSystem>().Play(true);
		}
		else
		{
			openHintShop(powerupID);
		}
	}
	
	public void radarButton_onMouseClick()
	{
		string powerupID = "obj_radar_hint";
		
		if(myProfileManager.currentProfile.canUsePowerUp(powerupID) == true)
		{
			myProfileManager.currentProfile.attemptPowerUpUse(powerupID);
		}
		else
		{
			openHintShop(powerupID);
		}
	}
	public void bombButton_onMouseClick()
	{
		string powerupID = "obj_bomb_hint";
		
		if(myProfileManager.currentProfile.canUsePowerUp(powerupID) == true)
		{
			myProfileManager.currentProfile.attemptPowerUpUse(powerupID);
		}
		else
		{
			openHintShop(powerupID);
		}

	}
	#endregion hintbutton

	public void hintButton_onMouseClick()
	{

		if(m_hintService.isHintFull)
		{
			// The hint is used only when the fill is full, and using it clears the tutorial flag.
			m_hintService.UseRHogInstantHint();
			tutorialHintAvailable = false;
		}
}

	
	#region UI helpers
	
	public void openHintShop(string itemStr)
	{
		// The puzzle service is paused before the shop opens, so play does not go on behind the
		// shop.
		Service.get<Service_RHog>().Paused = true;
		
		Gui_ShopWindow hobShop = GuiManager.current.getGui("hobshop") as Gui_ShopWindow;
		hobShop.openToItem(itemStr);
	}
	
	#endregion

	#region tutorial

	public void GiveTutorialHint()
	{
		tutorialHintAvailable = true;
		// Setting the fill to its duration makes the hint count as full on the next update.
		m_hintService.fill = m_hintService.fillDuration;
	}

	#endregion
}
