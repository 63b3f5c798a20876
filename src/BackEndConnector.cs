/*
 * Shows a loading panel while it drives the game's back-end requests and reports the outcome to
 * the caller. Login makes a single call. GetCompleteBackEndInformation starts a chain in which
 * each reply handler issues the next request: server time, account info, player data, publisher
 * data, catalog, inventory, title data, statistics and, when needed, push notification
 * registration. Both entry points share the success and error callbacks, the _active flag and a
 * countdown that Update lowers each frame and that each step restarts. When the countdown runs
 * out, the error callback gets null and later successes are no longer reported.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using PlayFab;
using System;

public class BackEndConnector : MonoBehaviour
{
    /// <summary>
    /// Success callback for the information chain; the last steps call it only if no timeout
    /// happened.
    /// </summary>
    private System.Action _onInformationRecieved;

    /// <summary>
    /// Seconds allowed between back-end steps before the wait counts as timed out.
    /// </summary>
    private const float TIME_OUT_TIME = 10.0f;
    /// <summary>
    /// Set by Update when the countdown expires. It stays set until the next Login or
    /// GetCompleteBackEndInformation clears it, so a late reply is not reported as success.
    /// </summary>
    private bool _timeOut;
    /// <summary>
    /// True while a request is pending; Update counts down only then.
    /// </summary>
    private bool _active;
    private Action<LoginResult> _onLoginComplete;
    /// <summary>
    /// Shared by Login and the information chain. It is set to null after it fires once, so an API
    /// error and a timeout never both report to the caller.
    /// </summary>
    private Action<PlayFabError> _onPlayFabError;

    [SerializeField] private GameObject _container;
    [SerializeField] private Text _loadingMessage;
    [SerializeField] private Text _versionText;
    [SerializeField] private Text _buildVersionText;

    private float _timeToTimeOut = TIME_OUT_TIME;

    public static BackEndConnector _instance;
    /// <summary>
    /// Returns the stored instance, or searches the scene for one if it is read before any Awake
    /// has set it.
    /// </summary>
    public static BackEndConnector Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BackEndConnector>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // A second connector destroys itself before touching any UI, so only the first one is kept
        // across scene loads.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        _versionText.text = "v" + Application.version;
        _buildVersionText.text = GetBuildVersion();

        _instance = this;
        DontDestroyOnLoad(gameObject);

        _loadingMessage.text = LocalizationManager.Instance.GetTranslation("LOADING");
    }

    private string GetBuildVersion()
    {
        // Reads the text of a TextAsset named BuildVersion from a Resources folder.
        TextAsset buildVersion = Resources.Load<TextAsset>("BuildVersion");
        return buildVersion.text;
    }

    public void Login(Action<LoginResult> pOnLoginCallback, Action<PlayFabError> pOnError)
    {
        // Arms a fresh countdown and stores both callbacks before the request goes out, so the
        // reply is checked against this call's timeout state.
        _active = true;
        _timeToTimeOut = TIME_OUT_TIME;
        _container.SetActive(true);
        _timeOut = false;
        _onLoginComplete = pOnLoginCallback;
        _onPlayFabError = pOnError;
        PelratraBackEndManager.Login(OnLoginCompleted, OnApiCallError);
    }

    protected void OnLoginCompleted(LoginResult pResult)
    {
        // Hides the panel in every case, but the caller hears of the login only if the countdown
        // did not expire first.
        Hide();
        if (_onLoginComplete != null && !_timeOut)
        {
            _onLoginComplete(pResult);
        }
    }

    /// <summary>
    /// Starts the chain with the server time. Each later handler calls the next step, so these
    /// callbacks fix the order of requests.
    /// </summary>
    public void GetCompleteBackEndInformation(System.Action pOnInformationRecievedSuccessfully, System.Action<PlayFabError> pOnErrorPullingTheInformation)
    {
        _container.SetActive(true);
        _onPlayFabError = pOnErrorPullingTheInformation;
        _onInformationRecieved = pOnInformationRecievedSuccessfully;
        _timeToTimeOut = TIME_OUT_TIME;
        _timeOut = false;
        _active = true;
        GameClock.Instance.PullServerTime(OnServerTimeReturned);
    }

    public void OnServerTimeReturned(bool pResult)
    {
        // The bool from the clock is not checked; the chain goes on either way.
        ResetTimeOut();
        GetAccountInfo();
    }

    protected void GetAccountInfo()
    {
        _loadingMessage.text = LocalizationManager.Instance.GetTranslation("GETTING_ACCOUNT_INFO");

        PelratraBackEndManager.GetAccountInfo(OnInfoAccountReturned, OnApiCallError);
        ResetTimeOut();
    }

    protected void OnInfoAccountReturned(GetAccountInfoResult pResult)
    {
        // Stores the account info, starts the player data request and restarts the countdown for
        // it. The advertising id request runs beside the chain and does not affect when it
        // completes.
        PelratraBackEndManager.backEndUserInfo = pResult.AccountInfo;
        GetPlayerData();
        ResetTimeOut();
        GetAdvertisingIdentifier();
    }

    protected void GetPlayerData()
    {
        _loadingMessage.text = LocalizationManager.Instance.GetTranslation("GETTING_PLAYER_DATA");
        Debug.Log("Getting Player Data...");
        PelratraBackEndManager.GetUserData(PlayerDataReceived, OnApiCallError);
    }

    protected void GetAdvertisingIdentifier()
    {
        Application.RequestAdvertisingIdentifierAsync(OnAdvertisingIdentifierReceived);
    }

    private void OnAdvertisingIdentifierReceived(string pAdvertisingId, bool pTrackingEnabled, string pErrorMsg)
    {
        Debug.Log("pAdvertisingId:" + pAdvertisingId);
        Debug.Log("pTrackingEnabled:" + pTrackingEnabled);
        Debug.Log("pErrorMsg:" + pErrorMsg);
        // Only an empty error message counts as success; the identifier is then passed to the
        // back-end manager.
        if (pErrorMsg == string.Empty)
        {
            PelratraBackEndManager.SetAdvertisingIdentifier(pAdvertisingId);
        }
    }

    protected void PlayerDataReceived(GetUserDataResult pResult)
    {
        ResetTimeOut();
        // The same translated message stays on screen while publisher data loads.
        _loadingMessage.text = LocalizationManager.Instance.GetTranslation("GETTING_PLAYER_DATA");
        Debug.Log("Getting Publisher Data...");
        PelratraBackEndManager.GetUserPublisherData(OnPublisherDataRecieved, OnApiCallError);
    }

    protected void OnPublisherDataRecieved(GetUserDataResult pResult)
    {
        ResetTimeOut();
        GetCatalogData();
    }

    protected void GetCatalogData()
    {
        _loadingMessage.text = LocalizationManager.Instance.GetTranslation("GETTING_GAME_CATALOG");
        Debug.Log("Getting Game Catalog...");
        PelratraBackEndManager.GetCatalogItems(1, OnCatalogDataRecieved, OnApiCallError);
    }

    protected void OnCatalogDataRecieved(GetCatalogItemsResult pResult)
    {
        ResetTimeOut();
        GetInventory();
    }

    protected void GetInventory()
    {
        _loadingMessage.text = LocalizationManager.Instance.GetTranslation("GETTING_PLAYER_INVENTORY");
        Debug.Log("Getting Player Inventory...");
        PelratraBackEndManager.GetUserInventory(GetInventoryCallback, OnApiCallError);
    }

    protected void GetInventoryCallback(GetUserInventoryResult result)
    {
        ResetTimeOut();
        ReadTitleData();
    }

    protected void ReadTitleData()
    {
        _loadingMessage.text = LocalizationManager.Instance.GetTranslation("GETTING_GAME_DATA");
        Debug.Log("Getting game data...");
        PelratraBackEndManager.ReadTitleData(OnAppDataRecieved, OnApiCallError);
    }

    protected void OnAppDataRecieved(GetTitleDataResult pResult)
    {
        GetStatistics();
        ResetTimeOut();
    }

    public void GetStatistics()
    {
        PelratraBackEndManager.GetPlayerStatistics(OnStatisticsRecieved, OnApiCallError);
    }

    public void OnStatisticsRecieved(GetPlayerStatisticsResult pResult)
    {
        Debug.Log("Statistics");
        // Regional values are set to 0 before the scan, so a statistic the server did not return
        // reads as 0. With ContinentZone X the names compared are MAX_DISTANCE_LEADERBOARDX and
        // MAX_SCORE_LEADERBOARDX. The two character statistics are read only inside this branch,
        // so an invalid region leaves their old values.
        if (SocialManager.IsAValidRegion(GameData.currentGameData.ContinentZone))
        {
            GameData.currentGameData.MaxScoreOnRegionalLeaderboard = 0;
            GameData.currentGameData.MaxDistanceOnRegionalLeaderboard = 0;

            string maxDistanceLeaderboardName = "MAX_DISTANCE_LEADERBOARD" + GameData.currentGameData.ContinentZone;
            string maxScoreLeaderboardName = "MAX_SCORE_LEADERBOARD" + GameData.currentGameData.ContinentZone;

            for (int i = 0; i < pResult.Statistics.Count; i++)
            {

                if (pResult.Statistics[i].StatisticName == maxDistanceLeaderboardName)
                {
                    GameData.currentGameData.MaxDistanceOnRegionalLeaderboard = pResult.Statistics[i].Value;
                }

                if (pResult.Statistics[i].StatisticName == maxScoreLeaderboardName)
                {
                    GameData.currentGameData.MaxScoreOnRegionalLeaderboard = pResult.Statistics[i].Value;
                }

                if(pResult.Statistics[i].StatisticName == "MAX_DISTANCE_CHARACTER_STAT")
                {
                    GameData.currentGameData.BestDistancePelratraId = pResult.Statistics[i].Value;
                }
                if (pResult.Statistics[i].StatisticName == "MAX_SCORE_CHARACTER_STAT")
                {
                    GameData.currentGameData.BestScorePelratraId = pResult.Statistics[i].Value;
                }

                Debug.Log(pResult.Statistics[i].StatisticName + " - " + pResult.Statistics[i].Value + " - " + pResult.Statistics[i].Version);
            }
        }

        // Registration is requested only when native notifications are on and the back-end
        // registration flag is not yet set; otherwise the chain ends here.
        if (GameData.currentGameData.RegisterNativeNotications && !GameData.currentGameData.RegisteredForPlayfabNotification)
        {
            RegisterForPushNotifications(OnRegisterForPushNotificationsReturned);
        }
        else
        {
            if (!_timeOut)
            {
                _onInformationRecieved();
            }
            Hide();
        }
    }

    public void RegisterForPushNotifications(System.Action<bool> pCallback)
    {
        Debug.Log("--- Registering for push notifications ----");
        // Restarts the countdown so registration gets its own full window.
        ResetTimeOut();
        PushNotificationsController.Instance.RegisterForNotifications(pCallback, string.Empty);
    }

    private void OnRegisterForPushNotificationsReturned(bool pResponse)
    {
        if (!_timeOut)
        {
            _onInformationRecieved();
        }
        Hide();
    }
    protected void OnApiCallError(PlayFabError err)
    {
        // Logs the HTTP code, the error and each detail entry on its own line. It then calls the
        // error handler at most once and hides the panel; after a timeout the handler is already
        // null, so only the log appears.
        string statusCode = string.Format("HTTP:{0}", err.HttpCode);
        string error = string.Format("ERROR:{0} -- {1}", err.Error, err.ErrorMessage);
        string errorDetails = string.Empty;
        if (err.ErrorDetails != null)
        {
            foreach (var pair in err.ErrorDetails)
            {
                errorDetails += string.Format("{0} \n", pair.ToString());
            }
        }

        Debug.LogError(string.Format("{0}\n {1}\n {2}\n", statusCode, error, errorDetails));
        if (_onPlayFabError != null)
        {
            _onPlayFabError(err);
            _onPlayFabError = null;
        }
        Hide();
    }

    public void Hide()
    {
        _active = false;
        _container.SetActive(false); 
    }

    public void ResetTimeOut()
    {
        // Restarts the window without clearing _timeOut, so a reply that comes after expiry still
        // goes unreported.
        _timeToTimeOut = TIME_OUT_TIME;
    }

    public void Update()
    {
        // Example: a step that takes 12 s brings the timer to 0 or below after about 10 s.
        // _timeOut is then set, the error callback gets null and is cleared, and the panel hides.
        // Hide runs only if a callback was waiting, but _active is cleared either way, so the
        // countdown stops.
        if (_active)
        {
            if (_timeToTimeOut <= 0)
            {
                _timeOut = true;

                if (_onPlayFabError != null)
                {
                    _onPlayFabError(null);
                    _onPlayFabError = null;
                    Hide();
                }
                _active = false;
                
            }
            else
            {
                _timeToTimeOut -= Time.deltaTime;
            }
        }

    }

}
