// Stand-in for the Unity player: the levels of the build and the prefabs they link, built as the
// Unity scenes and prefabs held them. Objects and links only; the game's scripts do the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Levels
{
	public static void Register()
	{
		Kit.Reset();
		EngineHost.RegisterPrefab("Player/UI Atlas", UIAtlasAsset);
		EngineHost.RegisterPrefab("Player/Game Manager", GameManager);
		EngineHost.RegisterPrefab("Player/UIManager", UIManager);
		EngineHost.RegisterLevel("SplashScreensStandalone", Title);
		EngineHost.RegisterLevel("Credits", Credits);
		EngineHost.RegisterLevel("defaultStandalone", GameLevel);
	}

	/// <summary>A prefab asset built by the Player, as Resources would give it.</summary>
	static GameObject Asset(string name, Func<GameObject> build)
	{
		EngineHost.RegisterPrefab("Player/" + name, build);
		return (GameObject)Resources.Load("Player/" + name);
	}

	/// <summary>A template that code copies (a prefab in Unity): built unplaced, as an asset.</summary>
	static GameObject Template<T>(string name, Action<T> setup = null) where T : Component
	{
		return Asset(name, () =>
		{
			bool hud = Kit.Hud;
			Kit.NoPlace = true;
			T c = Kit.Make<T>(null, name);
			setup?.Invoke(c);
			Kit.NoPlace = false;
			Kit.Hud = hud;
			return c.gameObject;
		});
	}

	static GameObject UIAtlasAsset()
	{
		UIAtlas atlas = new GameObject("UI Atlas").AddComponent<UIAtlas>();
		atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		atlas.spriteMaterial.mainTexture = new Texture2D(2, 2);
		foreach (string s in "button window idle solid_pixel black_pixel hint_1 coins_6 cash invsq_0 invsq_1 invsq_2 invsq_3 invsq_4 invsq_5 invsq_6 invsq_7 invsq_8".Split(' '))
			atlas.spriteList.Add(new UIAtlas.Sprite { name = s });
		return atlas.gameObject;
	}

	/// <summary>An NGUI root with its orthographic UI camera.</summary>
	static GameObject UIRootObject(string name)
	{
		Kit.Atlas = ((GameObject)Resources.Load("Player/UI Atlas")).GetComponent<UIAtlas>();
		GameObject root = new GameObject(name);
		root.layer = Kit.UILayer;
		root.AddComponent<UIRoot>();
		GameObject camObj = Kit.Obj(root, "Camera");
		Camera cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		cam.nearClipPlane = -10f;
		cam.farClipPlane = 10f;
		cam.depth = 1f;
		cam.cullingMask = 1 << Kit.UILayer;
		cam.clearFlags = CameraClearFlags.Depth;
		camObj.AddComponent<UICamera>();
		return root;
	}

	static UISprite FullScreen(GameObject parent, string name, int depth)
	{
		UISprite s = Kit.AddWidget<UISprite>(Kit.Obj(parent, name), 1280, 800, depth);
		s.spriteName = "solid_pixel";
		s.color = Color.black;
		return s;
	}

	// SplashScreensStandalone: the portal splash with the level manager, and the title screen.
	static void Title()
	{
		GameObject root = UIRootObject("UI Root");
		GameObject titleObj = Kit.Obj(root, "TitleScreen");
		// The level manager is made first, so it starts before the title screen does.
		GameObject splash = Kit.Obj(root, "splash", false);
		UIPanel splashPanel = splash.AddComponent<UIPanel>();
		splashPanel.alpha = 0f;
		StandaloneSplashScreen splashScreen = splash.AddComponent<StandaloneSplashScreen>();
		splashScreen.splashTexture = Kit.AddWidget<UITexture>(Kit.Obj(splash, "Splash Texture"), 1280, 800, 40);
		TweenAlpha show = splash.AddComponent<TweenAlpha>();
		show.from = 0f; show.to = 1f; show.duration = 0.5f; show.enabled = false;
		TweenAlpha hide = splash.AddComponent<TweenAlpha>();
		hide.from = 1f; hide.to = 0f; hide.duration = 0.5f; hide.tweenGroup = 1; hide.enabled = false;
		hide.eventReceiver = titleObj; hide.callWhenFinished = "SplashComplete";
		myLevelManager levelManager = splash.AddComponent<myLevelManager>();
		GameObject analytics = Kit.Obj(splash, "GoogleAnalytics", false);
		levelManager.GoogleAnalytics = analytics.AddComponent<GoogleAnalyticsV3>();

		Gui_TitleScreen title = titleObj.AddComponent<Gui_TitleScreen>();
		title.splash = splash;
		title.continueButton = Kit.Button(titleObj, "Continue", titleObj, "Continue").GetComponent<UIButton>();
		Kit.Button(titleObj, "NewGame", titleObj, "NewGame");
		title.switchProfileButton = Kit.Button(titleObj, "SwitchProfile", titleObj, "ShowSwitchProfileWindow");
		Kit.Button(titleObj, "Options", titleObj, "Options");
		Kit.Button(titleObj, "Quit", titleObj, "Quit");
		UISprite fader = FullScreen(titleObj, "Fader", 50);
		fader.alpha = 0f;
		title.Fader = fader.gameObject;
		title.portalAnimation = Kit.Obj(titleObj, "Portal").AddComponent<Animation>();
		foreach (string clip in new[] { "PortalGrow", "PortalBurst" }) title.portalAnimation.AddClip(new AnimationClip(), clip);

		Gui_NewProfile newProfile = Kit.Make<Gui_NewProfile>(titleObj, "NewProfile");
		Kit.Fade(newProfile.gameObject);
		Kit.Button(newProfile.gameObject, "Cancel", newProfile.gameObject, "Cancel");
		title.newProfileWindow = newProfile;

		Gui_ProfileList profiles = titleObj.AddComponentChild<Gui_ProfileList>("ProfileList");
		profiles.itemTemplate = Template<ProfileListItem>("ProfileListItem", item => item.check.functionName = "ValueChanged");
		Kit.Fill(profiles);
		Kit.Fade(profiles.gameObject);
		Kit.Button(profiles.gameObject, "Close", profiles.gameObject, "Close");
		title.switchProfileWindow = profiles;
		Kit.Fill(title);

		Settings(root);
	}

	static void Settings(GameObject parent)
	{
		Gui_StandaloneSettings settings = Kit.Make<Gui_StandaloneSettings>(parent, "Settings");
		Kit.Fade(settings.gameObject);
		settings.MusicSlider.functionName = "OnMusicSliderChange";
		settings.SoundFXSlider.functionName = "OnSoundFXSliderChange";
		settings.FullscreenCheckbox.functionName = "FullscreenClicked";
		Kit.Button(settings.gameObject, "Close", settings.gameObject, "Close");
	}

	// Credits: the credits text over a fader.
	static void Credits()
	{
		GameObject root = UIRootObject("Credits Root");
		Gui_Credits credits = root.AddComponentChild<Gui_Credits>("Credits");
		UISprite fader = FullScreen(credits.gameObject, "Fader", 50);
		credits.Fader = fader.gameObject;
		Kit.Fill(credits);
	}

	// defaultStandalone: the boot loader that brings in the two prefabs.
	static void GameLevel()
	{
		myBootLoader boot = new GameObject("Boot Loader").AddComponent<myBootLoader>();
		boot.guiManagerPrefab = (GameObject)Resources.Load("Player/Game Manager");
		boot.GUIManager = (GameObject)Resources.Load("Player/UIManager");
	}

	// The "Game Manager" prefab: the game camera with Main, and the root the scenes are built under.
	static GameObject GameManager()
	{
		GameObject gm = new GameObject("Game Manager");
		Main main = gm.AddComponent<Main>();
		gm.AddComponent<CameraGestures>();
		GameObject camObj = Kit.Obj(gm, "Camera");
		camObj.tag = "MainCamera";
		Camera cam = camObj.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 400f;
		cam.nearClipPlane = -1000f;
		cam.farClipPlane = 1000f;
		cam.cullingMask = ~(1 << Kit.UILayer);
		camObj.AddComponent<UICamera>().eventReceiverMask = 0;
		main.ambientLightObject = Kit.Obj(gm, "Ambient Light").AddComponent<Light>();
		// Scene pixels run right and down from the top-left of the camera's view at its rest position.
		Kit.Obj(gm, "MainScene").AddComponent<UIPanel>().transform.localPosition = new Vector3(-640, 400, 0);
		return gm;
	}

	// The "UIManager" prefab: every Gui panel of play.
	static GameObject UIManager()
	{
		GameObject root = UIRootObject("UIManager");
		root.AddComponent<GUIController>();

		Panel<Gui>(root, "full_screen_darkener", false, gui => FullScreen(gui.gameObject, "Darkness", 100));
		Panel<Gui_Gameplay>(root, "gameplay", true, gui => gui.Atlas = gui.InventoryAtlas = Kit.Atlas);
		Panel<Gui_Cursor>(root, "cursor", true);
		Panel<Gui_Dragger>(root, "dragger", true);
		Panel<Gui>(root, "HintOrigin", true);
		Panel<Gui>(root, "rhogHintOrigin", true);
		Panel<Gui_InventoryBar>(root, "inventory", true, bar =>
		{
			bar.inventoryBar = Kit.Make<UIInventoryPanel>(Kit.Obj(bar.gameObject, "InventoryTab"), "inventoryBar");
			bar.friendBar = Kit.Make<UIInventoryPanel>(Kit.Obj(bar.gameObject, "FriendsTab"), "friendBar");
			foreach (UIInventoryPanel panel in new[] { bar.inventoryBar, bar.friendBar })
			{
				panel.inventoryGrid.transform.position = new Vector3(-400, -360, 0);
				panel.inventoryGrid.cellWidth = 80;
			}
			bar.itemTemplate = Template<Gui_InventoryBarItemTemplate>("InventoryItem", Pressable);
			bar.blueprintTemplate = Template<Gui_InventoryBarBlueprintTemplate>("InventoryBlueprint", Pressable);
			bar.friendTemplate = Template<Gui_FriendBarItemTemplate>("FriendItem", Pressable);
			GameObject slot = Kit.Button(bar.gameObject, "pendulum");
			Kit.Message(slot, bar.gameObject, "pendulum_onMousePress", UIButtonMessage.Trigger.OnPress);
			Kit.Message(slot, bar.gameObject, "pendulum_onMouseRelease", UIButtonMessage.Trigger.OnRelease);
			bar.pendulumGraphic = Kit.AddWidget<UISprite>(Kit.Obj(slot, "pendulumGraphic"), 48, 48, 12);
		});
		Panel<Gui_CashBar>(root, "cashbar", true);
		Panel<Gui_CurrencyBar>(root, "currencybar", true);
		Panel<Gui_ExperienceBar>(root, "xpbar", true);
		Panel<Gui_StandaloneOptionsBar>(root, "options", true);
		Panel<Gui_QuestIconBar>(root, "quest_icons", true);
		Panel<Gui_InboxBar>(root, "inbox_panel", true);

		Panel<Gui_SubScene>(root, "subscene_panel", false);
		Panel<Gui_RHogBar>(root, "rhog_bar", false, bar =>
		{
			for (int i = 0; i < 9; i++) bar.registeredLabels.Add(Kit.Make<UIRHogLabel>(bar.gameObject, "item" + i));
		});
		Panel<Gui_SceneLoading>(root, "scene_loader", false);
		Panel<Gui_Cutscene>(root, "cutscene", false);
		Panel<Gui_SaveScreen>(root, "save_screen", false);
		Panel<Gui_HelpBox>(root, "help_box", false);
		Panel<Gui_Thought>(root, "thought", false);
		Panel<ErrorScreen>(root, "error_screen", false);
		Panel<Gui_ActivityBlocker>(root, "purchase_loader", false);
		Panel<Gui_ActivityBlocker>(root, "facebook_blocker", false);
		Panel<Gui_UpsellFacebook>(root, "upsell_facebook", false);
		Window<GuiWindow>(root, "hob_ranked_confirm", "Gui_HobRankedConfirmationWindow");
		Window<GuiWindow>(root, "hob_unranked_confirm", "Gui_HobUnrankedConfirmationWindow");
		Window<Gui_HOBTallyScreen>(root, "hob_tally");
		Window<Gui_HOBRankedCompleteWindow>(root, "hob_ranked_complete");
		Window<Gui_HOBUnrankedCompleteStandaloneWindow>(root, "hob_unranked_complete");
		Window<Gui_QuestInfoWindow>(root, "quest_info");
		Window<Gui_QuestCompleteWindow>(root, "quest_complete_window");
		Window<Gui_MapScreen>(root, "map");
		Window<Gui_EpisodeConfirmationWindow>(root, "ep_confirm");
		Window<Gui_EpisodeConfirmationWindow>(root, "ep_confirm_final");
		Window<Gui_Collections>(root, "collections_window");
		foreach (string id in new[] { "shop", "hobshop", "energy_menu" }) Window<Gui_ShopWindow>(root, id);
		Window<Gui_StorageWindow>(root, "storage");
		Window<Gui_CurrencyStoreWindow>(root, "currency_store_window");
		Window<Gui_ConfirmPurchaseWindow>(root, "confirm_purchase");
		Window<Gui_PromoWindow>(root, "promo_window");
		Window<Gui_InboxWindow>(root, "inbox_window");
		Window<Gui_GiftingWindow>(root, "gifting_window");

		Kit.Hud = false;
		InGameConsole console = root.AddComponentChild<InGameConsole>("InGameConsole");
		Kit.Fade(console.gameObject);
		console.tween = console.GetComponent<TweenAlpha>();
		console.EntryLabel = Kit.Widget<UILabel>(console.gameObject, "EntryLabel");
		console.EntryLabel.gameObject.AddComponent<BoxCollider>().size = new Vector3(15, 1.5f, 1);
		UIInput input = console.EntryLabel.gameObject.AddComponent<UIInput>();
		input.label = console.EntryLabel;
		input.eventReceiver = console.gameObject;
		input.functionName = "ParseCommand";
		Settings(root);
		GameObject darkener = Kit.Obj(root, "Darkener");
		darkener.AddComponent<UIPanel>();
		FullScreen(darkener, "Darkness", 20);
		darkener.AddComponent<UIDarkener>();
		Kit.Make<UICursorTooltip>(root, "Tooltip");
		return root;
	}

	static T Panel<T>(GameObject root, string id, bool hud, Action<T> setup = null, string type = null) where T : Gui
	{
		Kit.Hud = hud;
		T gui = (T)Kit.Obj(root, id).AddComponent(type == null ? typeof(T) : typeof(Gui).Assembly.GetType(type));
		gui.startVisible = hud;
		if (!hud) Kit.Fade(gui.gameObject);
		setup?.Invoke(gui);
		Kit.Fill(gui);
		return gui;
	}

	static T Window<T>(GameObject root, string id, string type = null) where T : Gui => Panel<T>(root, id, false, w => Kit.Backdrop(w.gameObject), type);

	/// <summary>A bar item: the whole item takes the press (its own OnPress handler).</summary>
	static void Pressable(Component item) => item.gameObject.AddComponent<BoxCollider>().size = new Vector3(64, 64, 1);

	static T AddComponentChild<T>(this GameObject parent, string name) where T : Component => Kit.Obj(parent, name).AddComponent<T>();
}
