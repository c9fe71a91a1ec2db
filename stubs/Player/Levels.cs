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
		Prefabs.Register();
		EngineHost.RegisterPrefab("Player/UI Atlas", UIAtlasAsset);
		EngineHost.RegisterPrefab("Player/Game Manager", GameManager);
		EngineHost.RegisterPrefab("Player/UIManager", UIManager);
		EngineHost.RegisterLevel("SplashScreensStandalone", Title);
		EngineHost.RegisterLevel("Credits", Credits);
		EngineHost.RegisterLevel("defaultStandalone", GameLevel);
		EngineHost.RegisterLevel("SplashScreens", SplashScreens);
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
		foreach (string s in "button window idle look solid_pixel black_pixel hint_1 coins_6 cash invsq_0 invsq_1 invsq_2 invsq_3 invsq_4 invsq_5 invsq_6 invsq_7 invsq_8".Split(' '))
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

	/// <summary>A black sprite over the whole screen, on a child of that name (on the parent itself when name is null).</summary>
	static UISprite FullScreen(GameObject parent, string name, int depth)
	{
		UISprite s = Kit.AddWidget<UISprite>(name == null ? parent : Kit.Obj(parent, name), 1280, 800, depth);
		s.spriteName = "solid_pixel";
		s.color = Color.black;
		return s;
	}

	// SplashScreensStandalone: the portal splash with the level manager, and the title screen.
	static void Title()
	{
		GameObject root = UIRootObject("UI Root");
		GameObject titleObj = Kit.Obj(root, "TitleScreen");
		// The level manager is made first, so it starts before the title screen does; a root object, so it outlives the level.
		GameObject splash = Kit.Obj(null, "splash", false);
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

	// SplashScreens (started with --level): a first level with no title screen; the level manager enables SplashScreenScript, which goes on to the game.
	static void SplashScreens()
	{
		myLevelManager levelManager = Kit.Obj(null, "splash").AddComponent<myLevelManager>();
		levelManager.GoogleAnalytics = Kit.Obj(levelManager.gameObject, "GoogleAnalytics", false).AddComponent<GoogleAnalyticsV3>();
		levelManager.splashScriptObj = Kit.Obj(null, "SplashScript");
		levelManager.splashScriptObj.AddComponent<SplashScreenScript>().enabled = false;
	}

	// Credits: the credits text over a fader.
	static void Credits()
	{
		GameObject root = UIRootObject("Credits Root");
		Gui_Credits credits = root.AddComponentChild<Gui_Credits>("Credits");
		UISprite fader = FullScreen(credits.gameObject, "Fader", 50);
		credits.Fader = fader.gameObject;
		Kit.Fill(credits);
		credits.creditsLabel.text = "[ffcc66]#ui_credits_made_by[-]\nThe Team\n[ffcc66]#ui_credits_thanks[-]";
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

		Panel<Gui>(root, "full_screen_darkener", false, gui => FullScreen(gui.gameObject, null, 100));
		Panel<Gui_Gameplay>(root, "gameplay", true, gui => gui.Atlas = gui.InventoryAtlas = Kit.Atlas);
		// The game moves the cursor object to the pointer: its sprite sits at its origin (the sprite still takes its place in the order).
		Panel<Gui_Cursor>(root, "cursor", true, gui =>
		{
			gui.cursor = Kit.Widget<UISprite>(gui.gameObject, "cursor", 32, 32, 90).gameObject.AddComponent<UICursorAnimation>();
			gui.cursor.transform.localPosition = Vector3.zero;
		});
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
			bar.blueprintTemplate = Template<Gui_InventoryBarBlueprintTemplate>("InventoryBlueprint", b =>
			{
				Pressable(b);
				foreach (GameObject go in new[] { b.gameObject, b.hintButton.gameObject }) Kit.Message(go, b.gameObject, "button_onClick");
			});
			bar.friendTemplate = Template<Gui_FriendBarItemTemplate>("FriendItem", Pressable);
			GameObject slot = Kit.Button(bar.gameObject, "pendulum");
			slot.transform.position = new Vector3(-520, -360, 0);
			Kit.Message(slot, bar.gameObject, "pendulum_onMousePress", UIButtonMessage.Trigger.OnPress);
			Kit.Message(slot, bar.gameObject, "pendulum_onMouseRelease", UIButtonMessage.Trigger.OnRelease);
			bar.pendulumGraphic = Kit.AddWidget<UISprite>(Kit.Obj(slot, "pendulumGraphic"), 48, 48, 12);
			GameObject collections = Kit.Button(bar.gameObject, "collections");
			collections.AddComponent<UICheckCollectionFullStatus>().objectToSetActive = Kit.AddWidget<UISprite>(Kit.Obj(collections, "full"), 16, 16, 12).gameObject;
		});
		Panel<Gui_CashBar>(root, "cashbar", true, bar => Kit.Button(bar.gameObject, "addCoins", bar.gameObject, "addCoins"));
		Panel<Gui_CurrencyBar>(root, "currencybar", true);
		Panel<Gui_ExperienceBar>(root, "xpbar", true);
		OptionsMenu(Panel<Gui_StandaloneOptionsBar>(root, "options", true));
		Panel<Gui_QuestIconBar>(root, "quest_icons", true, bar =>
		{
			bar.grid = Kit.Make<UIGrid>(bar.gameObject, "grid");
			// A row in the top right, clear of the hidden-object bar's buttons.
			bar.grid.transform.position = new Vector3(460, 250, 0);
			bar.grid.cellWidth = 60;
			bar.iconTemplate = Asset("QuestIcon", () =>
			{
				GameObject icon = Kit.Obj(null, "QuestIcon");
				Kit.MakeButton(icon, 48, 48);
				Kit.AddWidget<UITexture>(Kit.Obj(icon, "image"), 48, 48, 12);
				return icon;
			});
		});
		Panel<Gui_InboxBar>(root, "inbox_panel", true);

		// The close-up frame, under the UI camera (the viewport finds its camera there): 800x500 mid-screen, corners marked.
		Panel<Gui_SubScene>(root.transform.Find("Camera").gameObject, "subscene_panel", false, gui =>
		{
			gui.topLeft = Kit.Obj(gui.gameObject, "topLeft");
			gui.topLeft.transform.position = new Vector3(-400, 250, 0);
			gui.bottomRight = Kit.Obj(gui.gameObject, "bottomRight");
			gui.bottomRight.transform.position = new Vector3(400, -250, 0);
		});
		Panel<Gui_RHogBar>(root, "rhog_bar", false, bar =>
		{
			for (int i = 0; i < 9; i++) bar.registeredLabels.Add(Kit.Make<UIRHogLabel>(bar.gameObject, "item" + i));
			bar.BoostBarEffect = Kit.Obj(bar.gameObject, "BoostBarEffect");
			bar.BoostBarEffect.AddComponent<ParticleSystem>();
		});
		Panel<Gui_SkipBar>(root, "skip_bar", false, bar =>
		{
			// The bar, with its skip button to the left and its buy button to the right of it.
			bar.fillBar = Kit.AddWidget<UISprite>(Kit.Obj(bar.gameObject, "fillBar"), 200, 20, 11);
			bar.fillBar.spriteName = "solid_pixel";
			Kit.Button(bar.gameObject, "skip", bar.gameObject, "skip_onMouseClick").transform.localPosition = new Vector3(-150, 0, 0);
			bar.buyButton = Kit.Button(bar.gameObject, "buyButton", bar.gameObject, "buy_onMouseClick");
			bar.buyButton.transform.localPosition = new Vector3(150, 0, 0);
		});
		Panel<Gui_SceneLoading>(root, "scene_loader", false);
		Panel<Gui_Cutscene>(root, "cutscene", false);
		Panel<Gui_SaveScreen>(root, "save_screen", false);
		// The game moves the box to what it points at: its text and background sit at its origin (they still take their places in the order).
		Panel<Gui_HelpBox>(root, "help_box", false, box =>
		{
			box.textLabel = Kit.Widget<UILabel>(box.gameObject, "textLabel");
			box.background = Kit.Widget<UISprite>(box.gameObject, "background");
			box.textLabel.transform.localPosition = box.background.transform.localPosition = Vector3.zero;
		});
		Panel<Gui_Thought>(root, "thought", false);
		Panel<ErrorScreen>(root, "error_screen", false);
		Panel<Gui_ActivityBlocker>(root, "purchase_loader", false);
		Panel<Gui_ActivityBlocker>(root, "facebook_blocker", false);
		Panel<Gui_UpsellFacebook>(root, "upsell_facebook", false);
		Window<GuiWindow>(root, "hob_ranked_confirm", "Gui_HobRankedConfirmationWindow", w =>
		{
			HobStars(w);
			Kit.Message(((UIButton)w.GetType().GetField("closeButton").GetValue(w)).gameObject, w.gameObject, "Close");
		});
		Window<GuiWindow>(root, "hob_unranked_confirm", "Gui_HobUnrankedConfirmationWindow");
		Window<Gui_HOBTallyScreen>(root, "hob_tally", null, t =>
		{
			GameObject container = Kit.Obj(t.gameObject, "container");
			t.containerTween = container.AddComponent<TweenScale>();
			t.containerTween.enabled = false;
			// The score, time, skill and stars parts grow in in turn; each part's tween drives the tally on, and the first three hold a rolling counter.
			string[] parts = { "score", "time", "skill", "stars" }, next = { "bringInTimeBonus", "countTimeBonus", "countSkillBonus", "fillRankStars" };
			for (int i = 0; i < parts.Length; i++)
			{
				GameObject part = Kit.Obj(container, parts[i] + "Object");
				typeof(Gui_HOBTallyScreen).GetField(parts[i] + "Object").SetValue(t, part);
				TweenScale ts = part.AddComponent<TweenScale>();
				ts.from = Vector3.zero; ts.duration = 0.5f; ts.enabled = false;
				ts.eventReceiver = t.gameObject; ts.callWhenFinished = next[i];
				if (i < 3)
					typeof(Gui_HOBTallyScreen).GetField(parts[i] + "Label").SetValue(t, Kit.Widget<UILabel>(part, parts[i] + "Label").gameObject.AddComponent<UIRollingCounter>());
			}
			t.RankStars = Enumerable.Range(0, 5).Select(i => Kit.Make<HOBRankStar>(t.starsObject, "RankStar" + i)).ToArray();
			// A filled star's full sprite grows in, then the star lets the tally go on; a flourish flies to the player's level.
			foreach (HOBRankStar star in t.RankStars)
			{
				TweenScale grow = star.fullStar.AddComponent<TweenScale>();
				grow.from = Vector3.zero; grow.duration = 0.3f; grow.enabled = false;
				grow.eventReceiver = star.gameObject; grow.callWhenFinished = "flourishComplete";
			}
			t.rankUpFlourishParticle = Template<RankStarFlourishParticle>("rankUpFlourishParticle", f => f.gameObject.AddComponent<Animation>());
			UISprite dark = FullScreen(t.gameObject, "darkenerObject", 2);
			Kit.Fade(t.darkenerObject = dark.gameObject);
			// The "scene complete" banner grows in, stays a second, shrinks away; its tweens drive the tally on.
			t.sceneCompleteObject = Kit.Widget<UILabel>(t.gameObject, "sceneCompleteObject").gameObject;
			t.sceneCompleteObject.GetComponent<UILabel>().text = "Scene Complete!";
			foreach (int g in new[] { 0, 1 })
			{
				TweenScale ts = t.sceneCompleteObject.AddComponent<TweenScale>();
				ts.from = g == 0 ? Vector3.zero : Vector3.one; ts.to = g == 0 ? Vector3.one : Vector3.zero;
				ts.duration = 0.5f; ts.delay = g; ts.tweenGroup = g; ts.enabled = false;
				ts.eventReceiver = t.gameObject; ts.callWhenFinished = g == 0 ? "dismissSceneComplete" : "bringInScore";
			}
		});
		Window<Gui_CongratsBox>(root, "congrats_box");
		Window<Gui_HOBRankedCompleteWindow>(root, "hob_ranked_complete", null, HobStars);
		Window<Gui_HOBUnrankedCompleteStandaloneWindow>(root, "hob_unranked_complete");
		Window<Gui_QuestInfoWindow>(root, "quest_info", null, w =>
		{
			// A task slot holds its label, its helper button and its skip button (with the skip's cost).
			w.taskSlots = Enumerable.Range(0, 3).Select(i => Kit.Obj(w.gameObject, "task" + i)).ToArray();
			w.taskLabels = w.taskSlots.Select(slot => Kit.Widget<UILabel>(slot, "label")).ToArray();
			w.helperButtons = w.taskSlots.Select(slot => Kit.Button(slot, slot.name + "helper")).ToArray();
			w.skipButtons = w.taskSlots.Select(slot => Kit.AddWidget<UILabel>(Kit.Obj(Kit.Button(slot, slot.name + "skip"), "cost"), 20, 20, 12).transform.parent.gameObject).ToArray();
		});
		Window<Gui_QuestCompleteWindow>(root, "quest_complete_window", null, w => w.rewardsPanel = Rewards(w.gameObject));
		Window<Gui_MapScreen>(root, "map", null, w =>
		{
			w.locations = new[] { "hub", "gallery" }.Select(n => { UILabel l = Kit.AddWidget<UILabel>(Kit.Obj(Kit.Button(w.gameObject, n), "Label"), 20, 20, 12); l.text = n; return l.transform.parent.gameObject; }).ToArray();
			w.marker = Kit.Widget<UISprite>(w.gameObject, "marker").gameObject;
		});
		Window<Gui_EpisodeConfirmationWindow>(root, "ep_confirm");
		Window<Gui_EpisodeConfirmationWindow>(root, "ep_confirm_final");
		Window<Gui_Collections>(root, "collections_window", null, w => w.collectionsPanel = Rewards(w.gameObject));
		Window<Gui_EpisodeRewardsWindow>(root, "episode_rewards", null, w => w.rewardsPanel = Rewards(w.gameObject));
		Window<Gui_ExitMemoryWindow>(root, "exit_memory_window");
		foreach (string id in new[] { "shop", "hobshop", "energy_menu" })
			Window<Gui_ShopWindow>(root, id, null, w => ShopTabs(w, id == "shop" ? "powerups boosts materials" : id == "hobshop" ? "hints" : "energy"));
		Window<Gui_StorageWindow>(root, "storage", null, w =>
		{
			w.grid = Rows(w.gameObject);
			w.itemTemplate = Template<Gui_StorageItemTemplate>("storage_item_template", t => Kit.Message(t.buyButton.gameObject, t.gameObject, "buy_onMouseClick"));
		});
		Window<Gui_CurrencyStoreWindow>(root, "currency_store_window", null, w =>
		{
			w.grid = Rows(w.gameObject);
			w.grid.sorted = true;
			w.itemTemplate = Template<Gui_PremiumItemTemplate>("premium_item_template", t => Kit.Message(t.buyButton.gameObject, t.gameObject, "Purchase"));
		});
		Window<Gui_ConfirmPurchaseWindow>(root, "confirm_purchase");
		Window<Gui_PromoWindow>(root, "promo_window", null, w =>
		{
			w.offer = Kit.Make<Gui_PremiumItemTemplate>(w.gameObject, "offer");
			Kit.Message(w.offer.buyButton.gameObject, w.offer.gameObject, "Purchase");
		});
		Window<Gui_InboxWindow>(root, "inbox_window", null, w =>
		{
			w.inboxGrid = Rows(w.gameObject);
			w.inboxTemplate = w.defaultInboxTemplate = Template<Gui_InboxItemTemplate>("InboxItem", t =>
			{
				Kit.Message(Kit.Button(t.gameObject, "accept"), t.gameObject, "acceptPressed");
				Kit.Message(Kit.Button(t.gameObject, "cancel"), t.gameObject, "cancelPressed");
				t.transform.Find("cancel").localPosition = new Vector3(0, 40, 0);
			});
		});
		Window<Gui_GiftingWindow>(root, "gifting_window", null, w =>
		{
			w.giftGrid = Rows(w.gameObject);
			w.giftTemplate = Template<Gui_GiftingTemplate>("GiftItem", t => Kit.Message(Kit.Button(t.gameObject, "sendButton"), t.gameObject, "sendButton_onMouseClick"));
		});

		Kit.Hud = false;
		InGameConsole console = root.AddComponentChild<InGameConsole>("InGameConsole");
		Kit.Fade(console.gameObject);
		console.tween = console.GetComponent<TweenAlpha>();
		console.tween.eventReceiver = console.gameObject;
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

	/// <summary>The options bar's dropdown: its buttons in a menu that the toggle's tween opens and closes.</summary>
	static void OptionsMenu(Gui_StandaloneOptionsBar bar)
	{
		GameObject menu = Kit.Obj(bar.gameObject, "menu", false);
		Kit.Fade(menu);
		foreach (string b in new[] { "settings", "mainmenu", "quit" }) bar.transform.Find(b).parent = menu.transform;
		UIButtonTween drop = bar.optionsToggle.gameObject.AddComponent<UIButtonTween>();
		drop.tweenTarget = menu;
		drop.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
		drop.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
		drop.eventReceiver = bar.gameObject;
		drop.callWhenFinished = "optionsTweenComplete";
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

	static T Window<T>(GameObject root, string id, string type = null, Action<T> setup = null) where T : Gui => Panel<T>(root, id, false, w => { Kit.Backdrop(w.gameObject); setup?.Invoke(w); }, type);

	/// <summary>A row of item or offer rows low in a window, clear of its buttons.</summary>
	static UIGrid Rows(GameObject parent)
	{
		UIGrid grid = Kit.Obj(parent, "grid").AddComponent<UIGrid>();
		grid.transform.localPosition = new Vector3(-360, -310, 0);
		grid.cellWidth = 120;
		return grid;
	}

	/// <summary>A rewards panel: its rows copied from the reward row prefab.</summary>
	static UIRewardsPanel Rewards(GameObject parent)
	{
		UIRewardsPanel panel = Kit.Obj(parent, "rewardsPanel").AddComponent<UIRewardsPanel>();
		panel.grid = Rows(panel.gameObject);
		panel.rewardTemplate = Template<Gui_RewardTemplate>("RewardTemplate");
		return panel;
	}

	/// <summary>The shop's paged grids, one per tab and named after it, its tab buttons and its item row prefab.</summary>
	static void ShopTabs(Gui_ShopWindow w, string tabs)
	{
		w.tabs = tabs.Split(' ').Select(tab =>
		{
			UIPageGrid g = Kit.Obj(w.gameObject, tab).AddComponent<UIPageGrid>();
			g.dragPanel = Kit.Obj(g.gameObject, "dragPanel").AddComponent<UIDraggablePanel>();
			g.PageGrid = Rows(g.dragPanel.gameObject);
			g.PageGrid.cellWidth = 1000;
			g.PageTemplate = Asset("ShopPage", () => { GameObject page = Kit.Obj(null, "Page"); page.AddComponent<UIGrid>().cellWidth = 120; return page; });
			g.itemsPerPage = 4;
			g.LeftButton = Kit.Button(g.gameObject, tab + "Left", g.gameObject, "prevPage").GetComponent<UIButton>();
			g.RightButton = Kit.Button(g.gameObject, tab + "Right", g.gameObject, "nextPage").GetComponent<UIButton>();
			g.pageLabel = Kit.Widget<UILabel>(g.gameObject, "pageLabel");
			Gui_OpenTab open = Kit.Button(w.gameObject, tab + "Tab").AddComponent<Gui_OpenTab>();
			open.target = w;
			open.tabName = tab;
			return g;
		}).ToArray();
		w.templates = new[] { Template<Gui_ItemTemplate>("shop_item_template", t => Kit.Message(t.buyButton.gameObject, t.gameObject, "buy_onMouseClick")) };
	}

	/// <summary>The HOB windows' rank star icons (copied into their star tables) and their centred tables.</summary>
	static void HobStars(Gui w)
	{
		foreach (string n in new[] { "emptyStar", "filledStar", "inProgressStar" })
			w.GetType().GetField(n).SetValue(w, Asset("Hob " + n, () =>
			{
				GameObject star = Kit.AddWidget<UISprite>(Kit.Obj(null, n), 40, 40, 12).gameObject;
				star.GetComponent<UISprite>().spriteName = "hint_1";
				if (n == "inProgressStar") Kit.AddWidget<UISprite>(Kit.Obj(star, "Filler Sprite"), 40, 40, 13).spriteName = "hint_1";
				return star;
			}));
		Kit.Fill(w);
		foreach (UITable table in w.GetComponentsInChildren<UITable>(true)) table.gameObject.AddComponent<UI_CenterChildren>();
	}

	/// <summary>A bar item: the whole item takes the press (its own OnPress handler).</summary>
	static void Pressable(Component item) => item.gameObject.AddComponent<BoxCollider>().size = new Vector3(64, 64, 1);

	static T AddComponentChild<T>(this GameObject parent, string name) where T : Component => Kit.Obj(parent, name).AddComponent<T>();
}
