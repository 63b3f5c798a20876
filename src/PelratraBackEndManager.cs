/*
 * Wraps the game's PlayFab calls in static methods. Each method stores the caller's success
 * callback in a private static field, hands one of its own handlers to PlayfabManager or
 * PlayFabClientAPI, and on reply copies the result into GameData, BackendGameData,
 * InventoryController or PlayerPrefs before invoking the stored callback. Most data methods first
 * check PlayFabClientAPI.IsClientLoggedIn and return false without sending anything, so a login
 * has to come first. User and publisher data versions are kept in PlayerPrefs, written after
 * successful reads and writes and reset to -1 after a Facebook login. Each operation keeps one
 * callback field, so a second call made before the first reply overwrites it and both replies
 * reach the newer callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;

using PlayFab;
using PlayFab.ClientModels;

using UnityEngine.SocialPlatforms;

using Monetization;
using Rays;

using PlayFabPelratra;

using Characters;

public class PelratraBackEndManager
{
    public static UserAccountInfo backEndUserInfo;
    /// <summary>
    /// Gets the on account information return success.
    /// </summary>
    /// <value>The on account information return success.</value>
    private static Action<GetAccountInfoResult> _onAccountInfoReturnSuccess;

    /// <summary>
    /// Gets the on catalog items recieved.
    /// </summary>
    /// <value>The on catalog items recieved.</value>
    private static Action<GetCatalogItemsResult> _onCatalogItemsRecieved;
    /// <summary>
    /// Gets the on inventory recieved.
    /// </summary>
    /// <value>The on inventory recieved.</value>
    private static Action<GetUserInventoryResult> _onInventoryRecieved;
    /// <summary>
    /// Gets the on title data recived.
    /// </summary>
    /// <value>The on title data recived.</value>
    private static Action<GetTitleDataResult> _onTitleDataRecived;
    /// <summary>
    /// _onUpdateUserDataRecieved is shared by SetUserData and SetUserPublisherData, and
    /// _onUserDataRecieved by GetUserData and GetUserPublisherData, so starting both writes or both
    /// reads together leaves only the later caller's callback stored, and it is invoked for both
    /// replies.
    /// </summary>
    private static Action<UpdateUserDataResult> _onUpdateUserDataRecieved;
    private static Action<GetUserDataResult> _onUserDataRecieved;
    private static Action<LoginResult> _onLoginSucess;
    private static Action<PlayFabError> _onLoginError;
    private static Action<UnlinkIOSDeviceIDResult> _onUnlinkDeviceiOS;
    private static Action<UnlinkAndroidDeviceIDResult> _onUnlinkDeviceAndroid;
    private static Action<LinkFacebookAccountResult> _onLinkFacebookAccountSuccess;
    private static Action<UnlinkCustomIDResult> _onUnlinkCustomID;
    private static Action<UpdateUserTitleDisplayNameResult> _onDisplayNameUpdated;

    /// <summary>
    /// PlayerPrefs keys holding the last data version seen for title user data and for publisher
    /// user data; reads fall back to -1 when nothing has been saved under them.
    /// </summary>
    public const string USER_DATA_VERSION_KEY = "UserDataVersion";
    public const string PUBLISHER_USER_DATA_VERSION_KEY = "UserPublisherDataVersion";

    /// <summary>
    /// Keys of the per-player user data read in OnGetUserDataSuccess and written in SetUserData;
    /// the values travel as decimal integer strings.
    /// </summary>
    public const string GEMS_DATA_KEY = "Gems";
    public const string COINS_DATA_KEY = "Coins";
    public const string MAX_SCORE_DATA_KEY = "MaxScore";
    public const string MAX_DISTANCE_DATA_KEY = "MaxDistance";
    public const string UNLOCKED_WORKBENCHES_KEY = "WorkbencesUnlocked";

    /// <summary>
    /// Title data keys looked up in OnTitleDataRecievedSuccess; a key missing from the reply is
    /// skipped and that part of BackendGameData is not loaded.
    /// </summary>
    private const string GENERAL_DATA_KEY = "GeneralData";
    private const string BASE_CHARACTERS_DATA_KEY = "BaseCharacterData";
    private const string COMMON_CHARACTERS_DATA_KEY = "CommonCharactersData";
    private const string RARE_CHARACTERS_DATA_KEY = "RareCharactersData";
    private const string EPIC_CHARACTERS_DATA_KEY = "EpicCharactersData";
    private const string LEGENDARY_CHARACTERS_DATA_KEY = "LegendaryCharactersData";
    private const string MASTER_CHARACTERS_DATA_KEY = "MasterCharactersData";

    private const string ENDLESS_MODE_GAMEPLAY_DATA_KEY = "EndlessModeGameData";
    private const string STARTER_MISSION_GAMEPLAY_DATA_KEY = "MissionStarterGameData";
    private const string EASY_MISSION_GAMEPLAY_DATA_KEY = "MissionEasyGameData";
    private const string MID_MISSION_GAMEPLAY_DATA_KEY = "MissionMidGameData";
    private const string HARD_MISSION_GAMEPLAY_DATA_KEY = "MissionHardGameData";

    public const string MAX_SCORE_CHARACTER_STAT = "MAX_SCORE_CHARACTER_STAT";
    public const string MAX_DISTANCE_CHARACTER_STAT = "MAX_DISTANCE_CHARACTER_STAT";
    public const string SCORE_FIRST_PLACE_STARS_COUNT = "SCORE_FIRST_PLACE_STARS_COUNT";
    public const string DISTANCE_FIRST_PLACE_STARS_COUNT = "DISTANCE_FIRST_PLACE_STARS_COUNT";

    protected static void OnApiCallError(PlayFabError err)
    {
    }
    public static Action<GetAccountInfoResult> OnAccountInfoReturnSuccess
    {
        get { return _onAccountInfoReturnSuccess; }
        set { _onAccountInfoReturnSuccess = value; }
    }
    /// <summary>
    /// Unlike the other reads there is no login check here; the request uses the PlayFab id that
    /// OnLoginResult saves in GameData, so a login must already have set it.
    /// </summary>
    public static void GetAccountInfo(Action<GetAccountInfoResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        _onAccountInfoReturnSuccess = pSuccessCallback;
       
        PlayfabManager.Instance.GetAccountInfo(GameData.currentGameData.PlayfabUserId, OnInfoAccountReturned, pErrorCallback);
    }
    public static void OnInfoAccountReturned(GetAccountInfoResult pResult)
    {
        // The account info and its title display name are written to GameData before the caller's
        // callback runs, so the callback can already read them from GameData.
        GameData.currentGameData.UserPlayFabInfo = pResult.AccountInfo;
        GameData.currentGameData.DisplayName = pResult.AccountInfo.TitleInfo.DisplayName;
        if (_onAccountInfoReturnSuccess != null)
            _onAccountInfoReturnSuccess(pResult);
    }

    public static Action<GetCatalogItemsResult> OnCatalogItemsRecieved
    {
        get { return _onCatalogItemsRecieved; }
        set { _onCatalogItemsRecieved = value; }
    }
    /// <summary>
    /// Returns false and leaves the stored callback unchanged when not logged in; true only means
    /// the request was sent, not that it succeeded.
    /// </summary>
    public static bool GetCatalogItems(int pCatalogVersion, Action<GetCatalogItemsResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
            return false;

        _onCatalogItemsRecieved = pSuccessCallback;
        PlayfabManager.Instance.GetCatalogItems(pCatalogVersion, OnCatalogItemsRecievedSuccess, pErrorCallback);
        return true;
    }

    public static void OnCatalogItemsRecievedSuccess(GetCatalogItemsResult pResult)
    {
        // Each catalog item's cost is handed to InventoryController, and SaveFromItems runs once
        // after the loop; a catalog of 3 items gives 3 SetItemCost calls and a single save.
        for(int i = 0; i != pResult.Catalog.Count; i++)
        {
            
            InventoryController.Instance.SetItemCost(pResult.Catalog[i]);
        }
        InventoryController.Instance.SaveFromItems();
        if (pResult != null && _onCatalogItemsRecieved != null)
        {
            
            _onCatalogItemsRecieved(pResult);
        }
    }


    public static Action<GetUserInventoryResult> OnInventoryRecieved
    {
        get { return _onInventoryRecieved; }
        set { _onInventoryRecieved=value; }
    }
    public static bool GetUserInventory(Action<GetUserInventoryResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
            return false;

        _onInventoryRecieved = pSuccessCallback;
        // This request goes straight to PlayFabClientAPI rather than through PlayfabManager, and
        // it sets no request options.
        GetUserInventoryRequest request = new GetUserInventoryRequest();
        PlayFabClientAPI.GetUserInventory(request, OnInventoryRecievedCallback, pErrorCallback);
        return true;
    }

    public static void OnInventoryRecievedCallback(GetUserInventoryResult pResult)
    {
        Debug.Log(string.Format("Inventory retrieved. You have {0} items.", pResult.Inventory.Count));
        if(_onInventoryRecieved!=null)
        {
            _onInventoryRecieved(pResult);
        }
    }

    //we use title data to save structured information that will be recieved when playfab title is initialized
    public static Action<GetTitleDataResult> OnTitleDataRecived
    {
        get { return _onTitleDataRecived; }
        set { _onTitleDataRecived = value; }
    }

    //get title data:
    public static void ReadTitleData(Action<GetTitleDataResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        _onTitleDataRecived = pSuccessCallback;
        PlayfabManager.Instance.ReadTitleData(OnTitleDataRecievedSuccess, pErrorCallback);
    }

    //process the dictionary inside of the GetTitleDataResult, and put it in the right class:
    public static void OnTitleDataRecievedSuccess(GetTitleDataResult pResult)
    {
        // Keys are processed in a fixed order: general data, then character data by rarity from
        // Base to Master, then gameplay data per game mode, with the starter mission last. Each
        // call reads only the string stored under its own key.
        if (pResult.Data.ContainsKey(GENERAL_DATA_KEY))
            BackendGameData.Instance.ReadData(pResult.Data[GENERAL_DATA_KEY]);
        
        if (pResult.Data.ContainsKey(BASE_CHARACTERS_DATA_KEY))
            BackendGameData.Instance.ReadData(CharacterType.Base, pResult.Data[BASE_CHARACTERS_DATA_KEY]);
        if (pResult.Data.ContainsKey(COMMON_CHARACTERS_DATA_KEY))
            BackendGameData.Instance.ReadData(CharacterType.Common, pResult.Data[COMMON_CHARACTERS_DATA_KEY]);
        if (pResult.Data.ContainsKey(RARE_CHARACTERS_DATA_KEY))
            BackendGameData.Instance.ReadData(CharacterType.Rare, pResult.Data[RARE_CHARACTERS_DATA_KEY]);
        if (pResult.Data.ContainsKey(EPIC_CHARACTERS_DATA_KEY))
            BackendGameData.Instance.ReadData(CharacterType.Epic, pResult.Data[EPIC_CHARACTERS_DATA_KEY]);
        if (pResult.Data.ContainsKey(LEGENDARY_CHARACTERS_DATA_KEY))
            BackendGameData.Instance.ReadData(CharacterType.Legendary, pResult.Data[LEGENDARY_CHARACTERS_DATA_KEY]);
        if (pResult.Data.ContainsKey(MASTER_CHARACTERS_DATA_KEY))
            BackendGameData.Instance.ReadData(CharacterType.Master, pResult.Data[MASTER_CHARACTERS_DATA_KEY]);
        
        if (pResult.Data.ContainsKey(ENDLESS_MODE_GAMEPLAY_DATA_KEY))
            BackendGameData.Instance.LoadGamePlayData(GameMode.Endless, pResult.Data[ENDLESS_MODE_GAMEPLAY_DATA_KEY]);
        if(pResult.Data.ContainsKey(EASY_MISSION_GAMEPLAY_DATA_KEY))
            BackendGameData.Instance.LoadGamePlayData(GameMode.MissionEasy, pResult.Data[EASY_MISSION_GAMEPLAY_DATA_KEY]);
        if(pResult.Data.ContainsKey(MID_MISSION_GAMEPLAY_DATA_KEY))
            BackendGameData.Instance.LoadGamePlayData(GameMode.MissionMedium, pResult.Data[MID_MISSION_GAMEPLAY_DATA_KEY]);
        if (pResult.Data.ContainsKey(HARD_MISSION_GAMEPLAY_DATA_KEY))
            BackendGameData.Instance.LoadGamePlayData(GameMode.MissionHard, pResult.Data[HARD_MISSION_GAMEPLAY_DATA_KEY]);
        if (pResult.Data.ContainsKey(STARTER_MISSION_GAMEPLAY_DATA_KEY))
            BackendGameData.Instance.LoadGamePlayData(GameMode.MissionStarter, pResult.Data[STARTER_MISSION_GAMEPLAY_DATA_KEY]);
        

        // The caller's callback runs only after every present key has been loaded into
        // BackendGameData.
        if (_onTitleDataRecived != null)
            _onTitleDataRecived(pResult);
        
    }

    public static Action<UpdateUserDataResult> OnUpdateUserDataRecieved
    {
        get { return _onUpdateUserDataRecieved; }
        set { _onUpdateUserDataRecieved = value; }
    }

    public static Action<GetUserDataResult> OnUserDataRecieved
    {
        get { return _onUserDataRecieved; }
        set { _onUserDataRecieved = value; }
    }

    public static bool GetUserPublisherData(Action<GetUserDataResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
            return false;
        _onUserDataRecieved = pSuccessCallback;
        // Sends the publisher data version last saved by this class, or -1 when none was saved
        // yet, together with the PlayFab id set at login.
        PlayfabManager.Instance.GetUserPublisherData(GameData.currentGameData.PlayfabUserId, PlayerPrefs.GetInt(PUBLISHER_USER_DATA_VERSION_KEY, -1), OnGetUserPublisherDataSuccess, pErrorCallback);
        return true;
    }

    private static void OnGetUserPublisherDataSuccess(GetUserDataResult pResult)
    {
        // error starts true and is cleared only when CharactersInventory is present and
        // GameData.ReadCharacterInventory accepts it. Otherwise the saved version is left as it
        // was, so the next read sends the older version again.
        bool error = true;
        string debugString = string.Empty;
        
        if (pResult.Data.ContainsKey("CharactersInventory"))
        {
            if(GameData.ReadCharacterInventory(pResult.Data["CharactersInventory"].Value))
            {
                debugString += "\n Characters Data = " + pResult.Data["CharactersInventory"].Value;
                error = false;
                // With at least 2 unlocked characters, the workbench restriction flag is set to 1
                // in PlayerPrefs and the tutorial is disabled. For example, an account restored
                // with 2 unlocked characters skips the tutorial on this device.
                if (GameData.currentGameData.GetTotalUnlockedCharacters()>= 2)
                {
                    PlayerPrefs.SetInt("WORKBENCH_RESTRICTION_KEY", 1);
                    GameData.DisableTutorial();
                }
            }
        }
        
        if (!error)
        {
            PlayerPrefs.SetInt(PUBLISHER_USER_DATA_VERSION_KEY, (int)pResult.DataVersion);
            
            debugString += "\n Publisher Data Version " + pResult.DataVersion;
        }
        else
        {
            debugString += "\n Error loading data ";
        }
        // The callback runs on both outcomes, so it alone does not tell the caller whether the
        // character inventory was loaded.
        if(_onUserDataRecieved!=null)
            _onUserDataRecieved(pResult);
    }


    /// <summary>
    /// Get the user data saved for this account - load purchased items
    /// </summary>
    /// <returns><c>true</c>, if user data was got, <c>false</c> otherwise.</returns>
    /// <param name="pSuccessCallback">P success callback.</param>
    /// <param name="pErrorCallback">P error callback.</param>
    public static bool GetUserData(Action<GetUserDataResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
            return false;
        _onUserDataRecieved = pSuccessCallback;
        // Same pattern as GetUserPublisherData, but with the title user data version key; both
        // reads share one callback field.
        PlayfabManager.Instance.GetUserData(GameData.currentGameData.PlayfabUserId, PlayerPrefs.GetInt(USER_DATA_VERSION_KEY, -1), OnGetUserDataSuccess, pErrorCallback);
        return true;
    }

    public static void SetAdvertisingIdentifier(string pAdvertisingIdentifier)
    {
        GameData.currentGameData.AdvertisingIdentifier = pAdvertisingIdentifier;
    }

    /// <summary>
    /// Every key is optional: a key absent from the reply leaves the current GameData value
    /// unchanged, and only the keys found are logged.
    /// </summary>
    private static void OnGetUserDataSuccess(GetUserDataResult pResult)
    {
        bool error = false;
        string debugString=string.Empty;

        if (pResult.Data.ContainsKey(COINS_DATA_KEY))
        {
            // int.Parse throws a FormatException on text that is not an integer. Coins, gems, max
            // score and workbenches all use it, so one bad value stops the method before the
            // version is saved and before the callback runs.
            GameData.currentGameData.CoinsBalance = int.Parse(pResult.Data[COINS_DATA_KEY].Value);
            debugString += "\n Coins = " + pResult.Data[COINS_DATA_KEY].Value;
        }

        if (pResult.Data.ContainsKey(GEMS_DATA_KEY))
        {
            GameData.currentGameData.GemsBalance = int.Parse(pResult.Data[GEMS_DATA_KEY].Value);
            debugString += "\n Gems = " + pResult.Data[GEMS_DATA_KEY].Value;
        }

        if (pResult.Data.ContainsKey(MAX_SCORE_DATA_KEY))
        {
            GameData.currentGameData.MaxScore = int.Parse(pResult.Data[MAX_SCORE_DATA_KEY].Value);
            debugString += "\n Distance = " + pResult.Data[MAX_SCORE_DATA_KEY].Value;
        }
        if (pResult.Data.ContainsKey(MAX_DISTANCE_DATA_KEY))
        {
            int maxDistance = 0;
            // Max distance uses TryParse instead, so a value such as "12.5" or an empty string
            // sets MaxDistance to 0 rather than throwing.
            if (int.TryParse(pResult.Data[MAX_DISTANCE_DATA_KEY].Value, out maxDistance))
    {
        GameData.currentGameData.MaxDistance = maxDistance;
            }
            else
            {
                GameData.currentGameData.MaxDistance = 0;

            }
            debugString += "\n Score = " + pResult.Data[MAX_DISTANCE_DATA_KEY].Value;
        }

        
        
        
        if (pResult.Data.ContainsKey(UNLOCKED_WORKBENCHES_KEY))
        {
            int workbenchesUnlocked = int.Parse(pResult.Data[UNLOCKED_WORKBENCHES_KEY].Value);
            debugString += "\n Workbenches = " + pResult.Data[UNLOCKED_WORKBENCHES_KEY].Value;
            // The stored count is passed to GameData.UpdateWorkbenches, which applies it to the
            // local state.
            GameData.currentGameData.UpdateWorkbenches(workbenchesUnlocked);
        }

       

        if (!error)
        {
            // The server's data version is saved so the next GetUserData sends it back in place of
            // -1.
            PlayerPrefs.SetInt(USER_DATA_VERSION_KEY, (int)pResult.DataVersion);
            
            debugString += "\n App Data Version " + pResult.DataVersion;
        }
        else
        {
            debugString += "\n Error loading data ";
        }
        Debug.Log(debugString);

        // The caller's callback runs after all present keys have been applied to GameData.
        if (_onUserDataRecieved != null)
            _onUserDataRecieved(pResult);
    }

    // Use this method to save user data to playFab so that if theyr player reinstalls the app, 
    // we can get the inventory previously purchased.
    public static bool SetUserData(Action<UpdateUserDataResult> pSuccessCallback = null, Action<PlayFabError> pErrorCallback = null)
    {
        // Returns false when not logged in. Otherwise it returns true even if nothing needs
        // sending.
        if (!PlayFabClientAPI.IsClientLoggedIn())
            return false;
        _onUpdateUserDataRecieved = pSuccessCallback;
        Dictionary<string, string> dataToUpdate = new Dictionary<string,string>();
        bool hasInfoToUpdate = false;
        // Only values whose dirty flag is set in GameData are added. Coins and gems are always
        // sent together under one flag.
        if (GameData.currentGameData.CurrencyDataWasChanged)
        {
            dataToUpdate.Add(COINS_DATA_KEY, GameData.currentGameData.CoinsBalance.ToString());
            dataToUpdate.Add(GEMS_DATA_KEY, GameData.currentGameData.GemsBalance.ToString());
            hasInfoToUpdate= true;
        }
        if (GameData.currentGameData.MaxScoreChanged)
        {
            dataToUpdate.Add(MAX_SCORE_DATA_KEY, GameData.currentGameData.MaxScore.ToString());
            hasInfoToUpdate= true;
        }
        if (GameData.currentGameData.MaxDistanceChanged)
        {
            dataToUpdate.Add(MAX_DISTANCE_DATA_KEY, GameData.currentGameData.MaxDistance.ToString());
            hasInfoToUpdate = true;
        }
        if (GameData.currentGameData.PurchasesWereUpdated)
        {
            hasInfoToUpdate = true;

            // The workbench count sent is never below 1: a count of 0 is stored as "1", and 3 is
            // stored as "3".
            int purchaseCount = System.Math.Max(1, GameData.currentGameData.GetUnlockWorkbenchesCount());
            dataToUpdate.Add(UNLOCKED_WORKBENCHES_KEY, purchaseCount.ToString());
        }
        // With no flag set no request is made, SetUserDataResult never runs, and the stored
        // callback is never called.
        if (hasInfoToUpdate)
        {
            PlayfabManager.Instance.SetUserData(dataToUpdate, SetUserDataResult, pErrorCallback);
        }

        return true;
    }

    public static bool SetUserPublisherData(Action<UpdateUserDataResult> pSuccessCallback = null, Action<PlayFabError> pErrorCallback = null)
    {
        if (!PlayFabClientAPI.IsClientLoggedIn())
            return false;
        _onUpdateUserDataRecieved = pSuccessCallback;
        Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
        bool hasInfoToUpdate = false;
        
        if (GameData.currentGameData.CharactersDataWasChanged)
        {
            // The value is read from PlayerPrefs under CharactersInventory and sent under the same
            // key that OnGetUserPublisherDataSuccess later reads back.
            dataToUpdate.Add("CharactersInventory", PlayerPrefs.GetString("CharactersInventory"));
            
            hasInfoToUpdate = true;
        }

        if (hasInfoToUpdate)
        {
            // Same contract as SetUserData: nothing is sent, and no callback fires, unless
            // CharactersDataWasChanged is set.
            PlayfabManager.Instance.SetUserPublisherData(dataToUpdate, SetPublisherUserDataResult, pErrorCallback);
        }

        return true;
    }

    /// <summary>
    /// Runs only on a successful write. It clears the dirty flags for currency, max score and
    /// purchases, so those values are not sent again until they change, then saves the new data
    /// version.
    /// </summary>
    public static void SetUserDataResult(UpdateUserDataResult pResult)
    {
        GameData.currentGameData.CurrencyDataWasChanged = false;
        GameData.currentGameData.MaxScoreChanged = false;
        GameData.currentGameData.PurchasesWereUpdated = false;
        PlayerPrefs.SetInt(USER_DATA_VERSION_KEY, (int)pResult.DataVersion);
        if (_onUpdateUserDataRecieved != null)
            _onUpdateUserDataRecieved(pResult);
    }

    public static void SetPublisherUserDataResult(UpdateUserDataResult pResult)
    {
        // Clears the character flag and saves the publisher data version returned by the write,
        // keeping GetUserPublisherData in step with the server.
        GameData.currentGameData.CharactersDataWasChanged = false;
        
        PlayerPrefs.SetInt(PUBLISHER_USER_DATA_VERSION_KEY, (int)pResult.DataVersion);
        if (_onUpdateUserDataRecieved != null)
            _onUpdateUserDataRecieved(pResult);
    }

    // Authentication methods

    public static Action<LoginResult> OnLoginSucess
    {
        get { return _onLoginSucess; }
        set { _onLoginSucess = value; }
    }
    public static Action<PlayFabError> OnLoginError
    {
        get { return _onLoginError; }
        set { _onLoginError = value; }
    }


    /// <summary>
    /// Both callbacks are stored first, so the Facebook failure path can fall back to an anonymous
    /// login with the same callbacks. A Facebook login is tried only when the account was linked
    /// and a token is saved; otherwise the login is anonymous straight away.
    /// </summary>
    public static void Login(Action<LoginResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {

        _onLoginSucess = pSuccessCallback;
        _onLoginError = pErrorCallback;

        // An empty token and a null token both lead to the anonymous login.
        if (GameData.currentGameData.LinkedToFacebook && GameData.currentGameData.FacebookAuthenticationToken != string.Empty && GameData.currentGameData.FacebookAuthenticationToken != null)
        {
            Debug.Log("Facebook authentication token found.");
            // The error handler here is OnFacebookLoginFailed, not the caller's, so a Facebook
            // failure reaches the caller's error callback only if the anonymous fallback also
            // fails. The true argument is passed as pForceCreateAccount.
            LoginWithFacebook(GameData.currentGameData.FacebookAuthenticationToken, pSuccessCallback, OnFacebookLoginFailed, true);
        }else
        {
            LoginPlayFabAnounymous(pSuccessCallback, pErrorCallback);
        }
    }

    public static void OnFacebookLoginFailed(PlayFabError pError)
    {
        // Only InvalidFacebookToken clears the saved token, so the next Login goes straight to an
        // anonymous login. Other errors keep the token, so a later Login tries Facebook again. In
        // both cases this attempt falls back to an anonymous login with the callbacks stored by
        // Login.
        if(pError.Error == PlayFabErrorCode.InvalidFacebookToken)
        {
            GameData.currentGameData.FacebookAuthenticationToken = string.Empty;
        }
        LoginPlayFabAnounymous(_onLoginSucess, _onLoginError);
    
    }

    //////////////////// PLAYFAB METHODS ///////
    public static void LoginPlayFabAnounymous(Action<LoginResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        _onLoginSucess = pSuccessCallback;
        // OnLoginResult receives the reply, while the caller's error callback is passed through
        // unchanged.
        PlayfabManager.Instance.AuthenticateWithPlayFabAnounymous(OnLoginResult, pErrorCallback);
    }
    public static void LoginWithFacebook(string pAccessToken, Action<LoginResult> pSuccessCallback, Action<PlayFabError> pErrorCallback, bool pForceCreateAccount)
    {
        _onLoginSucess = pSuccessCallback;
        // The reply goes to OnFacebookLoginResult, which marks the account as linked before the
        // shared OnLoginResult steps run.
        PlayfabManager.Instance.LoginWithFacebook(pAccessToken, pForceCreateAccount, OnFacebookLoginResult, pErrorCallback);
    }
    //////////////// PLAYFAB AUTH //////////
    private static void OnFacebookLoginResult(LoginResult result)
    {

        // A Facebook login marks the account as linked and resets both saved data versions to -1,
        // the same value used when nothing was saved. The next reads then do not send versions
        // recorded for an earlier session.
        GameData.currentGameData.LinkedToFacebook = true;
        PlayerPrefs.SetInt(USER_DATA_VERSION_KEY, -1);
        PlayerPrefs.SetInt(PUBLISHER_USER_DATA_VERSION_KEY, -1);
        OnLoginResult(result);
    }
    private static void OnLoginResult(LoginResult result)
    {
        Debug.Log(string.Format("Login Successful. Welcome Player:{0}!", result.PlayFabId));
        Debug.Log("Your session ticket was received.");
        
        // The id and session ticket are stored first; GetAccountInfo, GetUserData and
        // GetUserPublisherData all read PlayfabUserId from GameData.
        GameData.currentGameData.PlayfabUserId = result.PlayFabId;
        GameData.currentGameData.PlayfabSessionTicket = result.SessionTicket;
        // Location, custom id, Facebook details and the SaveLoadManager save are handled only when
        // the reply carries both an info payload and account info; without them, only the id and
        // ticket are updated.
        if (result.InfoResultPayload != null && result.InfoResultPayload.AccountInfo != null)
        {
            if (result.InfoResultPayload.PlayerProfile != null && result.InfoResultPayload.PlayerProfile.Locations != null)
            {
                // Each location overwrites the previous one, so with two locations the second
                // one's codes remain. An empty list leaves the earlier values in place and does
                // not apply the defaults.
                for (int i = 0; i != result.InfoResultPayload.PlayerProfile.Locations.Count; i++)
                {
                    GameData.currentGameData.ContinentZone = result.InfoResultPayload.PlayerProfile.Locations[i].ContinentCode.ToString();
                    GameData.currentGameData.CountryCode = result.InfoResultPayload.PlayerProfile.Locations[i].CountryCode.ToString();
                    Debug.Log(GameData.currentGameData.ContinentZone + " - " +GameData.currentGameData.CountryCode);
                }
            }
            else
            {
                // These defaults apply only when the profile or its Locations list is null.
                GameData.currentGameData.ContinentZone = "NA";
                GameData.currentGameData.CountryCode = "US";
            }

            // The custom id and Facebook details are copied only when present, so values from an
            // earlier session stay in GameData if the reply lacks them.
            if (result.InfoResultPayload.AccountInfo.CustomIdInfo != null && result.InfoResultPayload.AccountInfo.CustomIdInfo.CustomId != string.Empty)
            {
                Debug.Log("Assigning custom ID: " + result.InfoResultPayload.AccountInfo.CustomIdInfo.CustomId);
                GameData.currentGameData.CustomId = result.InfoResultPayload.AccountInfo.CustomIdInfo.CustomId;
            }
            if (result.InfoResultPayload.AccountInfo.FacebookInfo != null && result.InfoResultPayload.AccountInfo.FacebookInfo.FacebookId != string.Empty)
            {
                Debug.Log("Assigning facebook id ID: " + result.InfoResultPayload.AccountInfo.FacebookInfo.FacebookId);
                GameData.currentGameData.FacebookId = result.InfoResultPayload.AccountInfo.FacebookInfo.FacebookId;
                GameData.currentGameData.FacebookUserName = result.InfoResultPayload.AccountInfo.FacebookInfo.FullName;
            }
            // Persists the updated GameData, passing false to SaveLoadManager.Save.
            SaveLoadManager.Save(false);
        }
        

        // The caller's callback runs on every successful login, whether or not the payload block
        // above ran.
        if (_onLoginSucess != null)
            _onLoginSucess(result);
    }

    public static void UnlinkDeviceiOS(Action<UnlinkIOSDeviceIDResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        _onUnlinkDeviceiOS = pSuccessCallback;
        // Same pattern as the other wrappers: the caller's callback is stored and invoked from
        // OnUnlinkDeviceiOSResult, and errors go directly to the caller's error callback.
        PlayfabManager.Instance.UnlinkDeviceiOS(OnUnlinkDeviceiOSResult, pErrorCallback);
    }

    protected static void OnUnlinkDeviceiOSResult(UnlinkIOSDeviceIDResult pResult)
    {
        if (_onUnlinkDeviceiOS != null)
            _onUnlinkDeviceiOS(pResult);
    }
    public static void UnlinkDeviceAndroid(Action<UnlinkAndroidDeviceIDResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        _onUnlinkDeviceAndroid = pSuccessCallback;
        PlayfabManager.Instance.UnlinkDeviceAndroid(OnUnlinkDeviceAndroidResult, pErrorCallback);
    }
    protected static void OnUnlinkDeviceAndroidResult(UnlinkAndroidDeviceIDResult pResult)
    {
        if (_onUnlinkDeviceAndroid != null)
            _onUnlinkDeviceAndroid(pResult);
    }

    

    public static void LinkFacebookAccount(string pAccessToken, bool pForceLink, Action<LinkFacebookAccountResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        _onLinkFacebookAccountSuccess = pSuccessCallback;
        // pForceLink is passed to PlayfabManager unchanged; success goes to
        // OnLinkFacebookAccountResult.
        PlayfabManager.Instance.LinkWithFacebook(pAccessToken, pForceLink, OnLinkFacebookAccountResult, pErrorCallback);
    }

    private static void OnLinkFacebookAccountResult(LinkFacebookAccountResult pResult)
    {
        GameData.currentGameData.LinkedToFacebook = true;
        // The token saved comes from the Facebook SDK's current AccessToken, not from the
        // pAccessToken argument. Login later checks this saved token, together with
        // LinkedToFacebook, to decide on a Facebook login.
        GameData.currentGameData.FacebookAuthenticationToken = AccessToken.CurrentAccessToken.TokenString;
        if (_onLinkFacebookAccountSuccess != null)
            _onLinkFacebookAccountSuccess(pResult);
    }
    public static void UnlinkCustomId(Action<UnlinkCustomIDResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        _onUnlinkCustomID = pSuccessCallback;
        // The result is only forwarded to the stored callback; no GameData field is changed here.
        PlayfabManager.Instance.UnlinkCustomId(OnUnlinkCustomId, pErrorCallback);
        
    }
    private static void OnUnlinkCustomId(UnlinkCustomIDResult pResult)
    {
        if (_onUnlinkCustomID != null)
            _onUnlinkCustomID(pResult);
    }

    // User cosmetic info
    public static void UpdateUserTitleDisplayName(string pUserName, Action<UpdateUserTitleDisplayNameResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        _onDisplayNameUpdated = pSuccessCallback;
        // The private overload of the same name below receives the reply, which the compiler tells
        // apart by its parameter type.
        PlayfabManager.Instance.UpdateUserTitleDisplayName(pUserName, UpdateUserTitleDisplayName, pErrorCallback);
    }

    private static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameResult pResult)
    {
        // The display name confirmed by the server is stored in GameData before the caller's
        // callback runs.
        GameData.currentGameData.DisplayName = pResult.DisplayName;
        if (_onDisplayNameUpdated != null)
            _onDisplayNameUpdated(pResult);
    }

    /// <summary>
    /// The leaderboard, score, statistics and time methods below store no callback and touch no
    /// GameData. They pass the caller's callbacks straight to PlayfabManager, so concurrent calls
    /// do not overwrite each other.
    /// </summary>
    public static void LoadLeaderboard(string pLeaderboardId, int pStartPosition, int pNumberOfUsers, bool pOnlyFriends, Action<GetLeaderboardResult> pResultCallback, Action<PlayFabError> pErrorCallback)
    {
        PlayfabManager.Instance.LoadLeaderboard(pLeaderboardId, pStartPosition, pNumberOfUsers, pOnlyFriends, pResultCallback, pErrorCallback);
    }

    public static void LoadLeaderboardAroundPlayer(string pLeaderboardId, int pNumberOfUsers, Action<GetLeaderboardAroundPlayerResult> pResultCallback, Action<PlayFabError> pErrorCallback)
    {
        PlayfabManager.Instance.LoadLeaderboardAroundPlayer(pLeaderboardId, pNumberOfUsers, pResultCallback, pErrorCallback);
    }

    public static void LoadFriendsLeaderboardAroundPlayer(string pLeaderboardId, int pNumberOfUsers, Action<GetFriendLeaderboardAroundPlayerResult> pResultCallback, Action<PlayFabError> pErrorCallback)
    {
        PlayfabManager.Instance.LoadFriendsLeaderboardAroundPlayer(pLeaderboardId, pNumberOfUsers, pResultCallback, pErrorCallback);
    }

    public static void SubmitScore(string pLeaderboard, int pValue, Action<UpdatePlayerStatisticsResult> pResultCallback, Action<PlayFabError> pErrorCallback)
    {
        PlayfabManager.Instance.SubmitScore(pLeaderboard, pValue, pResultCallback, pErrorCallback);
    }
    /// <summary>
    /// Character ids are forwarded as given; PlayfabManager handles how they are stored as player
    /// statistics.
    /// </summary>
    public static void UpdateHighScoresCharacters(int pMaxScoreCharacterId, int pMaxDistanceCharacterId, Action<UpdatePlayerStatisticsResult> pSuccessCallback, Action<PlayFabError> pErrorCallback)
    {
        PlayfabManager.Instance.UpdateHighScoresCharacters(pMaxScoreCharacterId, pMaxDistanceCharacterId, pSuccessCallback, pErrorCallback);
    }

    public static void GetPlayerStatistics(Action<GetPlayerStatisticsResult> pResult, Action<PlayFabError> pErrorCallback)
    {
        PlayfabManager.Instance.GetPlayerStatistics(pResult, pErrorCallback);
    }

    //get server time
    public static void GetTimeServer(Action<GetTimeResult> pResult, Action<PlayFabError> pErrorCallback)
    {
        PlayfabManager.Instance.GetServerTime(pResult, pErrorCallback);
    }
}
