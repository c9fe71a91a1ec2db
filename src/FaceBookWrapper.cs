using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
///  A wrapper around the Facebook features of the game.
/// </summary>
internal class FaceBookWrapper
{
    #region Fields
    /// <summary>
    /// Definition of a login attempt callback.
    /// </summary>
    public delegate void LoginCompleteEvent(bool result);


    /// <summary>
    /// Informations for each call to publish.
    /// </summary>
    private static Dictionary<string, PublishInfo> publishInfos = new Dictionary<string, PublishInfo>();

    /// <summary>
    /// Informations for each application request.
    /// </summary>
    private static Dictionary<string, AppRequest> appRequests = new Dictionary<string, AppRequest>();
    
    public static VoidEvent OnRequestsRecieved;
    
    /// <summary>
    /// Openeed objects from the XML.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> ObjectInfos;

    private static bool m_objectsLoaded = false;
    private static Gui_ActivityBlocker blocker = null;
    private static Service_Loot.LootResult lastGift = null;
    private static string lastAsk = string.Empty;
    private static bool initialized = false;

    public static string FaceBookFirstName = string.Empty;
    public static string UserInfoJson      = string.Empty;
    public static string CurrencyInfoJson  = string.Empty;
    
    /// <summary>
    /// The successfully completed login callback.
    /// </summary>
    public static LoginCompleteEvent onLoginComplete = null;

    private static Inventory.PremiumPurchase lastPurchase = null;

    /// <summary>
    /// Counter for the number of requests waiting for the player.
    /// </summary>
    public static int AppRequestCount { get { return appRequests.Count; } }

    /// <summary>
    /// Location of the CDN for downloading data.
    /// </summary>
    public static string CDNLocation { get { return "https://cdn.example/pendulum/assets/catalog/"; } }

    /// <summary>
    /// The name of the fb app to be using.
    /// </summary>
    public static string AppName { get { return (Debug.isDebugBuild ? "psinttest" : "secretpendulum"); } }

    /// <summary>
    /// Where the invite location originated from.
    /// </summary>
    private static string inviteLocation = string.Empty;
		
    public static bool IsLoggedIn
    {
        get { return false; }
    }

    public static string UserId
    {
        get { return String.Empty; }
    }
    
    /// <summary>
    /// The current access token.
    /// </summary>
    public static string CurrentAccessToken
    {
        get { return String.Empty; }
    }

    /// <summary>
    /// Gets the access token expiry.
    /// </summary>
    /// <value>
    /// The access token expiry.
    /// </value>
    public static DateTime AccessTokenExpiry
    {
        // Returns the current time, so the token always reads as expiring now.
        get { return DateTime.Now; }
    }

    #endregion Fields

    #region Methods
    #region Public
    #region Fields
    /// <summary>
    /// Adds a publish information to be used later.
    /// </summary>
    /// <param name="publishID">identifier of the new publish.</param>
    /// <param name="title">title of the publish.</param>
    /// <param name="caption">key into the localization of the caption.</param>
    /// <param name="description">description key into localization.</param>
    /// <param name="imageurl">Url to the image. </param>
    /// <param name="shortLink">String to be prepended to the url.</param>
    public static void AddPublishInfo( string publishID, string title, string caption, string description, string imageurl, string shortLink )
    {
        PublishInfo info = new PublishInfo();
        info.title = title;
        info.caption = caption;
        info.description = description;
        info.imageurl = imageurl;
        info.shortLink = shortLink;
        
        // Dictionary.Add throws when publishID is already present.
        publishInfos.Add(publishID, info);
    }

    /// <summary>
    /// Adds a request for later use.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    /// <param name="senderId"></param>
    /// <returns></returns>
    public static bool AddAppRequest( string id, string data, string senderId )
    {
        return false;
    }

    /// <summary>
    /// Gets if we're initialized.
    /// </summary>
    public static bool IsInitialized
    {
        get { return initialized; }
    }

    #endregion Fields

    #region Events 

    /// <summary>
    /// Facebook desktop initialization.
    /// </summary>
    public static void Initializer()
    {
    }

    /// <summary>
    /// Initialization callback.
    /// </summary>
    public static void OnInitComplete()
    {
        if(!initialized)
            Debug.Log("Facebook Initialization complete");
    }
		
    #endregion Events 
    #endregion Public

    #region Private 

    /// <summary>
    /// Loading xml for the object ids.
    /// </summary>
    private static void loadOpenGraphObjects()
    {
        if (m_objectsLoaded)
            return;

        ObjectInfos = new Dictionary<string, Dictionary<string, string>>();
        
        XmlFile xmlFile = new XmlFile("data/xml/opengraph");
        if (xmlFile.status)
        {
            Dictionary<string, string> apps;
            
            foreach(GCXmlNode objectNode in xmlFile.root.getChildren("object") )
            {
                apps = new Dictionary<string, string>();
                
                foreach ( GCXmlNode appNode in objectNode.getChildren("appid") )
                    apps.Add( appNode.getAttribute("value"), appNode.text );
                
                ObjectInfos.Add(objectNode.getAttribute("id"), apps);
            }
            
            m_objectsLoaded = true;
        }
    }
    #endregion Private

    #region Desktop Events 
    /// <summary>
    /// Freezes game time while the game view is hidden and restores normal speed when it is shown.
    /// </summary>
    private static void OnHideUnity(bool isGameShown)
    {
        if(!isGameShown)
        { 
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public static void LogOut()
    {
    }

    #endregion Desktop Events 
    public static void SignIn()
    {
        Debug.Log("logging in to facebook");
    }
    
    /// <summary>
    /// Callback for successful login.  Refreshes appropriate data from FB.
    /// </summary>
    private static void loginSuccessful()
    {
        Debug.Log("Logged in. ID: " + UserId);

        // Grant diamonds upon first login.
        if ( myProfileManager.currentProfile != null && myProfileManager.currentProfile.getVar ("facebook_login_diamonds_granted") == 0 )
        {
            myProfileManager.currentProfile.GrantPCurrency((ulong)Constants.DIAMONDS_UPON_INITIAL_FACEBOOK_LOGIN, false);
            myProfileManager.currentProfile.setVar("facebook_login_diamonds_granted", 1);
        }
        
        if ( myProfileManager.currentProfile != null && myProfileManager.currentProfile.UserObject != null )
        {
            myProfileManager.currentProfile.UserObject["serviceId"] = UserId;
        }

        // Fire off the callback.
        if ( onLoginComplete != null )
        {
            onLoginComplete(true);
            // Cleared after firing so each callback is told only once.
            onLoginComplete = null;
        }

        // Main Initialize call.  Get essential data for whole game.
        GetUserInfo();

        // should only happen once and not on login after device token invalidation
        if (!initialized)
        {
            GetCurrencyInfo();
            GetUserPendingRequests();
            initialized = true;
        }
    }
    
    /// <summary>
    /// Failure callback for login.
    /// </summary>
    private static void loginFailed()
    {
        if(onLoginComplete != null)
        {
            onLoginComplete(false);
            onLoginComplete = null;
        }
    }
    #endregion Methods

    #region Messaging
    /// <summary>
    /// Return the id for the given opengraph object
    /// </summary>
    /// <param name="objectID"></param>
    /// <returns></returns>
    public static string GetOpenGraphID( string objectID )
    {
        if ( !m_objectsLoaded )
        {
            loadOpenGraphObjects();
            
            if ( !m_objectsLoaded )
            {
                Debug.LogWarning("Trying to parse opengraph.xml before xml files are loaded!");
                return String.Empty;
            }
        }
        
        if ( ObjectInfos.ContainsKey(objectID) )
        {
            Dictionary<string, string> apps = ObjectInfos[objectID];
            
            if ( apps.ContainsKey(FaceBookWrapper.AppName) )
                return apps[FaceBookWrapper.AppName];
        }
        
        Debug.LogWarning("Could not find a valid OpenGraph ID definition for '" + objectID + "' on app '" + FaceBookWrapper.AppName + "'.");
        return String.Empty;
    }

    /// <summary>
    /// Returns information required to publish for the given id.
    /// </summary>
    /// <param name="publishID"></param>
    /// <returns></returns>
    public static PublishInfo getPublishInfo( string publishID )
    {
        if ( publishInfos.ContainsKey(publishID) )
            return publishInfos[publishID];
        Debug.LogWarning("Cannot find publishInfo for: " + publishID);
        return null;
    }

    /// <summary>
    /// Returns the request object that has the given id.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static AppRequest getAppRequest(string id)
    {
        if ( appRequests.ContainsKey (id) )
            return appRequests[ id ];
        return null;
    }

    /// <summary>
    /// Returns all the stored requests for the player.
    /// </summary>
    /// <returns></returns>
    public static List<AppRequest> getAllAppRequests()
    {
        List<AppRequest> result = new List<AppRequest>();
        
        // for every request see if it has been handled
        foreach ( KeyValuePair<string, AppRequest> request in appRequests )
            result.Add(request.Value);
        
        return result;
    }

    /// <summary>
    /// Handles send of delete and other data cleanup methods.
    /// </summary>
    /// <param name="id"></param>
    public static void DeleteAppRequest(string id)
    { 
    }

    #region GlobalData
    /// <summary>
    /// Calls facebook to get user information.
    /// </summary>
    public static void GetUserInfo()
    {

    }

    /// <summary>
    /// Get the currency info from facebook.
    /// </summary>
    public static void GetCurrencyInfo()
    {
    }

    /// <summary>
    /// Get any outstanding requests for the player.
    /// </summary>
    public static void GetUserPendingRequests()
    {

    }
    #endregion GlobalData

    #region Posting

    public static void PostScore( int score )
    {

    }

    public static void PostMemoryComplete(string memoryID)
    {
    }

    private static void PostLink(string name, string caption, string description, string imageurl, string linkurl, string shortLink)
    { 
    }

    /// <summary>
    /// Returns false only when publishID is unknown. Otherwise the localized strings are handed to
    /// PostLink.
    /// </summary>
    public static bool PostHobComplete( string publishID )
    {
        PublishInfo info = getPublishInfo( publishID );
        if ( info != null )
        {
            string name = Localization.Localize(info.title);
            string caption = Localization.Localize(info.caption);
            string description = Localization.Localize(info.description);
            string imageurl = "http://cdn.example/pendulum/" + info.imageurl;
            string shortLink = Localization.Localize(info.shortLink);
                
            PostLink( name,
                      caption,
                      description,
                      imageurl,
                      "https://apps.facebook.com/" + FaceBookWrapper.AppName + "/",
                      shortLink );
        }
        else
        {
            Debug.Log("Cannot find publishInfo for PostHobComplete: " + publishID);
            return false;
        }
        
        return true;
    }
        
    public static bool PostQuestComplete( string publishID, string QuestID )
    {
        PublishInfo info = getPublishInfo( publishID );
        if ( info != null )
        {
            string name = Localization.Localize(info.title);
            string caption = Localization.Localize(info.caption);
            string description = Localization.Localize(info.description);
            string imageurl = "http://cdn.example/pendulum/" + info.imageurl;
            string shortLink = Localization.Localize(info.shortLink);
			
			// GetQuestData must return data for QuestID, or this throws.
			string questName = Localization.Localize(QuestManager.GetQuestData(QuestID).Name);
			description = description.Replace("[QuestName]", questName);
			
            PostLink( name,
                      caption,
                      description,
                      imageurl,
                      "https://apps.facebook.com/" + FaceBookWrapper.AppName + "/",
                      shortLink );

        }
        else
        {
            Debug.LogError("Cannot find publishInfo for PostQuestComplete: " + publishID);
            return false;
        }
        
        return true;
    }
    #endregion Posting

    #region Inviting

    /// <summary>
    /// Invite a friend into the game.
    /// </summary>
    /// <param name="inviteLocationString"></param>
    public static void InviteFriends(string inviteLocationString)
    {

    }

    #endregion Inviting 

    #region Gifting 
    /// <summary>
    /// Calls out to facebook to generate a gift request.
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="friends"></param>
    /// <param name="exclude"></param>
    public static void SendGift(string itemId, string[] friends, string[] exclude)
    {
    }

    public static void SendAsk(string itemId, string[] friends, string[] exclude)
    {
    }
    #endregion Gifting

    #endregion Messaging
    #region Facebook Blocker
    /// <summary>
    /// Is Internet available?
    /// </summary>
    /// <returns></returns>
    private static bool InternetIsAvailable()
    {
        if ( Application.internetReachability != NetworkReachability.NotReachable )
            return true;
        return false;
    }
    
    /// <summary>
    /// Shows facebook blocker.
    /// </summary>
    public static void ShowFacebookBlocker()
    {
        // The blocker GUI is looked up lazily and cached once found.
        if (blocker == null && GuiManager.current != null)
            blocker = GuiManager.current.getGui("facebook_blocker") as Gui_ActivityBlocker;
        
        if (blocker != null)
            blocker.FadeIn();
    }

    public static void HideFacebookBlocker()
    {
        if (blocker == null && GuiManager.current != null)
            blocker = GuiManager.current.getGui("facebook_blocker") as Gui_ActivityBlocker;
        
        if (blocker != null)
            blocker.FadeOut();
    }
    #endregion Facebook Blocker
}
