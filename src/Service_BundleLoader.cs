/*
 * Downloads and tracks Unity asset bundles listed in a text manifest, and serves assets out of
 * them. The constructor parses the manifest into a table keyed by lower-case, slash-ended ids and
 * attaches patch bundles to their parents. Callers then start foreground loads for startup
 * bundles, for the episode, scene and instance slots, and for extra bundles the XML config ties to
 * an instance. Each Bundle runs a small state machine around one WWW download. The per-frame
 * Update advances every bundle and feeds a priority queue of background loads, which start only
 * while nothing loads in the foreground. Lookups search the current slots, the extra bundles and
 * the startup bundles before falling back to a named bundle.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class Service_BundleLoader : Service
{
	/// <summary>
	/// Every known bundle, keyed by its lower-case id such as "audio/"; entries are only added, in
	/// enumerateBundles.
	/// </summary>
	private Dictionary<string, Bundle> m_bundleObjects = new Dictionary<string, Bundle>();

	/// <summary>
	/// Pending background loads, kept sorted by ascending priority number so that Update takes
	/// index 0 first.
	/// </summary>
	private List<BackgroundLoadRequest> m_backgroundLoadRequestQueue = new List<BackgroundLoadRequest>();
	/// <summary>
	/// Named bundle groups read from the XML config; triggers refer to them by name.
	/// </summary>
	private Dictionary<string, BackgroundLoadGroup> m_triggerGroups = new Dictionary<string, BackgroundLoadGroup>();
	/// <summary>
	/// Named triggers from the XML config, each expanding into a set of background load requests.
	/// </summary>
	private Dictionary<string, BackgroundLoadTrigger> m_triggers = new Dictionary<string, BackgroundLoadTrigger>();

	/// <summary>
	/// Maps an instance id, the third argument of TransitionToSceneBundles, to extra bundle ids
	/// that must load with it; an entry "skip" suppresses the load.
	/// </summary>
	private Dictionary<string, List<string>> m_sceneNameToAdditionalBundlesToLoadDictionary = new Dictionary<string, List<string>>();

	/// <summary>
	/// Foreground downloads run at high thread priority and prefetches below normal; state changes
	/// switch a running download between the two.
	/// </summary>
	private const ThreadPriority LOADING_THREAD_PRIORITY = ThreadPriority.High;
	private const ThreadPriority BACKGROUND_THREAD_PRIORITY = ThreadPriority.BelowNormal;
	/// <summary>
	/// Update starts a new background load only while fewer than this many bundles are background
	/// loading.
	/// </summary>
	private const int MAX_SIMULTANEOUS_BACKGROUND_LOADS = 2;

	/// <summary>
	/// Lifecycle of one bundle's download; every transition goes through Bundle.ChangeState.
	/// </summary>
	private enum BundleState
	{
		Unloaded,
		Loading,
		BackgroundLoading,
		Loaded
	}

	/// <summary>
	/// One downloadable asset bundle plus its patch bundles. Each public operation is applied to
	/// the patches first and then to the bundle itself, so a patched bundle counts as loaded only
	/// when all of its parts are.
	/// </summary>
	private class Bundle
	{
		/// <summary>
		/// The download handle. It is set when a load starts and is disposed and cleared when the
		/// bundle returns to Unloaded.
		/// </summary>
		protected WWW m_www;
		protected BundleState m_bundleState;

		protected string m_path = string.Empty;
		protected string m_parent = string.Empty;
		protected string m_id = string.Empty;

		/// <summary>
		/// Passed to both the cache check and the download, so raising it makes a cached copy of an
		/// older version miss.
		/// </summary>
		protected int m_bundleversion = 1;

		protected List<Bundle> m_patchBundles = new List<Bundle>();

		/// <summary>
		/// -1 means not yet set. The start time is recorded on the first successful start and kept
		/// across later reloads, so LoadDurationInSeconds reports the first load.
		/// </summary>
		protected float m_loadStartTime = -1;		// In seconds since startup
		protected float m_loadEndTime = -1;		// In seconds since startup

		public Bundle (string path, string id, int version)
		{
			m_path = path;
			m_bundleversion = version;
			m_id = id;
		}

        public Bundle(string parent, string id, string path, int version)
        {
            m_parent = parent;
            m_path = path;
            m_bundleversion = version;
            m_id = id;
        }

        /// <summary>
        /// Null until the download has finished without error.
        /// </summary>
        protected AssetBundle Assets
		{
			get
			{
				if (m_www == null)
					return null;
				if (m_www.isDone == false)
					return null;
				if (m_www.error != null)
					return null;
				return m_www.assetBundle;
			}
		}

		/// <summary>
		/// Requests a foreground load; the transition rules leave a bundle that is already loading
		/// or loaded as it is.
		/// </summary>
		public void Load()
		{
			foreach (Bundle b in m_patchBundles)
			{
				b.Load ();
			}

			ChangeState( BundleState.Loading );
		}

		/// <summary>
		/// A bundle that is still downloading in the foreground is moved to background loading
		/// instead of being dropped.
		/// </summary>
		public void Unload()
		{
			foreach (Bundle b in m_patchBundles)
			{
				b.Unload ();
			}

			ChangeState( BundleState.Unloaded );
		}

		/// <summary>
		/// The request is ignored for a bundle whose version is already cached.
		/// </summary>
		public void BackgroundLoad()
		{
			foreach (Bundle b in m_patchBundles)
			{
				b.BackgroundLoad ();
			}

			ChangeState( BundleState.BackgroundLoading );
		}

		/// <summary>
		/// Central dispatch. Each ChangeStateFrom method ignores targets it does not allow, so
		/// callers may request any state without checking first.
		/// </summary>
		private void ChangeState(BundleState newState)
		{
			if ( m_bundleState == newState )
			{
				return;
			}

			switch ( m_bundleState )
			{
				case BundleState.Unloaded:
					ChangeStateFromUnloadedTo( newState );
					break;
				case BundleState.Loading:
					ChangeStateFromLoadingTo( newState );
					break;
				case BundleState.BackgroundLoading:
					ChangeStateFromBackgroundLoadingTo( newState );
					break;
				case BundleState.Loaded:
					ChangeStateFromLoadedTo( newState );
					break;
			}
		}

		/// <summary>
		/// Unloaded accepts only Loading or BackgroundLoading. If the cache-or-download call
		/// returns null or throws, the state stays Unloaded and only a log entry is left.
		/// </summary>
		private void ChangeStateFromUnloadedTo( BundleState newState)
		{
			if ( m_bundleState == newState )
			{
				return;
			}

			if ( (newState != BundleState.Loading) && ( newState != BundleState.BackgroundLoading ) )
			{
				return;
			}

			// A cached bundle needs no prefetch, so background requests for it end here.
			if ( (newState == BundleState.BackgroundLoading) && (IsCached == true) )
			{
				return;
			}

			if ( m_www != null )
			{
				Debug.LogError("Logic error! - WWW object should be null");
			}

			try {
				Debug.Log ("loading bundle from: " + Path);

				m_www = WWW.LoadFromCacheOrDownload(Path, Version);
				
				if ( m_www != null )
				{
					m_bundleState = newState;

					if ( m_bundleState == BundleState.Loading )
					{
	       				m_www.threadPriority = LOADING_THREAD_PRIORITY;
					}
					else
					{
						m_www.threadPriority = BACKGROUND_THREAD_PRIORITY;
					}

					// Only the first start is stamped; a reload keeps the original start and end
					// times.
					if ( m_loadStartTime == -1 )
					{
						m_loadStartTime = Time.realtimeSinceStartup;
						m_loadEndTime = -1;
					}
				}
				else
				{
					Debug.Log ("Failed to load asset bundle: " + Path);
				}
			} catch (Exception exception) {
				Debug.LogError("There was an exception while loading an Asset Bundle.\n" +
					"Exception Text:\n" + exception.Message);
			}
		}

		/// <summary>
		/// Loading can be demoted to BackgroundLoading, finished to Loaded with the end time
		/// stamped, or dropped to Unloaded.
		/// </summary>
		private void ChangeStateFromLoadingTo( BundleState newState)
		{
			if ( m_bundleState == newState )
			{
				return;
			}

			if ( (newState != BundleState.BackgroundLoading) && ( newState != BundleState.Loaded ) && (newState != BundleState.Unloaded) )
			{
				return;
			}
			
			if ( m_www == null )
			{
				Debug.LogError("Logic error! - WWW object should not be null");
			}

			// Demotion keeps the same download and only lowers its thread priority.
			if ( newState == BundleState.BackgroundLoading )
			{
				m_bundleState = newState;
				
				m_www.threadPriority = BACKGROUND_THREAD_PRIORITY;
			}
			else if ( newState == BundleState.Loaded )
			{
				if ( m_www.isDone == false)
				{
					Debug.LogError("Logic error! - Changing from loading to loaded but load isn't actually finished!");
				}
			
				m_bundleState = newState;

				if ( m_loadEndTime == -1 )
				{
					m_loadEndTime = Time.realtimeSinceStartup;
				}
			}
			else if ( newState == BundleState.Unloaded )
			{
				// If we aren't done loading the bundle, just
				// move over to the Background loading state	

				if ( IsCached == false && m_www.isDone == false )
				{
					newState = BundleState.BackgroundLoading;
					m_bundleState = newState;
					m_www.threadPriority = BACKGROUND_THREAD_PRIORITY;
				}
				else
				{
					// The download is finished or the version is cached. Unload(false) releases
					// the bundle but keeps objects already loaded from it, and then the WWW is
					// freed.
					m_bundleState = newState;
					
					if ( m_www != null )
					{
						if ( m_www.assetBundle != null )
						{
							m_www.assetBundle.Unload(false);
						}
						m_www.Dispose();
						m_www = null;	
					}
				}

			}
		}

		/// <summary>
		/// BackgroundLoading can be promoted to Loading or finished to Loaded. It drops to Unloaded
		/// only once the download is done; an Unload request made mid-download is ignored, so the
		/// prefetch keeps running.
		/// </summary>
		private void ChangeStateFromBackgroundLoadingTo( BundleState newState)
		{
			if ( m_bundleState == newState )
			{
				return;
			}

			// A finished download may also drop to Unloaded, as a failed one does.
			if ( (newState != BundleState.Loading) && ( newState != BundleState.Loaded ) && ( (newState != BundleState.Unloaded) || (m_www.isDone == false) ) )
			{
				return;
			}
			
			if ( m_www == null )
			{
				Debug.LogError("Logic error! - WWW object should not be null");
			}

			// Promotion reuses the running download and raises its priority.
			if ( newState == BundleState.Loading )
			{
				m_bundleState = newState;
				
	       		m_www.threadPriority = LOADING_THREAD_PRIORITY;
			}
			else if ( newState == BundleState.Loaded )
			{
				if ( m_www.isDone == false)
				{
					Debug.LogError("Logic error! - Changing from background loading to loaded but load isn't actually finished!");
				}

				m_bundleState = newState;

				if ( m_loadEndTime == -1 )
				{
					m_loadEndTime = Time.realtimeSinceStartup;
				}
				
				// A finished prefetch is released at once. Unload passes from Loaded to Unloaded
				// and frees the WWW, so the bundle ends Unloaded with its data in the cache for a
				// later Load.
				Unload();
			}
			else if ( newState == BundleState.Unloaded )
			{
				m_bundleState = newState;
				m_www.Dispose();
				m_www = null;
			}
		}

		/// <summary>
		/// Loaded accepts only Unloaded.
		/// </summary>
		private void ChangeStateFromLoadedTo( BundleState newState)
		{
			if ( m_bundleState == newState )
			{
				return;
			}

			if ( newState != BundleState.Unloaded )
			{
				return;
			}
			
			if ( m_www == null )
			{
				Debug.LogError("Logic error! - WWW object should not be null");
			}

			if ( newState != BundleState.Unloaded )
			{
				Debug.LogError("Logic error! - Invalid state");					
			}

			if ( newState == BundleState.Unloaded )
			{
				m_bundleState = newState;
				
				if ( m_www != null )
				{
					if ( m_www.assetBundle != null )
					{
						m_www.assetBundle.Unload(false);
					}
					m_www.Dispose();
					m_www = null;	
				}
			}
		}

		/// <summary>
		/// Polled through the service Update. Patches are updated only through their parent,
		/// because they are not entries in the service's table.
		/// </summary>
		public void Update()
		{
			foreach (Bundle b in m_patchBundles)
			{
				b.Update ();
			}

			// Completion is detected here rather than in the state methods: a finished download
			// moves to Loaded, or moves to Unloaded if it finished with an error.
			if ( (m_bundleState == BundleState.Loading) || (m_bundleState == BundleState.BackgroundLoading) )
			{
				if ( m_www != null )
				{
					if ( m_www.isDone == true )
					{
						if ( m_www.error != null )
						{
							Debug.LogError("Bundle finished loading but there was an error!!!!:" + m_www.error + " Path:" + m_path);
							// A failed download drops the bundle back to Unloaded, so IsLoaded
							// stays false.
							ChangeState(BundleState.Unloaded);
						}
						else
						{
							ChangeState(BundleState.Loaded);
						}
					}
				}
			}
		}

		/// <summary>
		/// Searches each patch in path order first. It then tries this bundle under the id-prefixed
		/// name, then the bare name, then "resources/" plus the name. For example, id "audio/" and
		/// name "hit" try "audio/hit", "hit" and "resources/hit". The result is null while the
		/// download is unfinished.
		/// </summary>
		public UnityEngine.Object LoadResource(string name, Type type)
		{
			// Search through patch bundles first
			foreach ( Bundle b in m_patchBundles )
			{
				UnityEngine.Object obj = b.LoadResource (name, type);
				if (obj != null)
					return obj;
			}

			if ( Assets != null )
			{
				if ( Assets.Contains(m_id + name) )
				{
					return Assets.LoadAsset(m_id + name, type);
				}
				else if ( Assets.Contains( name ) )
				{
					return Assets.LoadAsset(name, type);
				}
				else if ( Assets.Contains( "resources/" + name ) )
				{
					return Assets.LoadAsset( "resources/" + name, type );
				}
			}

			return null;
		}

		/// <summary>
		/// Patches are de-duplicated by path and kept sorted by path, which fixes the order in
		/// which LoadResource searches them.
		/// </summary>
		public void AddPatch(Bundle b)
		{
			if (m_patchBundles.Find(delegate(Bundle bundle) { return bundle.Path == b.Path; } ) == null) {
				m_patchBundles.Add (b);
				m_patchBundles.Sort (SortPatches);
			}
		}

		private int SortPatches(Bundle b1, Bundle b2) {
			return String.Compare (b1.Path, b2.Path);
		}

		public int Version
		{
			get{ return m_bundleversion; }
		}

		public string Path
		{
			get{ return m_path; }
			set {m_path = value;}
		}

		public string Parent
		{
			get{ return m_parent; }
			set {m_parent = value;}
		}

		/// <summary>
		/// True only when this bundle and every patch have reached Loaded.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				foreach ( Bundle b in m_patchBundles )
				{
					if ( b.IsLoaded == false )
						return false;
				}
				return m_bundleState == BundleState.Loaded;
			}
		}

		/// <summary>
		/// True if this bundle or any of its patches is loading in the foreground.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				foreach ( Bundle b in m_patchBundles )
				{
					if ( b.IsLoading == true )
						return true;
				}
				return m_bundleState == BundleState.Loading;
 			}
		}
		
		public bool IsBackgroundLoading
		{
			get
			{
				foreach ( Bundle b in m_patchBundles )
				{
					if ( b.IsBackgroundLoading == true )
						return true;
				}
				return m_bundleState == BundleState.BackgroundLoading;
			}
		}

		/// <summary>
		/// Averages this bundle and its patches, each counted from 0 to 1; a finished download
		/// counts 1 and a missing WWW counts 0. Example: one patch at 0.5 and a finished own
		/// download give (0.5 + 1) / 2 = 0.75.
		/// </summary>
		public float Progress
		{
			get
			{
				float p = 0f;
				
				foreach ( Bundle b in m_patchBundles )
				{
					p += b.Progress;
				}

				if ( m_www != null )
				{
					if ( m_www.isDone )
						p += 1;
					else
						p += m_www.progress;
				}
				
				return p / (m_patchBundles.Count + 1);
			}
		}

		/// <summary>
		/// Asks Unity's cache whether this exact path and version are stored.
		/// </summary>
		public bool IsCached
		{
			get
			{
				return Caching.IsVersionCached(Path, Version);
			}
		}

		public List<Bundle> PatchBundles
		{
			get{ return m_patchBundles; }
		}

		/// <summary>
		/// Zero until both the start and the end timestamps have been set.
		/// </summary>
		public float LoadDurationInSeconds
		{
			get
			{
				if ( (m_loadStartTime != -1) && (m_loadEndTime != -1) )
				{
					return m_loadEndTime - m_loadStartTime;
				}
				else
				{
					return 0f;
				}
			}
		}
	}

	/// <summary>
	/// One queued background load; lower Priority numbers are started first.
	/// </summary>
	private class BackgroundLoadRequest
	{
		private string m_path;
		public int m_priority;

		public BackgroundLoadRequest(string path, int priority)
		{
			m_path = path;
			m_priority = priority;
		}

		public string Path
		{
			get{ return m_path; }
		}

		public int Priority
		{
			get{ return m_priority; }
			set{ m_priority = value; }
		}
	};

	/// <summary>
	/// A named trigger that lists bundles directly and through shared groups.
	/// </summary>
	private class BackgroundLoadTrigger
	{
		private string m_triggerName;
		private Dictionary<string, BackgroundLoadGroup> m_groupsToLoad;
		private Dictionary<string, BackgroundLoadRequest> m_bundlesToLoad;

		public BackgroundLoadTrigger(string triggerName)
		{
			m_triggerName = triggerName;
			m_groupsToLoad = new Dictionary<string, BackgroundLoadGroup>();
			m_bundlesToLoad = new Dictionary<string, BackgroundLoadRequest>();
		}

		public void AddGroup(BackgroundLoadGroup group)
		{
			if ( m_groupsToLoad.ContainsKey( group.Name ) == false )
			{
				m_groupsToLoad.Add( group.Name, group );
			}
		}

		/// <summary>
		/// A repeated path is ignored, so the first priority given for it wins. A warning is logged
		/// for a path without the trailing slash that bundle ids carry.
		/// </summary>
		public void AddBundle(string bundlePath, int priority)
		{
			if ( m_bundlesToLoad.ContainsKey( bundlePath ) == false )
			{
				if ( bundlePath.EndsWith("/") == false )
				{
					Debug.LogWarning("BackgroundLoadTrigger.AddBundle() bundle name doesn't end with a forward slash!  Should be [" + bundlePath + "/] for trigger [" + m_triggerName + "]");
				}
				m_bundlesToLoad.Add( bundlePath, new BackgroundLoadRequest( bundlePath, priority) );
			}
		}

		/// <summary>
		/// Builds a fresh list on every read, with group entries first and direct entries after
		/// them. Only the first request per path is kept, so a group's priority beats the trigger's
		/// own entry for the same bundle.
		/// </summary>
		public List<BackgroundLoadRequest> BundlesToLoad
		{
			get
			{
				Dictionary<string, BackgroundLoadRequest> resultSet = new Dictionary<string, BackgroundLoadRequest>();
				List<BackgroundLoadRequest> outputList = new List<BackgroundLoadRequest>();
				
				foreach (BackgroundLoadGroup g in m_groupsToLoad.Values)
				{
					foreach (BackgroundLoadRequest b in g.BundlesToLoad.Values)
					{
						if ( resultSet.ContainsKey(b.Path) == false )
						{
							resultSet.Add(b.Path, b);
							outputList.Add(b);
						}
					}
				}
				
				foreach (BackgroundLoadRequest b in m_bundlesToLoad.Values)
				{
					if ( resultSet.ContainsKey(b.Path) == false )
					{
						resultSet.Add(b.Path, b);
						outputList.Add(b);
					}
				}
				
				return outputList;
			}
		}
	};

	/// <summary>
	/// A named, reusable set of background load requests that several triggers can share.
	/// </summary>
	private class BackgroundLoadGroup
	{
		private string m_groupName;
		private Dictionary<string, BackgroundLoadRequest> m_bundlesToLoad;

		public BackgroundLoadGroup(string groupName)
		{
			m_groupName = groupName;
			m_bundlesToLoad = new Dictionary<string, BackgroundLoadRequest>();
		}

		public string Name
		{
			get{ return m_groupName; }
		}

		public Dictionary<string, BackgroundLoadRequest> BundlesToLoad
		{
			get{ return m_bundlesToLoad; }
		}

		/// <summary>
		/// A repeated path is ignored, keeping its first priority.
		/// </summary>
		public void AddBundle(string bundlePath, int priority)
		{
			if ( m_bundlesToLoad.ContainsKey( bundlePath ) == false )
			{
				if ( bundlePath.EndsWith("/") == false )
				{
					Debug.LogWarning("BackgroundLoadGroup.AddBundle() bundle name doesn't end with a forward slash!  Should be [" + bundlePath + "/] for group [" + m_groupName  + "]");
				}
				m_bundlesToLoad.Add( bundlePath, new BackgroundLoadRequest( bundlePath, priority) );
			}
		}
	};

    /// <summary>
    /// Bundles for the current episode, scene and instance, chosen by TransitionToSceneBundles.
    /// </summary>
    private Bundle m_episodeBundle = null;
    private Bundle m_sceneBundle = null;
    private Bundle m_instanceBundle = null;
	/// <summary>
	/// Extra bundles tied to the current instance id; null when none are tracked.
	/// </summary>
	private List<Bundle> m_additionalRequiredBundles;
    /// <summary>
    /// Bundles requested by InitStartupBundles; null until that method first runs.
    /// </summary>
    private List<Bundle> m_startupBundles;
    /// <summary>
    /// Ids of the bundles started by the current transition, used by CurrentBundlesProgress; the
    /// list is created by StartNewLoad.
    /// </summary>
    private List<string> m_inProgressBundles;
    private bool m_isInitialized = false;

	private string m_episodeName = string.Empty;
	private string m_sceneName = string.Empty;
	private string m_instanceName = string.Empty;
	/// <summary>
	/// Holds the instance id for which extra bundles were last resolved.
	/// </summary>
	private string m_combinedEpisodeAndSceneID = string.Empty;

    /// <summary>
    /// Builds the bundle table at once. Any exception is swallowed, which leaves IsInitialized
    /// false and the table possibly only partly filled.
    /// </summary>
    public Service_BundleLoader()
    {
        try
        {
            enumerateBundles();
        }
        catch
        {
        }
    }

	public bool IsInitialized
	{
		get{ return m_isInitialized; }
	}

    /// <summary>
    /// Searches the instance, episode and scene bundles, then the extra bundles, then the startup
    /// bundles. The first non-null result wins, and null is returned if none of them has the asset.
    /// </summary>
    public UnityEngine.Object LoadSharedResource( string name, Type type )
    {
        UnityEngine.Object result = null;

        if (m_instanceBundle != null)
        {
            result = m_instanceBundle.LoadResource(name, type);
            if (result != null)
                return result;
        }


        if (m_episodeBundle != null)
        {
            result = m_episodeBundle.LoadResource(name, type);
            if (result != null)
                return result;
        }

		if ( m_sceneBundle != null )
		{
			result = m_sceneBundle.LoadResource( name, type );
			if ( result != null )
				return result;
		}

		if ( m_additionalRequiredBundles != null )
		{
			foreach (Bundle b in m_additionalRequiredBundles )
			{
				result = b.LoadResource(name, type);
				if (result != null)
					return result;
			}
		}

        if (m_startupBundles != null)
        {
            foreach (Bundle b in m_startupBundles)
            {
                result = b.LoadResource(name, type);
                if (result != null)
                    return result;
            }
        }

        return result;
    }

    /// <summary>
    /// Averages progress over the bundles that are loading or loaded; returns 0 when there are
    /// none.
    /// </summary>
    public float Progress
    {
        get{ 
			float count = 0 ;
			float total = 0;
			foreach ( string key in m_bundleObjects.Keys )
			{
				if ( m_bundleObjects[key].IsLoading || m_bundleObjects[key].IsLoaded )
				{
					total += m_bundleObjects[key].Progress;
					count++;
				}
			}
			if ( count > 0 )
			{
				return total / count;
			}
			return 0; 
		}
    }

    /// <summary>
    /// Returns 1 when no startup list exists yet, and 0 when one exists but nothing in it is
    /// loading or loaded.
    /// </summary>
    public float StartupBundlesProgress
    {
        get
        {
            float count = 0;
            float total = 0;
            if (m_startupBundles != null)
            {
                foreach (Bundle b in m_startupBundles)
                {
                    if (b.IsLoading || b.IsLoaded)
                    {
                        total += b.Progress;
                        count++;
                    }
                }
                if (count > 0)
                {
                    return total / count;
                }
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Returns 1 before StartNewLoad has ever run, and skips ids that are not in the table.
    /// Example: two tracked bundles at 0.2 and 0.6 give 0.4.
    /// </summary>
    public float CurrentBundlesProgress
    {
        get
        {
            float count = 0;
            float total = 0;
            if (m_inProgressBundles != null)
            {
                foreach (string s in m_inProgressBundles)
                {
                    if (m_bundleObjects.ContainsKey(s))
                    {
                        total += m_bundleObjects[s].Progress;
                        count++;
                    }
                }
                if (count > 0)
                {
                    return total / count;
                }
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// Must run before TransitionToSceneBundles, which appends to this list without creating it.
    /// </summary>
    public void StartNewLoad()
    {
        if (m_inProgressBundles == null)
        {
            m_inProgressBundles = new List<string>();
        }

        m_inProgressBundles.Clear();
    }

    /// <summary>
    /// Parses the manifest with one bundle per line, optionally followed by "= version" (default
    /// 1). Example: "Audio.Clues.unity3d = 3" gives version 3 and path "Audio.Clues.unity3d". Its
    /// id, "audio/clues/", is the text up to the last dot with dots turned to slashes and
    /// lower-cased. A non-numeric version makes Int32.Parse throw.
    /// </summary>
    public void enumerateBundles()
    {
        List<Bundle> patches = new List<Bundle>();
		string[] lines = myLevelManager.bundleList.Split(new char[]{'\n', '\t','\r'}, StringSplitOptions.RemoveEmptyEntries );
		List<string> result = new List<string>(lines);
		
		foreach (string s in result)
		{
			var equalsLoc = s.LastIndexOf(  "=" );
			var version = 1; //default version
			var path = s;
			
			// An '=' at index 0 is not treated as a version separator, so the whole line stays the
			// path.
			if ( equalsLoc > 0 )
			{
				var tmploc = equalsLoc;
				
				//scan forward for version number
				while ((s[tmploc] == ' ' || s[tmploc] == '=')
				       && tmploc < s.Length - 1)
				{
					tmploc++;
				}
				version = Int32.Parse(s.Substring( tmploc ) );
				
				//scan backwards for the actual path
				while ((s[equalsLoc] == ' ' || s[equalsLoc] == '=')
				       && equalsLoc > 0)
				{
					equalsLoc--;
				}
				
				path = s.Substring( 0 , equalsLoc + 1);
			}

            // The download URL is Main's server URL and bundle path followed by the manifest path.
            string fullpath = Main.BundleServerURL + Main.BundlePath + path;
		
			string id = path.Substring( 0, path.LastIndexOf(".") + 1 );
			id = id.Replace(".", "/");
            id = id.ToLower();
			//Add it to list

            if (id.Length > 8 && (id.Substring(0, 8).ToLower()) == "patches/")
            {
                // Ids starting with "patches/" are set aside and attached after the loop, so a
                // patch may come before its parent in the manifest. The parent id is cut from the
                // id after that eight-character prefix.
                string parentID = id.Substring(8, path.LastIndexOf("/") - 7);
                Debug.Log("Found a patch! " + id + ", belonging to " + parentID);
                patches.Add(new Bundle(parentID, id, fullpath, version));

            }
            else if ( m_bundleObjects.ContainsKey( id ) == false )
            {
                // When an id repeats, the first entry is kept.
                m_bundleObjects.Add( id, new Bundle(fullpath, id, version) );
            }
		}

        //build list of what patches belong to
        foreach (Bundle patch in patches)
        {
            // A patch whose parent id is not in the table is logged and dropped.
            if (m_bundleObjects.ContainsKey(patch.Parent))
            {
                m_bundleObjects[patch.Parent].AddPatch(patch);
                Debug.Log("Applying a patch! " + patch.Path +", belonging to " + patch.Parent);
          
            }
            else
            {
                Debug.Log("Unable to apply a patch! " + patch.Path + ", belonging to " + patch.Parent);            
            }
        }
		
		// Reached only when the whole manifest parsed without throwing.
		m_isInitialized = true;
    }
	
    /// <summary>
    /// Each line names a file inside a bundle, and its bundle id is the text up to and including
    /// the last slash, lower-cased, so "Prefabs/Hero" gives "prefabs/". Found bundles start a
    /// foreground load at once and unknown ones are warned about and skipped. Repeated calls append
    /// to the list without de-duplication.
    /// </summary>
    public void InitStartupBundles(string text)
    {
        if (m_startupBundles == null)
        {
            m_startupBundles = new List<Bundle>();
        }
	
		string[] lines = text.Split(new char[]{'\n', '\t','\r'}, StringSplitOptions.RemoveEmptyEntries );
		List<string> result = new List<string>(lines);
		
		Bundle b = null;
		string id = String.Empty;
		foreach (string s in result)
		{
			id = s.Substring( 0, s.LastIndexOf( "/" ) + 1 ).ToLower();
			if ( m_bundleObjects.TryGetValue(id, out b) == false )
			{
				Debug.LogWarning("Bundle '" + s + "' not found!" );
				continue;
			}
			b.Load();
            m_startupBundles.Add(b);
        }
       
    }

	private bool m_parsedXML = false;

	/// <summary>
	/// Reads the bundle_loader XML config once. The flag is set before parsing, so a failed parse
	/// is not retried. All groups are read before any trigger, so a trigger can name a group
	/// declared anywhere in the file, and a missing priority defaults to 0.
	/// </summary>
	public void ParseXML()
	{
		if ( m_parsedXML )
		{
			return;
		}
		m_parsedXML = true;

		XmlFile xml = new XmlFile("data/xml/bundle_loader");
		
		GCXmlNode n = xml.root;
		if (n != null)
		{
			{
				List<GCXmlNode> children = n.getChildren("group");
				foreach( GCXmlNode child in children )
				{
					string name = child.getAttribute( "name" );
					
					if ( m_triggerGroups.ContainsKey( name ) == false )
					{
						BackgroundLoadGroup blGroup = new BackgroundLoadGroup( name );
						m_triggerGroups.Add( name, blGroup );
						
						List<GCXmlNode> bundles = child.getChildren("bundle");
						foreach( GCXmlNode bundle in bundles )
						{
							int priority = Convert.ToInt32( bundle.getAttribute( "priority", "0" ) );
							
							blGroup.AddBundle( bundle.getAttribute( "name" ), priority );
						}
					}
					else
					{
						Debug.LogWarning("BundleLoader.ParseXML() Duplicate trigger group found! [" + name + "]");
					}
					
				}
			}
			
			{
				List<GCXmlNode> children = n.getChildren( "trigger" );
				foreach( GCXmlNode child in children )
				{
					string name = child.getAttribute( "name" );

					if ( m_triggers.ContainsKey( name ) == false )
					{
						BackgroundLoadTrigger blTrigger = new BackgroundLoadTrigger( name );
						m_triggers.Add( name, blTrigger);

						{
							List<GCXmlNode> bundles = child.getChildren("bundle");
							foreach( GCXmlNode bundle in bundles )
							{
								int priority = Convert.ToInt32( bundle.getAttribute( "priority", "0" ) );
								
								blTrigger.AddBundle( bundle.getAttribute( "name" ), priority );
							}
						}
						
						{
							List<GCXmlNode> groups = child.getChildren("group");
							foreach( GCXmlNode group in groups )
							{
								string groupName = group.getAttribute("name");
								BackgroundLoadGroup blGroup = null;
								// A trigger naming an unknown group gets a warning and continues
								// without it.
								if ( m_triggerGroups.TryGetValue(groupName, out blGroup ) == true )
								{
									blTrigger.AddGroup(blGroup);	
								}
								else
								{
									Debug.LogWarning("BundleLoader.ParseXML() Failed to find group [" + groupName + "] to add to  trigger [" + name + "]");
								}
							}
						}
					}
					else
					{
						Debug.LogWarning("BundleLoader.ParseXML() Duplicate trigger found! [" + name + "]");
					}
				}
			}

			{
				List<GCXmlNode> children = n.getChildren( "scene" );

				foreach( GCXmlNode child in children )
				{
					string sceneName = child.getAttribute("name");
				
					// Scene elements that share a name append to one list.
					if ( m_sceneNameToAdditionalBundlesToLoadDictionary.ContainsKey(sceneName) == false )
					{
						m_sceneNameToAdditionalBundlesToLoadDictionary.Add(sceneName, new List<string>());
					}

					List<GCXmlNode> bundles = child.getChildren("bundle");

					foreach( GCXmlNode bundle in bundles )
					{
						string bundleName = bundle.getAttribute("name");
						m_sceneNameToAdditionalBundlesToLoadDictionary[sceneName].Add(bundleName);
					}
				}
			}
		}
	}

	/// <summary>
	/// Tries the shared search first, then the bundle whose id equals folder; folder must therefore
	/// be a lower-case id ending in a slash.
	/// </summary>
	public Texture2D requestTexture(string file, string folder)
	{
		Texture2D tex = null;
		tex = LoadSharedResource(file, typeof(Texture2D)) as Texture2D;
		if ( tex != null )
		{
			return tex;
		}
		
		if ( m_bundleObjects.ContainsKey(folder) == true )
		{
			tex = m_bundleObjects[folder].LoadResource( file, typeof(Texture2D) ) as Texture2D;
			
			if ( tex != null )
			{
				return tex;
			}
		}
		return null;
	}
	
	public MovieTexture requestMovie(string file, string folder)
	{
		MovieTexture movie = null;

		movie = LoadSharedResource(file, typeof(MovieTexture)) as MovieTexture;
		
		if ( movie != null )
		{
			return movie;
		}
		
		if ( m_bundleObjects.ContainsKey(folder) == true )
		{
			movie = m_bundleObjects[folder].LoadResource( file, typeof(MovieTexture) ) as MovieTexture;
			
			if ( movie != null )
			{
				return movie;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Looks only in the bundle keyed "xml/".
	/// </summary>
	public TextAsset requestXml(string file, string bundle)
	{
		if ( m_bundleObjects.ContainsKey("xml/") == true )
		{
			TextAsset xml = m_bundleObjects["xml/"].LoadResource( file, typeof(TextAsset) ) as TextAsset;
			
			if ( xml != null )
			{
				return xml;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// After the shared search and the named bundle, falls back to the "audio/" bundle.
	/// </summary>
	public AudioClip requestAudioClip(string file, string bundle)
	{
		AudioClip audio = null;
		
		audio = LoadSharedResource(file, typeof(UnityEngine.AudioClip)) as AudioClip;
		if ( audio != null )
		{
			return audio;
		}

		if ( m_bundleObjects.ContainsKey(bundle) == true )
		{
			audio = m_bundleObjects[bundle].LoadResource( file, typeof(AudioClip) ) as AudioClip;
			
			if ( audio != null )
			{
				return audio;
			}
		}

		if( m_bundleObjects.ContainsKey("audio/") == true )
		{
			audio = m_bundleObjects["audio/"].LoadResource( file, typeof(AudioClip) ) as AudioClip;
			
			if ( audio != null )
			{
				return audio;
			}
		}

        return null;
    }

	/// <summary>
	/// After the shared search and the named bundle, falls back to the "prefabs/" bundle.
	/// </summary>
	public GameObject requestPrefab(string file, string bundle)
	{
		GameObject go = null;

        go = LoadSharedResource(file, typeof(GameObject)) as GameObject;
        if (go != null)
        {
            return go;
        }
	
		if ( m_bundleObjects.ContainsKey(bundle) == true )
		{
			go = m_bundleObjects[bundle].LoadResource( file, typeof(GameObject) ) as GameObject;
			
			if ( go != null )
			{
				return go;
			}
		}

		if ( m_bundleObjects.ContainsKey("prefabs/") == true )
		{
			go = m_bundleObjects["prefabs/"].LoadResource( file, typeof(GameObject) ) as GameObject;
			
			if ( go != null )
			{
				return go;
			}
		}
		
		return null;
	}

	/// <summary>
	/// The argument is a file path inside a bundle, and the id is derived as in InitStartupBundles;
	/// unknown ids are ignored.
	/// </summary>
	public void LoadAssetBundle(string path)
	{
		string id = path.Substring( 0, path.LastIndexOf( "/" ) + 1 ).ToLower();
		Bundle b = null;
		if ( m_bundleObjects.TryGetValue(id, out b) == false )
		{
			return;
		}
		
		b.Load();
    }	

    /// <summary>
    /// Uses the same id rule and starts a prefetch directly, bypassing the queue and its limits.
    /// </summary>
    internal void BackgroundLoadAssetBundle(string path)
    {
    	string id = path.Substring( 0, path.LastIndexOf( "/" ) + 1 ).ToLower();
    	Bundle b = null;
    	if ( m_bundleObjects.TryGetValue(id, out b) == false )
    	{
    		return;
    	}
    	
    	b.BackgroundLoad();
    }
    
    /// <summary>
    /// Keeps one entry per path, so queuing an existing path only updates its priority. The list is
    /// then sorted ascending, and Update pops the front; priorities 5, 0 and 2 become 0, 2 and 5.
    /// List.Sort is unstable, so equal priorities have no fixed order.
    /// </summary>
    public void QueueBackgroundLoadAssetBundle(string path, int priority)
    {
		BackgroundLoadRequest br = m_backgroundLoadRequestQueue.Find(delegate(BackgroundLoadRequest r ) { return r.Path == path; } );

		if ( br != null )
		{
			if ( br.Priority == priority )
			{
				return;
			}
			
			br.Priority = priority;
		}
		else
		{
    		m_backgroundLoadRequestQueue.Add(new BackgroundLoadRequest(path, priority ));
    	}

		m_backgroundLoadRequestQueue.Sort(delegate(BackgroundLoadRequest r1, BackgroundLoadRequest r2 ) { return r1.m_priority.CompareTo(r2.m_priority); } );
    }

	/// <summary>
	/// Relies on ParseXML having loaded the triggers; an unknown name does nothing.
	/// </summary>
	public void QueueBackgroundLoadAssetBundlesForTrigger(string triggerName)
	{
		BackgroundLoadTrigger blTrigger = null;
		if ( m_triggers.TryGetValue(triggerName, out blTrigger) == false )
		{
			return;
		}
		
		string bundleList = string.Empty;
		foreach ( BackgroundLoadRequest b in blTrigger.BundlesToLoad)
		{
			QueueBackgroundLoadAssetBundle( b.Path, b.Priority );
			bundleList += "\n           - " + b.Path;
		}
	}

    /// <summary>
    /// Each slot changes only when its id differs from the last one seen. The old bundle is
    /// unloaded, and a foreground download that is still running continues in the background. The
    /// new bundle is looked up by id, loaded and added to the in-progress list, and an id absent
    /// from the table leaves the slot null.
    /// </summary>
    public void TransitionToSceneBundles(string episodeID, string sceneID, string instanceID)
    {
        
        string episodeName = episodeID;
        string sceneName = sceneID;
        string instanceName = instanceID;

		if ( episodeName != m_episodeName)
		{
			if ( m_episodeBundle != null )
				m_episodeBundle.Unload();
			m_episodeBundle = null;
			m_episodeName = episodeName;
			if (m_bundleObjects.ContainsKey(m_episodeName)==true )
			{
				m_episodeBundle = m_bundleObjects[m_episodeName];
				m_episodeBundle.Load();

				m_inProgressBundles.Add(m_episodeName);
			}
		}
		
		if ( sceneName != m_sceneName)
		{
			if ( m_sceneBundle != null )
				m_sceneBundle.Unload();
			m_sceneBundle = null;
			m_sceneName = sceneName;
			if (m_bundleObjects.ContainsKey(m_sceneName)==true )
			{
				m_sceneBundle = m_bundleObjects[m_sceneName];
				m_sceneBundle.Load();

				m_inProgressBundles.Add(m_sceneName);
			}			
		}
		
		if ( instanceName != m_instanceName)
		{
			if ( m_instanceBundle != null )
				m_instanceBundle.Unload();
			m_instanceBundle = null;
			m_instanceName = instanceName;
			if (m_bundleObjects.ContainsKey(m_instanceName)==true )
			{
				m_instanceBundle = m_bundleObjects[m_instanceName];
				m_instanceBundle.Load();

				m_inProgressBundles.Add(m_instanceName);
			}			
		}

		// Extra bundles are keyed by the instance id alone.
		string combinedEpisodeAndSceneName = instanceID;

		// if this is a new combination, then we need to load any associated bundles (ie clue audio)
		if ( combinedEpisodeAndSceneName != m_combinedEpisodeAndSceneID )
		{
            List<Bundle> unloadableBundles = new List<Bundle>();
            List<Bundle> additionalLoadableBundles = new List<Bundle>();

			m_combinedEpisodeAndSceneID = combinedEpisodeAndSceneName;

			// Save anything off that we need to unload
			if ( m_additionalRequiredBundles != null )
			{
				// Every current extra bundle starts as a candidate for unloading.
				foreach (Bundle b in m_additionalRequiredBundles)
				{
					if ( unloadableBundles.Contains( b ) == false)
						unloadableBundles.Add( b );
				}
				
				m_additionalRequiredBundles.Clear();
				m_additionalRequiredBundles = null;
			}

			bool skipLoad = false;

			List<string> additionalBundlesToLoad = null;
			if ( m_sceneNameToAdditionalBundlesToLoadDictionary.TryGetValue(m_combinedEpisodeAndSceneID, out additionalBundlesToLoad ) )
			{
				foreach (string bundleToLoad in additionalBundlesToLoad )
				{
					// "skip" ends reading the list and suppresses the load step. Entries before it
					// are still spared from unloading, but they are no longer tracked as extra
					// bundles.
					if ( bundleToLoad == "skip" )
					{
						skipLoad = true;
						break;
					}

					Bundle b = null;
					if ( m_bundleObjects.TryGetValue( bundleToLoad, out b ) )
					{
						// A bundle that is still needed is kept rather than unloaded and reloaded.
						if ( unloadableBundles.Contains( b ) == true )
	                   {
	                        unloadableBundles.Remove(b);
	                    }

						if ( additionalLoadableBundles.Contains( b ) == false )
	                    {
	                        additionalLoadableBundles.Add(b);
	                    }
					}
				}
			}
            
            foreach (Bundle b in unloadableBundles)
            {
                b.Unload();
            }

			if ( skipLoad == false )
			{
				if ( additionalLoadableBundles.Count > 0  )
				{
					m_additionalRequiredBundles = new List<Bundle>();
					
					foreach (Bundle b in additionalLoadableBundles )
					{
						m_additionalRequiredBundles.Add(b);
						// Calling Load on a bundle that is still loaded changes nothing, because
						// Loaded ignores a Loading request.
						b.Load();
					}
				}
				else
				{
					// Reached when the instance has no entry or none of its ids matched a bundle.
					Debug.LogWarning("No additional bundles were flagged to be loaded for scene:" + m_combinedEpisodeAndSceneID + ". You may get some missing audio clip errors");
				}
			}
		}		
    }

    /// <summary>
    /// Per-frame tick. It advances every bundle and counts foreground and background loads, with
    /// patches counted through their parent's flags. It then starts at most one queued background
    /// load, only while no foreground load is running and fewer than
    /// MAX_SIMULTANEOUS_BACKGROUND_LOADS are in the background.
    /// </summary>
    public void Update()
    {
        int numLoadingBundles = 0;
		int numBackgroundLoadingBundles = 0;
        Bundle b;

        foreach (KeyValuePair<string, Bundle> kvp in m_bundleObjects)
        {
			b = kvp.Value;
            b.Update();
			if ( b.IsLoading )
				numLoadingBundles++;
			if ( b.IsBackgroundLoading )
				numBackgroundLoadingBundles++;
		}

		// Try to background load next item in background queue
		if ( ( m_backgroundLoadRequestQueue.Count > 0 ) && 
			 ( numLoadingBundles <= 0 ) && 
			 ( numBackgroundLoadingBundles < MAX_SIMULTANEOUS_BACKGROUND_LOADS )
			 )
		{
			// The request is removed even when its path matches no bundle or the bundle is already
			// cached; in that case nothing starts.
			BackgroundLoadRequest req = m_backgroundLoadRequestQueue[0];
			m_backgroundLoadRequestQueue.RemoveAt(0);
			BackgroundLoadAssetBundle(req.Path);
		}
    }

	/// <summary>
	/// Unloads every bundle and clears the slots and the extra list; the startup list and the
	/// queued background requests are kept.
	/// </summary>
	public void ClearBundles()
	{
		foreach (KeyValuePair<string, Bundle> kvp in m_bundleObjects)
        {
            kvp.Value.Unload();
        }
        
        if ( m_episodeBundle != null )
			m_episodeBundle.Unload();
		m_episodeBundle = null;
        
        if ( m_sceneBundle != null )
			m_sceneBundle.Unload();
		m_sceneBundle = null;
		
		if ( m_instanceBundle != null )
			m_instanceBundle.Unload();
		m_instanceBundle = null;
		
		if ( m_additionalRequiredBundles != null )
		{
			m_additionalRequiredBundles.Clear();
			m_additionalRequiredBundles = null;
		}
	}	

    /// <summary>
    /// False while any bundle is loading in the foreground, or while any slot, extra or startup
    /// bundle has not reached Loaded; background loads do not count.
    /// </summary>
    public bool IsDoneLoading()
    {
		foreach (KeyValuePair<string, Bundle> kvp in m_bundleObjects)
        {
            if (kvp.Value.IsLoading)
                return false;
        }
        
        if ( m_episodeBundle != null )
			if ( m_episodeBundle.IsLoaded == false )
				return false;
        
        if ( m_sceneBundle != null )
			if ( m_sceneBundle.IsLoaded == false )
				return false;
		
		if ( m_instanceBundle != null )
			if ( m_instanceBundle.IsLoaded == false )
				return false;
				
		if ( m_additionalRequiredBundles != null )
		{
			foreach (Bundle b in m_additionalRequiredBundles )
			{
				if (!b.IsLoaded)
					return false;
			}
		}

		if (m_startupBundles != null)
        {
			foreach (Bundle b in m_startupBundles)
			{
            	if (b.IsLoaded == false)
                	return false;
			}
        }

        return true;
    }
	
	/// <summary>
	/// Like IsDoneLoading, but checks only the scene slots and the extra bundles.
	/// </summary>
	public bool IsDoneLoadingScenes()
	{
		if (m_episodeBundle != null)
            if (m_episodeBundle.IsLoaded == false)
                return false;
        
        if ( m_sceneBundle != null )
			if ( m_sceneBundle.IsLoaded == false )
				return false;
		
		if ( m_instanceBundle != null )
			if ( m_instanceBundle.IsLoaded == false )
				return false;
				
		if ( m_additionalRequiredBundles != null )
		{
			foreach (Bundle b in m_additionalRequiredBundles )
			{
				if (!b.IsLoaded)
					return false;
			}
		}
				
		return true;
	}
	
	/// <summary>
	/// True when every tracked bundle's path and version are in Unity's cache; an empty slot counts
	/// as cached.
	/// </summary>
	public bool IsSceneCached()
	{
		if (m_episodeBundle != null)
            if (!m_episodeBundle.IsCached)
                return false;
        
        if ( m_sceneBundle != null )
			if ( !m_sceneBundle.IsCached )
				return false;
		
		if ( m_instanceBundle != null )
			if ( !m_instanceBundle.IsCached)
				return false;
				
		if ( m_additionalRequiredBundles != null )
		{
			foreach (Bundle b in m_additionalRequiredBundles )
			{
				if (!b.IsCached)
					return false;
			}
		}
				
		return true;
	}
	

	/// <summary>
	/// Expects a bundle id such as "audio/", not a file path; an unknown id gives false.
	/// </summary>
	public bool IsDoneLoading(String file)
	{
		if (m_bundleObjects.ContainsKey(file) == true)
		{
			return m_bundleObjects[file].IsLoaded;
		}
		return false;
	}

    /// <summary>
    /// Checks every entry without stopping early; an empty list gives true.
    /// </summary>
    public bool IsDoneLoading(List<string> fileList)
    {
        bool done = true;
        foreach (string file in fileList)
        {
            if (!IsDoneLoading(file))
                done = false;
        }

        return done;
    }

    /// <summary>
    /// True when no startup list exists.
    /// </summary>
    public bool IsStartupDoneLoading( )
    {

        if (m_startupBundles != null)
        {
            foreach (Bundle b in m_startupBundles)
            {
                if (b.IsLoaded == false)
                    return false;
            }
        }

        return true;
    }

    public void LogAllCachedBundles()
    {
        string theWholeList = "";

        foreach (KeyValuePair<string, Bundle> kvp in m_bundleObjects)
        {
            if (kvp.Value.IsCached)
            {
                theWholeList += kvp.Key + "\n";
            }
        }

        Debug.LogWarning("CACHED BUNDLES: \n" + theWholeList);
    }

    /// <summary>
    /// Lists each bundle that is loading or loaded together with its progress, a value from 0 to 1.
    /// </summary>
    public void LogAllProgress()
    {
        string theWholeList = "";

        foreach (KeyValuePair<string, Bundle> kvp in m_bundleObjects)
        {
            if (kvp.Value.IsLoading || kvp.Value.IsLoaded)
            {
                theWholeList += kvp.Key + ": " + kvp.Value.Progress + "% \n";
            }
        }

        Debug.Log("Bundle Progress: \n" + theWholeList);
    }
};
