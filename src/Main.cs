/*
 * Hosts the running Game and feeds it Unity's frame and input callbacks. Start builds and starts
 * the Game. Update counts down the save timer, polls pending orders with a growing delay and
 * forwards the frame, and LateUpdate and OnPostRender forward too. Drag, scroll and pinch pan and
 * zoom an orthographic camera, kept inside the scene bounds. Static members hold the session
 * identity and resolve server locations lazily, and static helpers record episode, quest and
 * hidden-object progress in the current profile and write it to disk. Any exception in Update sets
 * badState, which stops every later Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HSMiniJSON;

public class Main : MonoBehaviour
{
	private Game game;
    private bool badState = false;	//!< if we hit bad state, halt all updates

	private bool hasFocus;

	/// <summary>
	/// Seconds left before CanSave turns true again; Update counts it down only while not syncing,
	/// and ResetSaveTimer refills it to Constants.SAVE_TIMER_SECONDS.
	/// </summary>
	private float SaveTimer;

	/// <summary>
	/// Gate checked by SetSaveData; Update sets it when SaveTimer reaches zero, and ResetSaveTimer
	/// and SaveEpisodeFinish set it directly.
	/// </summary>
	public static bool CanSave = false;
	/// <summary>
	/// Lets SetSaveData write even when CanSave is false; it is cleared after each save that goes
	/// through.
	/// </summary>
	public static bool SaveOnStartup = false;

	/// <summary>
	/// Follows the application pause flag from OnApplicationPause; while true, Update skips both
	/// timers and keeps the game paused.
	/// </summary>
	private bool syncing = false;

	public static bool IsMobile = false;

	public Light ambientLightObject;

	public static Main instance;

	public bool Pinching;
	public bool DragLocked;

	private DateTime pauseTime = DateTime.Now;

	public static bool OfflineSession = true;
	public static bool SavingEnabled = true;

	/// <summary>
	/// Offset in seconds that ServerTimestamp adds to the local clock.
	/// </summary>
	private static long m_serverTimeDiff;
	public static string referrerUrl = string.Empty;

	private static string m_userID = string.Empty;
	private static string m_sessionID = string.Empty;
    private static string m_bundleServerURL = string.Empty;
    private static string m_bundlePath = "/";
	private static string m_appServerURL = string.Empty;
	private static string m_browser = string.Empty;
	private static string m_appID = string.Empty;
	private static int m_version;

	public static float desiredLightVal = Constants.LIGHT_LEVEL_BASE;

	public static string UserID
	{ get { return m_userID; } }

	public static string SessionID {
		get { return m_sessionID; }
		set { m_sessionID = value;}
	}

	/// <summary>
	/// Built on first read and cached: the editor reads from the app folder's data directory and
	/// builds read from the asset folder's Bundles directory, both as file URLs.
	/// </summary>
	public static string BundleServerURL {
		get {
			if(string.IsNullOrEmpty(m_bundleServerURL)) {
				if(Application.isEditor) {
					m_bundleServerURL = "file://" + GCTools.getAppFolder()+"/data";
				}
				else {
					m_bundleServerURL = "file://" + GCTools.getAssetFolder()+"/Bundles";
				}
			}
			return m_bundleServerURL;
		}
	}
    
	public static string BundlePath
	{ get { return m_bundlePath; } }

	/// <summary>
	/// Picked from AppID on first read and cached, and any AppID not matched falls to the last
	/// branch; AppID is cached too, so the pair stays fixed once read.
	/// </summary>
	public static string AppURL
	{
		get {
			if(string.IsNullOrEmpty(m_appServerURL)) {
				if(AppID == "psinttest") {
					m_appServerURL = "https://web-test.example";
				} else if(AppID == "psintrelease") {
					m_appServerURL = "https://web-release.example";
				} else if(AppID == "mobiletest") {
					m_appServerURL = "https://mobile-test.example";
				} else if(AppID == "mobile") {
					m_appServerURL = "https://mobile-release.example";
				} else if(AppID == "android") {
					m_appServerURL = "https://android-release.example";
				} else {
					m_appServerURL = "https://app-release.example";
				}
			}
			return m_appServerURL;
		}
	}

	/// <summary>
	/// The editor check comes first, then the page URL is tested for the dev path before the
	/// release path; a URL with neither gets the last value.
	/// </summary>
	public static string AppID
	{
		get	{
			if(string.IsNullOrEmpty(m_appID))
			{
				if(Application.isEditor) {
					m_appID = "psinttest";
				} else if(Application.absoluteURL.Contains("pendulum/dev")) {
					m_appID = "psinttest";
				} else if(Application.absoluteURL.Contains("pendulum/release")) {
					m_appID = "psintrelease";
				} else {
					m_appID = "secretpendulum";
				}
			}
			return m_appID;
		}
	}

	public static long ServerTimeDiff
	{
		get { return m_serverTimeDiff; }
		set { m_serverTimeDiff = value; }
	}


	public static int Version
	{
		get { return m_version; }
		set { m_version = value; }
	}

	public static string Browser
	{ get { return m_browser; } }

	/// <summary>
	/// Does nothing when no GUI manager exists or the inbox panel isn't a Gui_InboxBar.
	/// </summary>
	public static void SetMessageCountFromServer(int messageCount) {
	
		if(GuiManager.current != null) {
			Gui_InboxBar inbox = GuiManager.current.getGui("inbox_panel") as Gui_InboxBar;
			if(inbox != null) {
				inbox.SetInboxBarLabel(messageCount);
			}
		}
	}

	/// <summary>
	/// Runs before Start, so the static helpers that go through instance (SetSaveData,
	/// ProcessOrdersPassThrough) can reach this component as soon as the scene loads.
	/// </summary>
	void Awake()
	{
		instance = this;
	}
	
	public static DateTime ServerTimestamp
	{
		// With a diff of 30 this returns the local time plus 30 seconds.
		get { return DateTime.Now.AddSeconds(m_serverTimeDiff); }
	}

	public static void SetInitialArguments()
	{
		// Restores the user saved by SetUserID; an empty or missing file leaves the current user
		// ID as it was.
		string lastID = GCTools.loadFile(myProfile.MobileFilePath+"CurrentUser.txt");
		if(!string.IsNullOrEmpty(lastID)) {
			SetUserID(lastID);
		}
		referrerUrl = "standalone";
		
		m_sessionID = "0";
	}

	/// <summary>
	/// Also renames the active profile and writes the ID to CurrentUser.txt, which
	/// SetInitialArguments reads back on the next launch.
	/// </summary>
	public static void SetUserID(string id) {
		Debug.LogWarning("Setting User ID to: "+id);
		m_userID = id;
		myProfileManager.ProfileName = m_userID;
		GCTools.saveFile(myProfile.MobileFilePath+"CurrentUser.txt", UserID);
	}
	
	private void Start()
	{
		GameObject gmObj = GameObject.Find("Game Manager");
		// Without a "Game Manager" object the splash scene is loaded and game stays null, which
		// every callback below except OnScroll checks for.
		if(gmObj == null)
		{
			Application.LoadLevel("SplashScreensStandalone");
			return;
		}

		IsMobile = true;
		
		ResetSaveTimer();

		game = new Game(gameObject);
		game.start(false);

		// Must follow game creation, because the OnScroll call inside ResetZoom reads
		// game.gameCamera.
		ResetZoom();
		
	}

	public static void SetUserInfoJson(string json) {}

	public void setUserCurrency(string json)
	{
		// Expects URL-escaped JSON with a "currency" object that holds both "user_currency" and
		// "usd_exchange_inverse"; if either key is missing, the profile is left as it was.
		json = Uri.UnescapeDataString(json);
		Dictionary<string, object> args = Json.Deserialize(json) as Dictionary<string, object>;
		if(args.ContainsKey("currency")) {
			Dictionary<string, object> currency = args["currency"] as Dictionary<string, object>;
			if(currency != null) {
				if(currency.ContainsKey("user_currency") && currency.ContainsKey("usd_exchange_inverse")) {
					float inverse_exchange = GCTools.stringToFloat(currency["usd_exchange_inverse"].ToString(), 0.1f);
					string currency_code = currency["user_currency"].ToString();
					myProfileManager.currentProfile.SetLocalCurrency(inverse_exchange, currency_code);
				}
			}
		}
	}
	
	public void OnPressDelegate(GameObject reciever, bool isDown)
	{
		OnPress(isDown);
	}

	/// <summary>
	/// Ignored while the game is paused; hasFocus follows the press so Update keeps sending
	/// mouseMove during a hold.
	/// </summary>
	void OnPress(bool isDown)
	{
		if(game != null && !game.gameIsPaused)
		{
			hasFocus = isDown;
			if(isDown) { game.mouseDown(); }
			else { game.mouseUp(); }
		}
	}

	public void OnHoverDelegate(GameObject reciever, bool isOver)
	{
		OnHover(isOver);
	}
	
	void OnHover(bool isOver)
	{
		// Leaving the area clears the cursor and also stops Update's mouseMove calls.
		hasFocus = isOver;
		if(!hasFocus) {
			Gui_Cursor.set(string.Empty);
		}		
	}

	public void OnInputDelegate(GameObject reciever, string text)
	{
		if(game != null && !game.gameIsPaused)
		{
			game.keyDown(text);
		}
	}
	
	void OnDrag(Vector2 delta)
	{
		if(game != null && game.gameCamera != null)
		{
			// No panning while a sub-scene is open, during a pinch, with more than one touch, or
			// while DragLocked is set.
			if(game.currentScene != null && game.currentScene.currentSubScene != null) {
				return;
			}
			if( !Pinching && Input.touchCount <= 1 && !DragLocked) {
				if(Gui_InventoryBar.Instance != null) {
					Gui_InventoryBar.Instance.HideMainBar(0, 0.5f);
				}
				float pixelDistanceToMove = 400;
				pixelDistanceToMove = Mathf.Clamp(pixelDistanceToMove, 200, 400);
				// World units per screen pixel: an orthographic size of 200 gives 0.5, so a
				// 10-pixel drag moves the camera 5 units the opposite way.
				float ratio = game.gameCamera.GetComponent<Camera>().orthographicSize/pixelDistanceToMove;
				Vector3 movePos = game.gameCamera.transform.position;
				movePos.x -= delta.x * ratio;
				movePos.y -= delta.y * ratio;
				movePos = ClampCameraBounds(movePos);
				game.gameCamera.transform.position = movePos;
				
				// Tells the game about the drag only after the camera has moved and been clamped.
				game.OnDrag(delta);
			}
		}
	}

	/// <summary>
	/// Treats the view as 1280 by 800 at orthographic size 400. At size 400 both bounds are 0, so x
	/// stays between 0 and scene width minus 1280 and y stays at 0; at size 200 xBounds is 320 and
	/// yBounds is 200, so x runs from -320 to 320 plus scene width minus 1280.
	/// </summary>
	Vector3 ClampCameraBounds(Vector3 positionToClamp) {
		if(game.currentScene != null) {
			float xBounds = (1280f - (game.gameCamera.GetComponent<Camera>().orthographicSize / 400 * 1280f))/2;
			float yBounds = (800f - (game.gameCamera.GetComponent<Camera>().orthographicSize / 400 * 800f))/2;
			positionToClamp.x = Mathf.Clamp(positionToClamp.x, -xBounds, xBounds + (game.currentScene.size.x - 1280f));
			positionToClamp.y = Mathf.Clamp(positionToClamp.y, -yBounds, yBounds);
		}
		return positionToClamp;
	}
	
	void OnScroll(float delta)
	{
		if(game.gameCamera != null)
		{
			if(game.currentScene != null && game.currentScene.currentSubScene != null) {
				return;
			}
			if(Gui_InventoryBar.Instance != null) {
				Gui_InventoryBar.Instance.HideMainBar(0, 0.5f);
			}
			if(!DragLocked) {
				if(!Pinching) {
					// A mouse wheel step is scaled by 100 in total and a pinch step by 10, so a
					// wheel delta of 1 shrinks the size by 100 but a pinch delta of 1 shrinks it
					// by 10; a positive delta zooms in.
					delta *= 10;
				}
				float maxCamZoom = 400;
				game.gameCamera.GetComponent<Camera>().orthographicSize = Mathf.Clamp(game.gameCamera.GetComponent<Camera>().orthographicSize - delta*10, 200, maxCamZoom);
				// The bounds depend on the zoom, so the position is clamped again after every size
				// change.
				game.gameCamera.transform.position = ClampCameraBounds( game.gameCamera.transform.position);
				game.OnDrag(Vector2.zero);
			}
		}
	}

	public void OnPinch(float delta)
	{
		// Only while a press is held; setting Pinching makes OnScroll use the smaller step and
		// keeps OnDrag from panning.
		if(hasFocus) {
			Pinching = true;
			OnScroll(delta);
		}
	}

	public void ResetZoom()
	{
		if(UIRoot.list != null && UIRoot.list.Count > 0) {
			// Keeps the UI root height at the screen height, limited to the root's minimum and
			// maximum height.
			UIRoot.list[0].manualHeight = Mathf.Min(Screen.height, UIRoot.list[0].maximumHeight);
			UIRoot.list[0].manualHeight =Mathf.Max(UIRoot.list[0].manualHeight ,UIRoot.list[0].minimumHeight);
		}

		// With Pinching false, -20 becomes -2000, so the size goes far past the limit and is
		// clamped to 400, which is the widest view.
		OnScroll(-20);
	}
	/// <summary>
	/// Last screen size seen; Update compares against it and reruns ResetZoom when the window size
	/// changes.
	/// </summary>
	int m_screenHeight = Screen.height;
	int m_screenWidth = Screen.width;
	
	void Update()
	{
		if (badState) 
		{
			return; // bad state reached, halt updates
		}

	
		if(Screen.height != m_screenHeight || Screen.width != m_screenWidth) {
			ResetZoom();
			m_screenHeight = Screen.height;
			m_screenWidth = Screen.width;
		}
		try{

			if(!syncing) {
				// Clamped to the range 0 to SAVE_TIMER_SECONDS, so the timer stops at zero instead
				// of going negative.
				SaveTimer = Mathf.Clamp(SaveTimer - Time.deltaTime, 0, Constants.SAVE_TIMER_SECONDS);
				if(SaveTimer <= 0) {
					CanSave = true;
				}
				
				// Order polling runs only while orders are pending, the backoff span is below
				// SAVE_TIMER_SECONDS and the timer is still positive; after CheckOrderStatus fires
				// at zero the timer stays at zero until ResetOrderTimer or
				// ProcessOrdersPassThrough sets it again.
				if(myProfileManager.currentProfile != null && myProfileManager.currentProfile.pendingOrders.Count > 0 && nextOrderCheckTimeSpan < Constants.SAVE_TIMER_SECONDS && checkOrderTimer > 0) {
					checkOrderTimer = Mathf.Clamp(checkOrderTimer - Time.deltaTime, 0,nextOrderCheckTimeSpan);
					if(checkOrderTimer == 0) {
						CheckOrderStatus();
					}
				}
			}
			
			// Applied every frame, so writing desiredLightVal anywhere changes the scene light on
			// the next frame.
			ambientLightObject.intensity = desiredLightVal;
			if(game != null) {
				// While the application is paused the game is held paused; OnApplicationPause
				// unpauses it on resume.
				if(syncing && !game.gameIsPaused) {
					game.PauseGame();
				}
				if(hasFocus) {
					game.mouseMove();
				}
				game.update(Time.deltaTime);
				WindowQueue.Instance.Update();
			}
		
		}catch (System.Exception e) {
			// Once set, Update returns at its top from then on, but LateUpdate and OnPostRender
			// still forward to the game. The stack trace is sent base64-encoded both to the log
			// and with the session invalidation, and the exception is rethrown.
			badState = true;
			Cursor.visible = true;
            Debug.LogError("Bad state reached, halting updates: " + e.Message + "\nStacktrace: " + GCTools.EncodeTo64(e.StackTrace));
            GCTools.InvalidateSessionWithMessage("Bad state reached, halting updates: " + e.Message + "\nStacktrace: " + GCTools.EncodeTo64(e.StackTrace));
            throw e;
		}
	
	}
	
	void LateUpdate()
	{
		if(game != null) {
			game.lateUpdate(Time.deltaTime);
		}
	}
	
	void OnPostRender()
	{
		if(game != null) {
			game.render();
		}
	}

	
	//! (re)set the save timer to determine when we should save data
	public void ResetSaveTimer()
	{
		// Sets CanSave as well as restarting the countdown, so a save right after a reset is still
		// allowed.
		SaveTimer = Constants.SAVE_TIMER_SECONDS;
		CanSave = true;
	}

	/// <summary>
	/// Backoff for order checks in seconds: the first check comes 0.5 s after start, and each
	/// ResetOrderTimer multiplies the span by 4, giving 2, 8, 32 and so on.
	/// </summary>
	private int nextOrderCheckTimeSpan = 2;
	private float checkOrderTimer = 0.5f;
	public void ResetOrderTimer()
	{
		nextOrderCheckTimeSpan *= 4;
		checkOrderTimer = nextOrderCheckTimeSpan;
	}

	//! Save data to disk for currently logged in user
	public static void SetSaveData()
	{
		// Writes only when CanSave or SaveOnStartup is set; the file is named after the active
		// profile, and the current user is saved alongside.
		if(CanSave || SaveOnStartup)
		{
			FaceBookWrapper.GetUserPendingRequests();

			Dictionary<string, object> userDict = new Dictionary<string, object>();
			foreach(KeyValuePair<string, object> data in myProfileManager.currentProfile.UserObject) {
				if(data.Key == "creationDate") {
					// Stored as seconds since 1970-01-01 under a different key; a creation date of
					// 1970-01-02 gives 86400.
					userDict["createdOn"] = (DateTime.Parse(data.Value.ToString()) - new DateTime(1970,1,1,0,0,0,0)).TotalSeconds;
				} else {
					userDict.Add(data.Key, data.Value);
				}
			}
			string savDat = HSMiniJSON.Json.Serialize(userDict);

			GCTools.saveFile(myProfile.MobileFilePath+"CurrentUser.txt", UserID);
			GCTools.saveFile(myProfile.MobileFilePath+myProfileManager.ProfileName+".sav", savDat);
			if(Debug.isDebugBuild) {
				Debug.Log("Saved '"+myProfile.MobileFilePath+myProfileManager.ProfileName+".sav' to disk!");
			}
			if(instance != null) {
				// Restarting the timer depends on the live component, so a save made before Awake
				// leaves the timer untouched.
				instance.ResetSaveTimer();
			}
			SaveOnStartup = false;
		}
	}
	
	public static void SaveEpisodeBegin(string episodeID, Service_Loot.LootResult cost)
	{
		// Non-episode IDs are ignored, and so is starting the same episode again, so the start
		// event and area update fire only when the episode changes.
		if(!EpisodeManager.IsEpisode(episodeID)) {
			return;
		}
		
		
		if(myProfileManager.currentProfile.lastEpisode == episodeID) {
			return;
		}
		
		Analytics.EpisodeStartEvent(EpisodeManager.GetEpisodeData(episodeID), cost);
		
		myProfileManager.currentProfile.lastEpisode = episodeID;
		Analytics.SetArea(EpisodeManager.GetLastStartedEpisodeID());
		// Every episode except "episode_0" sets the "promo2" profile variable.
		if(episodeID != "episode_0") {
			myProfileManager.currentProfile.setVar("promo2",1);
		}
	}
	
	public static void SaveEpisodeFinish(string episodeID)
	{
		// Each quest is officially begun before its completion check, a pattern every quest helper
		// below repeats.
		List<QuestData> quests = QuestManager.GetEpisodeCompleteQuests(episodeID);
		if(quests.Count > 0) {
			foreach(QuestData q in quests) {
				q.OfficiallyBeginQuest();
				if(QuestManager.CanComplete(q.ID)) {
					Service.get<Service_Quests>().AddCompletedQuest(q);
				}
			}
		}
		myProfileManager.currentProfile.SaveProfile();
		// Forces CanSave so the SetSaveData call that follows always writes, whatever the timer
		// says.
		CanSave = true;
		SetSaveData();
	}

	/// <summary>
	/// Records the collected item by name, then begins each quest that this collection completes
	/// and marks it completed when QuestManager allows.
	/// </summary>
	public static void SetItemForQuestClientSide(InventoryItem item)
	{
		QuestManager.CollectedItem(item.name);
		List<QuestData> quests = QuestManager.GetItemCollectionCompleteQuests(item.name);
		if(quests.Count > 0) {
			foreach(QuestData q in quests) {
				q.OfficiallyBeginQuest();
				if(QuestManager.CanComplete(q.ID)) {
					Service.get<Service_Quests>().AddCompletedQuest(q);
				}
			}
		}
	}
	
	/// <summary>
	/// Same steps as SetItemForQuestClientSide: record the item, then begin and complete any quest
	/// that the item finishes.
	/// </summary>
	public static void SetItem(InventoryItem item)
	{
		QuestManager.CollectedItem(item.name);
		List<QuestData> quests = QuestManager.GetItemCollectionCompleteQuests(item.name);
		if(quests.Count > 0) {
			foreach(QuestData q in quests) {
				q.OfficiallyBeginQuest();
				if(QuestManager.CanComplete(q.ID)) {
					Service.get<Service_Quests>().AddCompletedQuest(q);
				}
			}
		}
	}
	
	/// <summary>
	/// Begins each quest that depends on this variable and marks those that can be completed; there
	/// is no count check because an empty list just skips the loop.
	/// </summary>
	public static void SetVariable(string varName)
	{
		foreach(QuestData q in QuestManager.GetSetVariableCompleteQuests(varName)) {
			q.OfficiallyBeginQuest();
			if(QuestManager.CanComplete(q.ID)) {
				Service.get<Service_Quests>().AddCompletedQuest(q);
			}
		}
	}
	
	public static void SetHOB(string hobName)
	{
		// The name must match a puzzle in the profile, because its coin cost is read further down
		// without a null check.
		Puzzle aPuzzle = myProfileManager.currentProfile.puzzles.getByName(hobName);
		QuestManager.VisitedHob(hobName);
		
		List<QuestData> quests = QuestManager.GetVisitHobCompleteQuests(hobName);
		if(quests.Count > 0) {
			foreach(QuestData q in quests) {
				q.OfficiallyBeginQuest();
				if(QuestManager.CanComplete(q.ID)) {
					Service.get<Service_Quests>().AddCompletedQuest(q);
				}
			}
		}

		int price = aPuzzle.currentcoincost;
		Service_Loot.LootResult result = new Service_Loot.LootResult();
		// The analytics start event reports the puzzle's current coin cost as its NCurrency cost.
		result.NCurrency = price;

		Analytics.HobStartEvent(aPuzzle, result);
		// Per-HOB play counter kept as a profile variable keyed "hob_<name>_thisRank"; the first
		// play takes it from 0 to 1.
		int rank = myProfileManager.currentProfile.getVar("hob_"+hobName+"_thisRank");
		rank += 1;
		myProfileManager.currentProfile.setVar("hob_"+hobName+"_thisRank", rank);
	}
	
	public static void FinishHOB(string hobName, long score, int numItems)
	{
		// set new high score in local profile
		myProfileManager.currentProfile.SetNewHighScore(hobName, (int)score);
		QuestManager.RankedUpInHob(hobName);
		QuestManager.AddHobCollectionItems(hobName, numItems);

		int timesCompleted = myProfileManager.currentProfile.getVar("hob_"+hobName+"_completed");
		timesCompleted += 1;
		myProfileManager.currentProfile.setVar("hob_"+hobName+"_completed", timesCompleted);

		myProfileManager.currentProfile.incrementVar("total_hobs_completed",1);
		myProfileManager.currentProfile.incrementVar("tab_hobs_played",1);
		if(myProfileManager.currentProfile.todaysInfo.ContainsKey("hobsPlayed"))
		{
			// Daily count kept in todaysInfo as a string-convertible value; the first HOB of the
			// day creates it at 1.
			int amount = GCTools.stringToInt(myProfileManager.currentProfile.todaysInfo["hobsPlayed"].ToString());
			myProfileManager.currentProfile.todaysInfo["hobsPlayed"] = amount+1;
		}
		else
		{
			myProfileManager.currentProfile.todaysInfo["hobsPlayed"] = 1;
		}

		int totalScore = 0;
		// Adds up Ranking over ranked puzzles only; "total_hob_stars" is raised to this sum but
		// never lowered.
		foreach(Puzzle p in myProfileManager.currentProfile.puzzles.puzzles) {
			if(p.RankedPuzzle) {
				totalScore += p.Ranking;
			}
		}

		int hobStars = myProfileManager.currentProfile.getVar("total_hob_stars");
		if(hobStars < totalScore) {
			myProfileManager.currentProfile.setVar("total_hob_stars", totalScore);
		}

		List<QuestData> quests = QuestManager.GetHobCompleteQuests(hobName);
		if(quests.Count > 0) {
			foreach(QuestData q in quests) {
				q.OfficiallyBeginQuest();
				if(QuestManager.CanComplete(q.ID)) {
					Service.get<Service_Quests>().AddCompletedQuest(q);
				}
			}
		}

		myProfileManager.currentProfile.SaveProfile();
		FaceBookWrapper.PostScore((int)score);

		// Fires only when the counter is exactly 100 after this increment and the player isn't
		// marked as paid; 30*60 is passed to the window as 1800.
		if(myProfileManager.currentProfile.getVar("tab_hobs_played") == 100 && !Analytics.IsPaid()) {
			Gui_PromoWindow promo = GuiManager.current.getGui("promo_window") as Gui_PromoWindow;
			promo.Open("ui_promo_congrats", "ui_promo_hobs",myProfileManager.currentProfile.inventory.getPremiumPurchaseByID("diamondPromo3"), 30*60);
		}
	}
	
	public static void PurchaseFromStore(InventoryItem item, StoreData.CurrencyType currencyType)
	{
		// Begins any quest completed by owning this item and marks it completed, then saves the
		// profile.
		List<QuestData> quests = QuestManager.GetItemCollectionCompleteQuests(item.name);
		if(quests.Count > 0) {
			foreach(QuestData q in quests) {
				q.OfficiallyBeginQuest();
				if(QuestManager.CanComplete(q.ID)) {
					Service.get<Service_Quests>().AddCompletedQuest(q);
				}
			}
		}
		myProfileManager.currentProfile.SaveProfile();
	}
	
	
	//! called on an update timer while there are pending orders to be checked
	public void CheckOrderStatus() {
		if(myProfileManager.currentProfile.pendingOrders.Count > 0){
			Debug.Log("*** Checking Orders");
			List<string> orderData = new List<string>();
			foreach(object order in myProfileManager.currentProfile.pendingOrders) {
				orderData.Add(order.ToString());
			}
		}
	}

	public static  void ProcessOrdersPassThrough( string status)
	{
		// Queues the status and restarts the backoff at 2 seconds, so Update polls again soon;
		// instance must already be set by Awake.
		myProfileManager.currentProfile.pendingOrders.Add(status);
		instance.nextOrderCheckTimeSpan = 2;
		instance.checkOrderTimer = instance.nextOrderCheckTimeSpan;
	}

	public static void CompleteOrder( string orderid, Inventory.PremiumPurchase item) {
		Debug.LogWarning("ORDER NOT COMPLETED BECAUSE PARSE DOES NOT EXIST IN THIS BUILD"); 
	}
	
	void OnApplicationQuit()
	{
		// Saves only once a scene is loaded, so quitting from the splash path writes nothing.
		if(game != null && game.currentScene != null) {
			Service.get<Service_SaveData>().save();
		}
	}
	
	void OnApplicationPause(bool paused)
	{
		// Pausing also reschedules the default notifications; resuming unpauses the game, and
		// syncing clearing lets the timers run again.
		syncing = paused;
		if(paused) NotificationManager.SetDefualtNotifications();
		if(!paused && game != null) game.UnPauseGame();
	}

	//! do what we need to in this event, open error dialog
	public static void ShowError()
	{
		// With a game running, the tooltip is hidden and the game is paused; without one, the UI
		// tooltip text is cleared. The cursor is reset either way, and the localized error only
		// shows if an ErrorScreen exists.
		if(Game.current != null) {
			Game.current.ShowToolTip(false);
			Game.current.gameIsPaused = true;
		} else {
			UITooltip.ShowText(null);
		}
		Gui_Cursor.set(string.Empty);
		if(ErrorScreen.instance != null) {
			ErrorScreen.instance.ShowError(Localization.Localize("ui_error_message"));
		}
	}
}
