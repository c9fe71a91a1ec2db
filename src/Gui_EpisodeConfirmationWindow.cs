/*
 * Opening the window fills it from the episode's data, takes input exclusivity and pauses scripts.
 * onFadeComplete gives both back once the close tween ends, so every Open needs a Close whose
 * tween finishes, or the input stays held and scripts stay paused. The transition field ties the
 * steps together: Open clears it, a play click on an unlocked episode builds it, and
 * onFadeComplete uses it for the scene change. While it is set, both play and buy clicks are
 * ignored.
 */
using UnityEngine;

/// <summary>
/// Asks before entering an episode. A started episode (or one whose key is held) is entered at the
/// given scene; otherwise adding its key (Powerup_EpisodeKey) starts it, paid in rank stars, or in
/// diamonds when the stars fall short. The key hands its transition to this window and closes it;
/// the scene change is requested when the close tween ends.
/// </summary>
public class Gui_EpisodeConfirmationWindow : Gui
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UITexture episodeImage;
	public UILabel costLabel;
	public UILabel diamondCostLabel;
	public UIButton playButton;
	public UIButton buyButton;

	public SceneTransitionData transition;

	private string EpisodeID = string.Empty;
	private string SceneID = string.Empty;
	private string ScriptID = string.Empty;
	private Service_Exclusivity exclusivity = Service.get<Service_Exclusivity>();

	public void Open(string episode, string scene)
	{
		Open(episode, scene, string.Empty);
	}

	public void Open(string episode, string scene, string script)
	{
		EpisodeID = episode;
		SceneID = scene;
		ScriptID = script;
		// Cleared so that a transition left over from an earlier opening is not taken as pending,
		// which would make both buttons ignore clicks.
		transition = null;

		EpisodeData ep = EpisodeManager.GetEpisodeData(episode);
		NGUITools.SetActive(gameObject, true);
		titleLabel.text = Localization.Localize(ep.ID);
		descriptionLabel.text = Localization.Localize(ep.Description);
		episodeImage.mainTexture = TextureManager.loadTexture("data/images/" + ep.Image);
		costLabel.text = ep.Cost.ToString();
		diamondCostLabel.text = ep.DiamondCost.ToString();
		// For example, a locked episode costing 15 with 12 stars held gets a disabled play button
		// and the buy button. With 15 stars, play is enabled and the buy button is hidden.
		bool canPlay = IsUnlocked || myProfileManager.currentProfile.Stars >= ep.Cost;
		playButton.isEnabled = canPlay;
		NGUITools.SetActive(buyButton.gameObject, !canPlay);

		exclusivity.request(this);
		Game.current.PauseScripts = true;
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_in"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, true, false, null, string.Empty);
		UIDarkener.Instance.Show(gameObject, 0f);
	}

	private bool IsUnlocked
	{
		get { return EpisodeManager.HasBeenStarted(EpisodeID) || EpisodeManager.HasKeyBeenPurchased(EpisodeID); }
	}

	private Powerup Key
	{
		get { return myProfileManager.currentProfile.getItem(EpisodeID + "_key").ItemClass; }
	}

	private void play_onMouseClick()
	{
		// A set transition means the window is already closing toward a scene, so repeat clicks
		// during the close tween do nothing.
		if (transition != null)
		{
			return;
		}
		if (IsUnlocked)
		{
			// "inst/5" means instance "inst" and scene "inst/scene_5"; a bare "5" stays in the
			// current instance.
			SceneTransitionData t = new SceneTransitionData();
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
			transition = t;
			Close();
		}
		else
		{
			myProfileManager.currentProfile.AddPowerup(Key);
		}
	}

	private void buy_onMouseClick()
	{
		if (transition != null)
		{
			return;
		}
		// A successful spend marks the key as bought with premium currency. A failed spend opens
		// the diamonds tab of the store and sets the analytics purchase type and location instead.
		if (myProfileManager.currentProfile.SpendPCurrency((ulong)EpisodeManager.GetEpisodeData(EpisodeID).DiamondCost))
		{
			Key.PurchaseVerified(true, StoreData.CurrencyType.PURCHASE_PREMIUM);
		}
		else
		{
			((Gui_CurrencyStoreWindow)GuiManager.current.getGui("currency_store_window")).openToTab("diamonds");
			Analytics.PurchaseType = Analytics.EPurchaseType.BUYDIAMONDS;
			Analytics.PurchaseLocation = Analytics.EPurchaseLocation.MEMORY;
		}
	}

	private void close_onMouseClick()
	{
		Close();
	}

	public void Close()
	{
		Service_Sound.play(SoundsManager.requestAudioClip("ui_menu_swoosh_out"), SoundType.EFFECT);
		GCTools.playTweens(gameObject, 0, false, false, gameObject, "onFadeComplete");
		UIDarkener.Instance.Hide(gameObject);
	}

	private void onFadeComplete()
	{
		NGUITools.SetActive(gameObject, false);
		exclusivity.drop(this);
		Game.current.PauseScripts = false;

		if (transition != null)
		{
			// The script runs before the scene change is requested. Clearing transition afterwards
			// means a later close ends without changing the scene.
			if (!string.IsNullOrEmpty(ScriptID))
			{
				Service.get<Service_Scripting>().runScript(ScriptID);
			}
			Game.current.currentScene.requestSceneChange(transition);
			transition = null;
		}
	}
}
