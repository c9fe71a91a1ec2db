/*
 * Boots the game and routes asset loading. WidgetDepthSorter orders widgets with Target widgets
 * ahead of all others, and by ascending depth within each group. myBootLoader makes sure a
 * persistent Game Manager and a UIManager exist, finding them by object name. myLevelManager runs
 * as one persistent object: Start reads settings.txt and sets up services, and Update then moves
 * frame by frame from settings XML, to choosing and loading a profile, to the profile's last
 * scene, while driving the progress bar. myBundleManager is a static front over
 * Service_BundleLoader whose load methods try bundles first and fall back to Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Target widgets always come first, then ascending depth within each group. A Target at depth 5
/// against a plain widget at depth 1 returns -1, so the Target sorts ahead despite its higher
/// depth. Two plain widgets at depths 2 and 7 also return -1.
/// </summary>
public class WidgetDepthSorter : System.Collections.Generic.IComparer<Widget>
{
    public int Compare(Widget x, Widget y)
    {
        // Depth decides only when both are Target; a Target against a non-Target is settled here
        // by type alone.
        if (x is Target)
        {
            if (y is Target)
            {
                if (x.depth > y.depth)
                {
                    return 1;
                }
                if (x.depth < y.depth)
                {
                    return -1;
                }
                return 0;
            }
            return -1;
        }
        // x is not Target here, so a Target y always takes the earlier slot.
        if (y is Target)
        {
            return 1;
        }

        // Neither is Target, so this is a plain depth comparison, with equal depths reported as 0.
        if (x.depth > y.depth)
        {
            return 1;
        }
        if (x.depth < y.depth)
        {
            return -1;
        }
        return 0;
    }
}

/// <summary>
/// Scene-entry bootstrapper that makes sure the persistent Game Manager and a UIManager exist,
/// found by their object names, then restarts any running Game.
/// </summary>
public class myBootLoader : MonoBehaviour {
    public GameObject guiManagerPrefab;
    public GameObject GUIManager;
    public bool pauseInLoader;
    /// <summary>
    /// Static copy of pauseInLoader, written at the start of Start, so other code can read the
    /// setting without a reference to this component.
    /// </summary>
    public static bool pauseInLoaderStatic = false;

    private void Start()
    {
        pauseInLoaderStatic = pauseInLoader;
        // Without pause, a Game Manager is made from guiManagerPrefab only if none is found by
        // name, so re-entering this scene does not duplicate it. DontDestroyOnLoad keeps it across
        // scene loads.
        if (!pauseInLoader)
        {
            GameObject gm = GameObject.Find("Game Manager");
            if (gm == null)
            {
                GameObject gmObject = (GameObject)Instantiate(guiManagerPrefab);
                // The name must match the Find lookup above, or the next visit to this scene would
                // create a second one.
                gmObject.name = "Game Manager";
                DontDestroyOnLoad(gmObject);
            }
            // Unity defers Destroy until after the current frame's update, so the rest of Start
            // below still runs for this call.
            Destroy(gameObject);
        }

        // UIManager gets the same find-or-create handling, but it is not kept across scene loads,
        // so it is recreated whenever this runs in a new scene.
        GameObject guiManager = GameObject.Find("UIManager");
        if (guiManager == null)
        {
            GameObject guiManagerObject = (GameObject)Instantiate(GUIManager);
            // Named to match the Find lookup above.
            guiManagerObject.name = "UIManager";
        }
        // A Game already running belongs to the kept Game Manager, whose Main does not start
        // twice: it restarts here on the current profile, with the UIManager just made.
        if (Game.current != null)
            Game.current.start(true);
    }
}

/// <summary>
/// Static facade over the Service_BundleLoader service. Its load methods query bundles first and
/// fall back to Resources, and the one-argument overloads derive the bundle folder through
/// GetFileAndBundle.
/// </summary>
public class myBundleManager
{
    private static bool m_newLoadStarted = false;
    private static List<string> sceneBundles = new List<string>();
    /// <summary>
    /// Fetched once, when the class is first used. Every member except the newLoadStarted setter
    /// uses it without a null check.
    /// </summary>
    private static Service_BundleLoader bundles = Service.get<Service_BundleLoader>();

    public static bool newLoadStarted
    {
        get
        {
            return m_newLoadStarted;
        }
        set
        {
            // Setting true also tells the loader to start a new load; setting false only clears
            // the flag.
            m_newLoadStarted = value;
            if (bundles != null && value)
                bundles.StartNewLoad();
        }
    }
//-------------------------------------------------------------------------------------
    public static void InitializeBundles()
    {
        bundles.enumerateBundles();
    }

    public static void initStartupBundles(string text)
    {
        bundles.InitStartupBundles(text);
    }

    /// <summary>
    /// parse the bundles.xml file to gather dependencies and overrides
    /// </summary>
    public static void ParseXML()
    {
        bundles.ParseXML();
    }
    
    public static bool IsInitialized
    {
        get
        {
            return bundles.IsInitialized;
        }
    }

    /// <summary>
    /// Check the progress of loading all of the bundles
    /// </summary>
    public static bool IsDoneLoading()
    {
        return bundles.IsDoneLoading();
    }
    
    /// <summary>
    /// Check the progress of loading just a specific bundle
    /// </summary>
    public static bool IsDoneLoading(string file)
    {
        return true;
    }
//-------------------------------------------------------------------------------------
    public static bool IsStartupDoneLoading()
    {
        return bundles.IsStartupDoneLoading();
    }
//-------------------------------------------------------------------------------------
    public static bool IsDoneLoadingScenes()
    {
        return bundles.IsDoneLoadingScenes();
    }

    /// <summary>
    /// Checks scene readiness in two steps: every bundle listed in sceneBundles must be loaded, and
    /// when checkInstance is true the loader's own scene check must also pass. With checkInstance
    /// false, only the list matters.
    /// </summary>
    public static bool IsDoneLoadingScenes(bool checkInstance)
    {
        if (!bundles.IsDoneLoading(sceneBundles))
            return false;
        if (checkInstance && !bundles.IsDoneLoadingScenes())
            return false;
        return true;
    }

    public static bool IsSceneCached()
    {
        return bundles.IsSceneCached();
    }
//-------------------------------------------------------------------------------------
    public static float Progress
    {
        get
        {
            return bundles.Progress;
        }
    }
//-------------------------------------------------------------------------------------
    public static float StartupProgress
    {
        get
        {
            // Feeds the startup stage of the loader bar, where LoaderProgress becomes 0.4 plus
            // half this value.
            return bundles.StartupBundlesProgress;
        }
    }
//-------------------------------------------------------------------------------------
    public static float CurrentProgress
    {
        get
        {
            // myLevelManager.Update reads this once LoaderProgress reaches 1, to fill the second
            // half of the progress bar.
            return bundles.CurrentBundlesProgress;
        }
    }
//-------------------------------------------------------------------------------------
    private static void GetFileAndBundle(string path, ref string file, ref string folder)
    {
        // With a running Game, the folder is the current scene name plus a slash; otherwise it is
        // the part of path before its last slash. With no Game, "data/tex/bg" gives folder
        // "data/tex", and a path with no slash gives an empty folder. file is always the full
        // path, unchanged.
        if (Game.current != null)
            folder = Game.current.SceneName + "/";
        else
        {
            int slash = path.LastIndexOf("/");
            folder = slash >= 0 ? path.Substring(0, slash) : string.Empty;
        }
        file = path;
    }
//-------------------------------------------------------------------------------------
    public static void TransitionToSceneBundles(string filename)
    {
    	TransitionToSceneBundles(filename, string.Empty);
    }
    public static void TransitionToSceneBundles(string filename, string sceneOverride)
    {
    }
//-------------------------------------------------------------------------------------
    public static void loadAssetBundle(string filename)
    {
        bundles.LoadAssetBundle(filename);
    }
//-------------------------------------------------------------------------------------
    public static void backgroundLoadAssetBundle(string filename)
    {
        bundles.BackgroundLoadAssetBundle(filename);
    }
//-------------------------------------------------------------------------------------
    public static void queueBackgroundLoadAssetBundle(string filename, int priority)
    {
        bundles.QueueBackgroundLoadAssetBundle(filename, priority);
    }
//-------------------------------------------------------------------------------------
    public static void unloadUnusedAssets()
    {
    }
    
    // ========== T E X T U R E ==========
//-------------------------------------------------------------------------------------
    public static Texture2D loadTextureFromAssetBundle(string filename)
    {
        string file = string.Empty;
        string folder = string.Empty;


        // file comes back as the full input path; only the folder is derived.
        GetFileAndBundle(filename, ref file, ref folder);
        return loadTextureFromAssetBundle(file, folder);
    }
//-------------------------------------------------------------------------------------
    public static Texture2D loadTextureFromAssetBundle(string filename, string bundle)
    {
        // Tries the bundle first, then Resources with every "data/" removed, then Resources with
        // the path as given. For "data/tex/bg" that means the bundle, then "tex/bg", then
        // "data/tex/bg". It returns null only if all three miss.
        Texture2D output = bundles.requestTexture(filename, bundle);
        if (output == null)
        {
              output = Resources.Load(filename.Replace("data/", string.Empty),typeof(Texture2D)) as Texture2D; 
            if (output == null)
                return Resources.Load(filename,typeof(Texture2D)) as Texture2D;
        }
        return output;
    }

    // ========== M O V I E ==========
//-------------------------------------------------------------------------------------
    public static MovieTexture loadMovieFromAssetBundle(string filename)
    {
        string file = string.Empty;
        string folder = string.Empty;
        GetFileAndBundle(filename, ref file, ref folder);
        return loadMovieFromAssetBundle(file, folder);
    }
//-------------------------------------------------------------------------------------
    public static MovieTexture loadMovieFromAssetBundle(string filename, string bundle)
    {
        // A movie from a bundle is returned as a fresh copy made by Instantiate, while a Resources
        // hit is returned as the loaded asset itself.
        MovieTexture output = bundles.requestMovie(filename, bundle);
        if (output == null)
            return Resources.Load(filename, typeof(MovieTexture)) as MovieTexture;
        return (MovieTexture)Object.Instantiate(output);
    }

    // ========== A U D I O ==========
//-------------------------------------------------------------------------------------
    public static AudioClip loadAudioFromAssetBundle(string filename)
    {
        string file = string.Empty;
        string folder = string.Empty;
        GetFileAndBundle(filename, ref file, ref folder);
        return loadAudioFromAssetBundle(file, folder);
    }
//-------------------------------------------------------------------------------------
    public static AudioClip loadAudioFromAssetBundle(string filename, string bundle)
    {
        // Follows the movie path: a clip from a bundle is instantiated into a copy and a Resources
        // clip is returned directly. A miss on both logs an error and returns null.
        AudioClip output = null;
        output = bundles.requestAudioClip(filename, bundle);
        if (output != null)
            return (AudioClip)Object.Instantiate(output);
        output = Resources.Load(filename, typeof(AudioClip)) as AudioClip; 
        if (output != null)
            return output;
        Debug.LogError("can't find audio clip '" + filename +
                      "' in bundles or resources. Please check your naming.");
        return null;
    }

    // ========== T E X T F I L E ==========
//-------------------------------------------------------------------------------------
    public static TextAsset loadXmlFromAssetBundle(string filename)
    {
        string file = string.Empty;
        string folder = string.Empty;
        GetFileAndBundle(filename, ref file, ref folder);
        return loadXmlFromAssetBundle(file, folder);
    }
//-------------------------------------------------------------------------------------
    public static TextAsset loadXmlFromAssetBundle(string filename, string bundle)
    {
        // Text assets from a bundle are copied through Instantiate; the Resources fallback is
        // returned as loaded and may be null.
        TextAsset output = bundles.requestXml(filename, bundle);
        if (output == null)
            return Resources.Load(filename, typeof(TextAsset)) as TextAsset;
        return (TextAsset)Object.Instantiate(output);
    }

    // ========== G A M E O B J E C T ==========
    /// <summary>
    /// load game object from resources ONLY
    /// does not load game object from bundle
    /// </summary>
    /// <param name="filename">File name of game object(with or without folder path)</param>
    /// <returns>game object if found, otherwise null</returns>
//-------------------------------------------------------------------------------------
    public static GameObject loadPrefabFromAssetBundle(string filename)
    {
        // Tries the path under "data/" first, then as given. "ui/button" looks up "data/ui/button"
        // and then "ui/button".
        GameObject obj = Resources.Load("data/" + filename, typeof(GameObject)) as GameObject;
        if (obj!=null)
            return obj;
        return Resources.Load(filename, typeof(GameObject)) as GameObject;
    }
//-------------------------------------------------------------------------------------
    public static GameObject loadPrefabFromAssetBundle(string filename, string bundle)
    {
        // Because it passes typeof(GameObject), a bundle result comes back only when it is exactly
        // a GameObject, so the cast cannot fail on a non-null bundle hit.
        return (GameObject) loadPrefabFromAssetBundle(filename, bundle, typeof(GameObject));
    }

    public static Object loadPrefabFromAssetBundle(string filename, string bundle, System.Type type)
    {
        // Lookup order: bundle with the name, bundle with "data/" prefixed, Resources with "data/"
        // prefixed, then Resources as given. Only the Resources loads filter by type.
        Object output = bundles.requestPrefab(filename, bundle);
        if (output == null)
            output = bundles.requestPrefab("data/" + filename, bundle);
        if (output == null)
        {
            output = Resources.Load("data/" + filename, type);
            if (output != null)
                return output;
            return Resources.Load(filename, type);
        }
        // A bundle hit is kept only when its runtime type equals type exactly. A subclass or any
        // other type yields null, with no fallback to Resources.
        if (output != null && output.GetType() == type)
            return output;
        return null;
    }

//-------------------------------------------------------------------------------------
    public static void LogAllCachedBundles()
    {
        bundles.LogAllCachedBundles();
    }
//-------------------------------------------------------------------------------------
    /// <summary>
    /// Call every frame to assure proper cleanup of bundles
    /// </summary>
    public static void Update()
    {
       // Must run every frame; myLevelManager.Update does this as its first step.
       bundles.Update();
    }
}

/// <summary>
/// Single persistent startup driver. Its Update polls every frame and moves through the settings,
/// profile and first-scene stages, each guarded so it runs once or until it succeeds.
/// </summary>
public class myLevelManager : MonoBehaviour
{
    /// <summary>
    /// Both are filled from settings.txt in Start and stay empty when the file or the key is
    /// absent.
    /// </summary>
    public static string supportLink = string.Empty;
    public static string version = string.Empty;

    Point2D startupResolution;

    public GameObject splashScriptObj;

    public static string bundleList;
    public static float loadedPct;   

    public GoogleAnalyticsV3 GoogleAnalytics;

    /// <summary>
    /// Singleton: the first instance keeps this slot, and any later instance destroys itself in
    /// Start.
    /// </summary>
    public static myLevelManager instance;

    bool wwwIsLoaded = false;
    bool startupLoading = false;
    bool fontsAndStringsLoaded = false;
    /// <summary>
    /// Guards the move to the profile's last scene so it happens only once.
    /// </summary>
    bool InitialLevelLoaded = false;
    public bool expansionLoaded = false;
    /// <summary>
    /// Coarse startup progress from 0 to 1, set in fixed steps: 0.1 and 0.3 in Start, 0.4 to 0.9
    /// during startup bundles, 0.95 while a profile is chosen, and 1 once it is loaded.
    /// </summary>
    public static float LoaderProgress = 0.0f;
    public UISlider progressBar;
    Service_Loot lootsvc = Service.get<Service_Loot>();
    WWW wwwBundles;
    WWW wwwStartup;


    IEnumerator Start()
    {	
        // A second copy, such as one made when the scene is entered again, removes itself and
        // stops before it touches shared state.
        if(instance != null)
        {
			Destroy(gameObject);
			yield break;
        }
        instance = this;
        
        // settings.txt is optional. Without it, version, supportLink and language keep their
        // defaults and analytics stays as set in the scene.
        string path = GCTools.getAssetFolder() + "/Managed/settings.txt";
        if (GCTools.FileExists(path))
        {
            byte[] settingsContents = GCTools.loadFileBytes(path);
            ByteReader br = new ByteReader(settingsContents);
            // Each recognized key is applied on its own, and other keys are ignored.
            Dictionary<string, string> settingsDict = br.ReadDictionary() as Dictionary<string, string>;
			// version is read before the analytics block, so bundleVersion below receives the
			// value from the file.
			if (settingsDict.ContainsKey("version"))
			{
				version = settingsDict["version"];
			}
            if (settingsDict.ContainsKey("ga"))
            {
                // The check ignores case, so "On" or "ON" also enables analytics.
                if (settingsDict["ga"].ToLower() == "on")
                {
                    if (settingsDict.ContainsKey("bundleID"))
                    {
                        GoogleAnalytics.bundleIdentifier = settingsDict["bundleID"];
                    }
                    GoogleAnalytics.bundleVersion = myLevelManager.version;
                    GoogleAnalytics.gameObject.SetActive( true );
                }
            }
            if (settingsDict.ContainsKey("support"))
            {
                supportLink = settingsDict["support"];
            }
            if (settingsDict.ContainsKey("language"))
            {
                Localization.instance.currentLanguage = settingsDict["language"];
            }
        }

        Analytics.funnelStepEvent("newPlayer", 0, "FTUE");

        if (progressBar != null)
            NGUITools.SetActive(progressBar.gameObject, false);
        LoaderProgress = 0.1f;
        // Kept across scene loads so Update keeps advancing the startup stages after the first
        // scene change.
        DontDestroyOnLoad(gameObject);
        FaceBookWrapper.Initializer();
        Main.SetInitialArguments();
        LoaderProgress = 0.3f;
        yield return StartCoroutine(beginBundleLoading());
    }

    private void conversionDataRecieved()
    {
    }
    
	public IEnumerator beginBundleLoading()
	{
        // This build ships no asset bundles: the list is empty and everything loads from Resources.
        bundleList = string.Empty;
        yield return 0;
	}
	
	void Update()
    {
        myBundleManager.Update();
        if (startupLoading)
        {
            // A StartupProgress of 0.6 gives 0.4 + 0.3 = 0.7; the full range runs from 0.4 to 0.9.
            LoaderProgress = 0.4f + (myBundleManager.StartupProgress / 2);
        }
        // Stage one waits for startup bundles and a non-empty Main.referrerUrl, and runs once
        // because fontsAndStringsLoaded is set inside it.
        if (!fontsAndStringsLoaded && myBundleManager.IsDoneLoading("xml/") && myBundleManager.IsStartupDoneLoading() && !string.IsNullOrEmpty(Main.referrerUrl))
        {
            LoaderProgress = 0.9f;
            startupLoading = false;
            processSettings();
            // This is set before the try block, so an exception below is logged but never makes
            // this stage run again. The sound manager and the profile are still created.
            fontsAndStringsLoaded = true;
            try
            {
                EpisodeManager em = new EpisodeManager();
                QuestManager qm = new QuestManager();
                myBundleManager.ParseXML();
				Collection.InitializeCollections();
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }
            // Persistent object holding the sounds manager and the audio listener, created once as
            // part of this stage.
            GameObject soundManager = new GameObject("Sound Manager");
            DontDestroyOnLoad(soundManager);
            soundManager.AddComponent<SoundsManager>();
            soundManager.AddComponent<AudioListener>();
            // Attempt to load profiles
            myProfileManager pMgr = new myProfileManager();
            // The splash script is enabled once and the reference is then dropped, so it is not
            // touched again.
            if (splashScriptObj != null)
            {
                SplashScreenScript splashScript = splashScriptObj.GetComponent<SplashScreenScript>();
                if (splashScript != null)
                    splashScript.enabled = true;
                splashScriptObj = null;
            }
            // The new empty profile is what lets the next check start choosing a profile in this
            // same frame.
            myProfileManager.currentProfile = new myProfile();
        }
        // Stage two repeats every frame while the profile is neither loaded nor loading; a null
        // from ChooseProfile simply retries on the next frame.
        if (myProfileManager.currentProfile!=null && !myProfileManager.currentProfile.IsLoaded && !myProfileManager.currentProfile.IsLoading)
        {
            LoaderProgress = 0.95f;
            Dictionary<string, object> profileInfo = myProfileManager.currentProfile.ChooseProfile();
            if (profileInfo!=null)
                myProfileManager.currentProfile.LoadCurrentProfile(profileInfo);
        }
        // Stage three: once the profile is loaded, read the level file for its lastScene and move
        // to that scene's bundles.
        if (!InitialLevelLoaded && myProfileManager.currentProfile!=null && myProfileManager.currentProfile.IsLoaded)
        {
            // Set first, so a missing level file is logged once and not retried.
            InitialLevelLoaded = true;
            LoaderProgress = 1.0f;
            string lastScene = myProfileManager.currentProfile.lastScene;
            // A lastScene of "lobby" reads data/xml/lobby and passes "lobby/" together with the
            // name attribute of the scene element.
            XmlFile level = new XmlFile("data/xml/" + lastScene);
            if (level.status)
            {
                string sceneName = level.root.getChild("scene").getAttribute("name");
                    myBundleManager.TransitionToSceneBundles(lastScene + "/", sceneName);
            }
            else
            {
                Debug.Log("Scene \"" + lastScene + "\" does not exist.");
            }
        }
        if (progressBar != null)
        {
            // The bar shows half of LoaderProgress until that reaches 1, then averages 1 with the
            // current bundle progress. At 0.9 it shows 0.45; at 1 with CurrentProgress 0.5 it
            // shows 0.75, so the bar fills only when the current bundles finish.
            if (LoaderProgress == 1f)
            {
                progressBar.sliderValue = (LoaderProgress + myBundleManager.CurrentProgress) / 2;
            }
            else
            {
                progressBar.sliderValue = LoaderProgress / 2;
            }
        }
    }
    public void processSettings()
    {
        // Each single-value override passes the current Constants value as its default, so a
        // missing attribute leaves that constant unchanged.
        XmlFile settingsXml = new XmlFile("data/xml/settings");
        if (settingsXml.status)
        {
            // Without penalty_clicks_in_a_row, the current CLICKS_IN_A_ROW is turned into text and
            // parsed back to the same number.
            Constants.CLICKS_IN_A_ROW = GCTools.stringToInt(settingsXml.root.getAttribute("penalty_clicks_in_a_row", Constants.CLICKS_IN_A_ROW.ToString()));
            Constants.MULTI_CLICK_TIMER = GCTools.stringToFloat(settingsXml.root.getAttribute("penalty_multi_click_timer"), Constants.MULTI_CLICK_TIMER);
            Constants.TOTAL_PENALTY_TIME = GCTools.stringToFloat(settingsXml.root.getAttribute("penalty_total_time"), Constants.TOTAL_PENALTY_TIME);
            // Every list child is checked against each type separately, and a list whose type
            // matches none of them is skipped.
            foreach (GCXmlNode list in settingsXml.root.getChildren("list"))
            {
                if (list.getAttribute("type") == "rank_levels")
                {
                    processHobRanks(list);
                }
                if (list.getAttribute("type") == "levels")
                {
                    processLevels(list);
                }
                if (list.getAttribute("type") == "droptables")
                {
                    lootsvc.ProcessLootTable(list);
                }
                if (list.getAttribute("type") == "combo_levels")
                {
                    processComboLevels(list);
                }
                if (list.getAttribute("type") == "default_portraits")
                {
                    processDefaultPortraits(list);
                }
                if (list.getAttribute("type") == "replay_levels")
                {
                    processReplayLevels(list);
                }
                if (list.getAttribute("type") == "exhibit_levels")
                {
                    processExhibitLevels(list);
                }
                if (list.getAttribute("type") == "publishing")
                {
                    // Each publish entry supplies an id, title, caption, description, image and
                    // short-link text, read from fixed child paths under list/details.
                    foreach (GCXmlNode publish in list.getChildren("publish"))
                    {
                        FaceBookWrapper.AddPublishInfo(publish.getChild("id").getAttribute("value"),
                                                       publish.getChild("list").getChild("details").getChild("title").getAttribute("value"),
                                                       publish.getChild("list").getChild("details").getChild("caption").getAttribute("value"),
                                                       publish.getChild("list").getChild("details").getChild("description").getAttribute("value"),
                                                       publish.getChild("image").getAttribute("value"),
                                                       publish.getChild("list").getChild("details").getChild("shortLinkText").getAttribute("value"));
                    }
                }
            }
            Constants.INITIAL_MAX_ENERGY = GCTools.stringToInt(settingsXml.root.getAttribute("initial_max_energy", Constants.INITIAL_MAX_ENERGY.ToString()));
            Constants.ENERGY_PER_EXHIBIT_RANK = GCTools.stringToInt(settingsXml.root.getAttribute("energy_per_exhibit_rank", Constants.ENERGY_PER_EXHIBIT_RANK.ToString()));
            // For the two listed AppID values, the gift and invite timers keep their current
            // values.
            if ((Main.AppID != "psinttest") && (Main.AppID != "mobiletest"))
            {
                Constants.TIMERINMINUTES_DAILYASKGIFT = GCTools.stringToInt(settingsXml.root.getAttribute("timerInMinutes_DailyAskGift", Constants.TIMERINMINUTES_DAILYASKGIFT.ToString()));
                Constants.TIMERINMINUTES_ASKTOFRIEND = GCTools.stringToInt(settingsXml.root.getAttribute("timerInMinutes_AskToFriend", Constants.TIMERINMINUTES_ASKTOFRIEND.ToString()));
                Constants.TIMERINMINUTES_ASKTOWALL = GCTools.stringToInt(settingsXml.root.getAttribute("timerInMinutes_AskToWall", Constants.TIMERINMINUTES_ASKTOWALL.ToString()));
                Constants.TIMERINMINUTES_FRIENDTOFRIEND = GCTools.stringToInt(settingsXml.root.getAttribute("timerInMinutes_FriendToFriend", Constants.TIMERINMINUTES_FRIENDTOFRIEND.ToString()));
                Constants.TIMERINMINUTES_INVITETOFRIEND = GCTools.stringToInt(settingsXml.root.getAttribute("timerInMinutes_InviteToFriend", Constants.TIMERINMINUTES_INVITETOFRIEND.ToString()));
            }
            // Read for every AppID, after the lists.
            Constants.SAVE_TIMER_SECONDS = GCTools.stringToInt(settingsXml.root.getAttribute("timerInSeconds_Save", Constants.SAVE_TIMER_SECONDS.ToString()));
        }
        else
        {
            Debug.LogError("Error: No settings file found!");
        }

    }

    /// <summary>
    /// Maps each level's id to its total_score_required in RANK_LEVELS. Entries are added rather
    /// than replaced, and Update calls processSettings only once.
    /// </summary>
    private static void processHobRanks(GCXmlNode node)
    {

        foreach (GCXmlNode levelNode in node.getChildren("level"))
        {
            Constants.RANK_LEVELS.Add(GCTools.stringToInt(levelNode.getChild("id").getAttribute("value")),
                                        GCTools.stringToInt(levelNode.getChild("total_score_required").getAttribute("value")));
        }
    }

    /// <summary>
    /// Each level id maps to a ComboLevel built from its base_score as an int and its timer as a
    /// float.
    /// </summary>
    private static void processComboLevels(GCXmlNode node)
    {
        foreach (GCXmlNode levelNode in node.getChildren("level"))
        {
            Constants.COMBO_LEVELS.Add(GCTools.stringToInt(levelNode.getChild("id").getAttribute("value")),
                                        new ComboLevel(GCTools.stringToInt(levelNode.getChild("base_score").getAttribute("value")),
                                                       GCTools.stringToFloat(levelNode.getChild("timer").getAttribute("value"))));
        }
    }

    /// <summary>
    /// Maps each portrait id to its asset path, kept as raw text without parsing.
    /// </summary>
    private static void processDefaultPortraits(GCXmlNode node)
    {
        foreach (GCXmlNode levelNode in node.getChildren("portrait"))
        {
            Constants.PORTRAITS.Add(GCTools.stringToInt(levelNode.getChild("id").getAttribute("value")),
                                        levelNode.getChild("path").getAttribute("value"));
        }
    }

    /// <summary>
    /// Maps each level id to its total_xp_required in EXP_LEVELS.
    /// </summary>
    private static void processLevels(GCXmlNode node)
    {
        foreach (GCXmlNode levelNode in node.getChildren("level"))
        {
            Constants.EXP_LEVELS.Add(GCTools.stringToInt(levelNode.getChild("id").getAttribute("value")),
                                        GCTools.stringToInt(levelNode.getChild("total_xp_required").getAttribute("value")));
        }
    }

    /// <summary>
    /// Maps each replay level id to its float multiplier.
    /// </summary>
    private static void processReplayLevels(GCXmlNode node)
    {
        foreach (GCXmlNode levelNode in node.getChildren("level"))
        {
            Constants.REPLAY_LEVELS.Add(GCTools.stringToInt(levelNode.getChild("id").getAttribute("value")),
                                        GCTools.stringToFloat(levelNode.getChild("multiplier").getAttribute("value")));
        }
    }

    /// <summary>
    /// Maps each exhibit level id to its total_ep_required in EXHIBIT_LEVELS.
    /// </summary>
    private static void processExhibitLevels(GCXmlNode node)
    {
        foreach (GCXmlNode levelNode in node.getChildren("level"))
        {
            Constants.EXHIBIT_LEVELS.Add(GCTools.stringToInt(levelNode.getChild("id").getAttribute("value")),
                                        GCTools.stringToInt(levelNode.getChild("total_ep_required").getAttribute("value")));
        }
    }
}
