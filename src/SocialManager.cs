/*
 * Connects the game to Google Play Games through Unity's Social API, to PlayFab through
 * PelratraBackEndManager, and to Facebook, and keeps one persistent instance for the whole
 * session. Awake sets up Play Games and Facebook. Login runs a native sign-in whose result comes
 * back to OnUnitySocialLogin. That handler resumes any leaderboard or achievement screen that was
 * waiting on the sign-in and copies the native username to the PlayFab display name. Scores go to
 * both backends, with leaderboard ids built by GetLeaderboardId. The Facebook path is a callback
 * chain: login, PlayFab account link, Graph "/me" query, display-name update.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Rays;
using System.Collections;
using System;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Linq;
using GooglePlayGames.BasicApi;
using Monetization;
using PlayFab;
using Facebook.Unity;
using Facebook.MiniJSON;
using PlayFab.ClientModels;

/// <summary>
/// Scene-placed singleton reached through Instance; the serialized container, leaderboard screen
/// and selection screen must be assigned in the scene.
/// </summary>
public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs flag, 1 once a PlayFab display name has been set; read by
    /// HasSetupPlayfabUsername.
    /// </summary>
    private const string SETUP_PLAYFAB_USERNAME_KEY = "HasSetupPlayfabUsername";
    /// <summary>
    /// PlayerPrefs flag holding the outcome of the most recent score report; each result callback
    /// overwrites it, so the last one to finish wins.
    /// </summary>
    private const string SCORE_REPORTED_KEY = "SCORE_REPORTED";
    public const string PLAYFAB_OVERALL_LEADERBOARD = "MAX_SCORE_LEADERBOARD";
    public const string PLAYFAB_OVERALL_DISTANCE_LEADERBOARD = "MAX_DISTANCE_LEADERBOARD";
    public const string OVERALL_DISTANCE_LEADERBOARD = "YOUR_DISTANCE_LEADERBOARD_ID";
    public const string OVERALL_LEADERBOARD = "YOUR_SCORE_LEADERBOARD_ID";

    /// <summary>
    /// Caller's callback from Login, kept until OnUnitySocialLogin runs; a later Login replaces it.
    /// </summary>
    private Action<bool> _loginCallback;
    private static SocialManager _instance;

    [SerializeField] private GameObject _container;
    [SerializeField] private LeaderboardsScreen _leaderboardComponent;
    private string _selectedLeaderboard;
    /// <summary>
    /// Set when a screen needed a sign-in first; OnUnitySocialLogin clears it and opens the screen
    /// on success.
    /// </summary>
    private bool _showLeaderboards;
    private bool _showAchievements;

    private bool _loginFailed;

    [SerializeField]
    private LeaderboardSelection _leaderboardSelectionScreen;

    private Action<bool> _onConnectedResult;

    private ConnectWithUnitySocial _unitySocialConnector = new ConnectWithUnitySocial();

    #region Unity

    public static SocialManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Accepts only these seven two-letter continent codes; any other value, including null or
    /// lower case, turns regional leaderboards off.
    /// </summary>
    public static bool IsAValidRegion(string pRegion)
    {
        return pRegion == "AF" || pRegion == "AN" || pRegion == "AS" || pRegion == "EU" || pRegion == "NA" || pRegion == "OC" || pRegion == "SA";
    }
    public static bool HasValidRegion()
    {
        return IsAValidRegion(GameData.currentGameData.ContinentZone);
    }

    /// <summary>
    /// PlayFab ids get the continent appended for regional boards, e.g. Score, Playfab, regional
    /// with zone "EU" gives "MAX_SCORE_LEADERBOARDEU". Unity ids never have a regional form, and
    /// any other type, such as All, gives an empty string.
    /// </summary>
    public static string GetLeaderboardId(Rays.LeaderboardType pType, SocialType pSocialType, bool pIsRegional = false)
    {
        switch (pType)
        {
            case Rays.LeaderboardType.Distance:
                if (pSocialType == SocialType.Playfab)
                {
                    if(pIsRegional && IsAValidRegion(GameData.currentGameData.ContinentZone))
                        return PLAYFAB_OVERALL_DISTANCE_LEADERBOARD + GameData.currentGameData.ContinentZone;
                    return PLAYFAB_OVERALL_DISTANCE_LEADERBOARD;
                }
                else
                    return OVERALL_DISTANCE_LEADERBOARD;
            case Rays.LeaderboardType.Score:
                if (pSocialType == SocialType.Playfab)
                {
                    if (pIsRegional && IsAValidRegion(GameData.currentGameData.ContinentZone))
                        return PLAYFAB_OVERALL_LEADERBOARD + GameData.currentGameData.ContinentZone;
                    return PLAYFAB_OVERALL_LEADERBOARD;
                }
                else
                    return OVERALL_LEADERBOARD;
        }

        return string.Empty;
    }

    /// <summary>
    /// A second copy is destroyed right away and returns early, so Play Games and Facebook are set
    /// up only once. The kept copy survives scene loads.
    /// </summary>
    private void Awake()
    {

        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        // The leaderboard container stays hidden until a PlayFab leaderboard is shown.
        _container.SetActive(false);

        DontDestroyOnLoad(this.gameObject);
        PlayGamesPlatform.DebugLogEnabled = true;

        //Init Play Games gpgs
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .RequestIdToken()
            .RequestServerAuthCode(false)
            .Build();

        // Activate makes Play Games the active Social platform; the casts to PlayGamesPlatform and
        // PlayGamesLocalUser in this class depend on it.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // recover token
        Debug.Log("IdToken received: " + !string.IsNullOrEmpty(((PlayGamesLocalUser)Social.localUser).GetIdToken()));

        FB.Init(InitCallback);
    }

    /// <summary>
    /// Result handler for Login. The success path runs in this order: save the backend choice, send
    /// analytics, call the stored callback, reopen a pending screen, then push the native name to
    /// PlayFab.
    /// </summary>
    private void OnUnitySocialLogin(bool pValue)
    {

        if (pValue)
        {
            Debug.Log("Aunthenticate Succeeded");
            GameData.currentGameData.UsingSocialBackend = true;
            SaveLoadManager.Save();

            bool gameCenterConnected = false;
            bool googlePlayServicesConnected = false;

            // Only the Play Games flag is ever reported as connected.
            googlePlayServicesConnected = true;

            AnalyticsGameServiceConnected(gameCenterConnected, googlePlayServicesConnected);

            if (_loginCallback != null)
            {
                _loginCallback(pValue);
            }

            if (_showLeaderboards)
            {
                _showLeaderboards = false;
                // Passing false stops a second Login if the user still shows as unauthenticated.
                // With the default arguments this opens the all-leaderboards view for Score,
                // whatever type was first asked for.
                ShowLeaderboards(false);
                LoadingController.Instance.HideLoadingScreen();
            }
            else if (_showAchievements)
            {
                _showAchievements = false;
                ShowAchievements(false);
                LoadingController.Instance.HideLoadingScreen();
            }

            // A successful update only sets the username flag; it does not call _loginCallback.
            PelratraBackEndManager.UpdateUserTitleDisplayName(Social.localUser.userName, UpdateFromSocialUserTitleDisplayNameSucessCallback, PlayFabErrorCallBack);
        }
        else
        {
            _loginFailed = true;
            Debug.Log("Aunthenticate Failed");
            LoadingController.Instance.HideLoadingScreen();
            // On failure the stored _loginCallback is not called.
            NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation("ERROR_CONNECTING"), NotificationImageType.Error, true);
        }
    }

    #endregion

    #region External Calls
    /// <summary>
    /// Setting true also marks LeaderboardLine to check the username again.
    /// </summary>
    public void SetSetupPlayfabUsername(bool pValue)
    {
        if (!pValue)
            PlayerPrefs.SetInt(SETUP_PLAYFAB_USERNAME_KEY, 0);
        else
        {
            PlayerPrefs.SetInt(SETUP_PLAYFAB_USERNAME_KEY, 1);
            LeaderboardLine.RecheckUsername = true;
        }
    }

    public bool HasSetupPlayfabUsername()
    {
        // True if the flag is 1 or the saved DisplayName is non-empty, so a name from an earlier
        // save counts even without the flag.
        bool hasSetupName = PlayerPrefs.GetInt(SETUP_PLAYFAB_USERNAME_KEY, 0) == 1 || (GameData.currentGameData.DisplayName != null && GameData.currentGameData.DisplayName != string.Empty);

        return hasSetupName;
    }

    /// <summary>
    /// pInitialLoading does not change anything here.
    /// </summary>
    public void Login(Action<bool> pCallback, bool pInitialLoading = false)
    {
        _loginCallback = pCallback;

        _unitySocialConnector.Connect(OnUnitySocialLogin);
    }

    void AnalyticsGameServiceConnected(bool pGameCenterConnected, bool pGooglePlayGamesServicesConnected)
    {
        Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
        analyticsParams.Add("gameCenterConnected", pGameCenterConnected);
        analyticsParams.Add("googlePlayGamesServicesConnected", pGooglePlayGamesServicesConnected);

        AnalyticsManager.Instance.CreateAndSubmitEvent("gameServiceWasConnected", analyticsParams);
    }

    public string SocialPlayerId
    {
        get
        {
            if(Social.localUser != null)
                return Social.localUser.id;

            return string.Empty;
        }
    }

    public bool IsAuthenticatedWithSocial
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    public string GetNativeSocialUsername
    {
        get
        {
            return Social.localUser.userName;
        }
    }

    public void SubmitAllScores()
    {
        StartCoroutine(SubmitScoreRoutine());
    }
    
    /// <summary>
    /// Each submission is followed by a half-second wait, so the reports are spread out instead of
    /// sent in one frame. The Max values only decide whether a category is sent; the Last values
    /// are what get reported.
    /// </summary>
    IEnumerator SubmitScoreRoutine()
    {
        if (GameData.currentGameData.MaxScore != 0)
        {
            Instance.SubmitScore(GameData.currentGameData.LastScore, Rays.LeaderboardType.Score, SocialType.Playfab, false);
            yield return new WaitForSeconds(0.5f);
            // The regional board is sent only when the saved continent passes IsAAValidRegion.
            if (HasValidRegion())
            {
                Instance.SubmitScore(GameData.currentGameData.LastScore, Rays.LeaderboardType.Score, SocialType.Playfab, true);
                yield return new WaitForSeconds(0.5f);
            }
            Instance.SubmitScore(GameData.currentGameData.LastScore, Rays.LeaderboardType.Score, SocialType.Unity, false);
            yield return new WaitForSeconds(0.5f);
        }
        if (GameData.currentGameData.MaxDistance != 0)
        {
            Instance.SubmitScore(GameData.currentGameData.LastDistance, Rays.LeaderboardType.Distance, SocialType.Playfab, false);
            yield return new WaitForSeconds(0.5f);
            if (HasValidRegion())
            {
                Instance.SubmitScore(GameData.currentGameData.LastDistance, Rays.LeaderboardType.Distance, SocialType.Playfab, true);
                yield return new WaitForSeconds(0.5f);
            }
            Instance.SubmitScore(GameData.currentGameData.LastDistance, Rays.LeaderboardType.Distance, SocialType.Unity, false);
        }
    }

    /// <summary>
    /// Nothing is sent, and no callback runs, when the chosen backend is not ready. For PlayFab
    /// that means an id is saved, the login flag is set and the client reports logged in; for Unity
    /// it means the local user is authenticated.
    /// </summary>
    public void SubmitScore(int pValue, Rays.LeaderboardType pLeaderboard, SocialType pSocialType, bool pIsRegional)
    {
        string leaderboardID = GetLeaderboardId(pLeaderboard, pSocialType, pIsRegional);

        if (pSocialType == SocialType.Playfab)
        {
            if (GameData.currentGameData.PlayfabUserId != string.Empty && LoadingBackEndMenuState.loogedInToPlayfab && PlayFabClientAPI.IsClientLoggedIn())
            {
                PelratraBackEndManager.SubmitScore(leaderboardID, pValue, OnPlayfabScoreSubmitted, OnPlayfabScoreFailedToSubmit);
            }
        }
        else
        {
            if (IsAuthenticatedWithSocial)
            {
                Debug.Log("Submitting " + pValue.ToString() + " to " + pLeaderboard);
                Social.ReportScore(pValue, leaderboardID, OnScoreSubmitted);
            }
        }
    }

    /// <summary>
    /// Sends the ids of the characters behind the best score and best distance; skipped when
    /// PlayFab is not logged in.
    /// </summary>
    public void UpdateHighScoreCharacters()
    {
        if (PlayFabClientAPI.IsClientLoggedIn())
        {
            int bestDistancePelratraId = GameData.currentGameData.BestDistancePelratraId;
            int bestScorePelratraId = GameData.currentGameData.BestScorePelratraId;

            PelratraBackEndManager.UpdateHighScoresCharacters(bestScorePelratraId, bestDistancePelratraId, OnHighScoreCharactersUpdated, PlayFabErrorCallBack);
        }
    }

    void OnHighScoreCharactersUpdated(UpdatePlayerStatisticsResult pResult)
    {
        Debug.Log("Characters Update Successful");
    }

    void OnPlayfabScoreSubmitted(UpdatePlayerStatisticsResult pResult)
    {
        PlayerPrefs.SetInt(SCORE_REPORTED_KEY, 1);
        Debug.Log("Score was reported successfully");
    }

    void OnPlayfabScoreFailedToSubmit(PlayFabError pError)
    {
        PlayerPrefs.SetInt(SCORE_REPORTED_KEY, 0);
        Debug.Log("There was a problem reporting the score");
    }

    void OnScoreSubmitted(bool pSuccess)
    {
        if (pSuccess)
        {
            PlayerPrefs.SetInt(SCORE_REPORTED_KEY, 1);
            Debug.Log("Score was reported successfully");
        }
        else
        {
            PlayerPrefs.SetInt(SCORE_REPORTED_KEY, 0);
            Debug.Log("There was a problem reporting the score");
        }
    }

	/// <summary>
	/// Unity boards open the native Play Games UI, or start a sign-in first when pAunthenticate is
	/// true; without it an unauthenticated call does nothing. Any other social type opens the
	/// in-game PlayFab screen inside _container.
	/// </summary>
	public void ShowLeaderboards(bool pAunthenticate, Rays.LeaderboardType pLeaderboardType = Rays.LeaderboardType.Score, SocialType pSocialType = SocialType.Unity)
	{
        if (pSocialType == SocialType.Unity)
        {
            if (IsAuthenticatedWithSocial)
            {
                // All has no single id, so it opens the overview of every leaderboard; other types
                // open one board on its weekly view.
                if (pLeaderboardType == Rays.LeaderboardType.All)
                    ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
                else
                    ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(SocialManager.GetLeaderboardId(pLeaderboardType, pSocialType), LeaderboardTimeSpan.Weekly, null);
            }
            else
            {
                if (pAunthenticate)
                {
                    LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("CONNECTING_LOADING"));
                    _showLeaderboards = true;
                    Login(null);
                }
            }
        }
        else
        {
            // The id is always the global, non-regional PlayFab board.
            pSocialType = SocialType.Playfab;
            string leaderboardId = GetLeaderboardId(pLeaderboardType, pSocialType);
            _container.SetActive(true);
            _selectedLeaderboard = leaderboardId;
            // Closing the screen calls back here to hide the container again.
            _leaderboardComponent.OnCloseLeaderboard = OnLeaderboardClosed;
            _leaderboardComponent.SelectInitialLeaderboard();
            _leaderboardComponent.Show(pLeaderboardType);
        }
	}

    public void ShowLeaderboardSelectionScreen()
    {
        // The backend value defaults to 1, so PlayFab leaderboards stay off unless the key is
        // explicitly 0.
        bool isPlayfabLeaderboardsDisabled = !(BackendGameData.Instance.GetIntKey(BackendGameData.Variables.DISABLE_PLAYFAB_LEADERBOARDS, 1) == 0);

        if (isPlayfabLeaderboardsDisabled)
        {
            SocialManager.Instance.ShowLeaderboards(true, Rays.LeaderboardType.Score, SocialType.Unity);
        }
        else
        {
            _container.SetActive(true);
            SocialManager.Instance.ShowLeaderboards(true, Rays.LeaderboardType.Score, SocialType.Playfab);
        }
    }

    public void OnLeaderboardClosed()
    {
        _container.SetActive(false);
    }

    public void OnLeaderboardSelectionClosed()
    {
        _container.SetActive(false);
    }

	/// <summary>
	/// pCallback is called only when the user is authenticated; otherwise it is never called.
	/// </summary>
	public void SubmitAchievement(string pAchievementID, Action<bool> pCallback)
	{
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).UnlockAchievement(pAchievementID, pCallback);
        }
	}

    public void OnAchievementUnlocked(bool pUnlocked)
    {
    }

	/// <summary>
	/// When pAuthenticate is false an unauthenticated call shows the connection error. That is the
	/// case when OnUnitySocialLogin retries, so a retry cannot start another login.
	/// </summary>
	public void ShowAchievements(bool pAuthenticate = true)
	{
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
        }
        else
        {
            if (pAuthenticate)
            {
                LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("CONNECTING_LOADING"));
                _showAchievements = true;
                Login(null);
            }
            else
            {
                NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation("ERROR_CONNECTING"), NotificationImageType.Error, true);
                LoadingController.Instance.HideLoadingScreen();
            }
        }
	}

    private ILeaderboard GetLeaderboard(string pLeaderboardId)
    {
        ILeaderboard leaderboard;
        leaderboard = Social.CreateLeaderboard();
        leaderboard.id = pLeaderboardId;

        return leaderboard;
    }

    /// <summary>
    /// Starts the same coroutine as SubmitAllScores.
    /// </summary>
    public void ReportScoresOnLogin()
    {
        StartCoroutine(SubmitScoreRoutine());
    }

    #endregion

    #region Facebook

    void InitCallback()
    {
        // Records an app activation only if initialization worked.
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
    }

    /// <summary>
    /// Read permissions asked for at Facebook login.
    /// </summary>
    private List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };

    /// <summary>
    /// First step of the Facebook chain; does nothing when already logged in.
    /// </summary>
    public void OnConnectPressed()
    {
        if (!FB.IsLoggedIn)
        {
            FB.LogInWithReadPermissions(permissions, LoginFacebookCallBack);
        }
    }

    /// <summary>
    /// Success needs no error, no cancel and a non-empty raw result. The token is saved and the
    /// PlayFab account is linked only if it is not linked yet; if it is linked, the chain stops
    /// here.
    /// </summary>
    void LoginFacebookCallBack(ILoginResult loginResult)
    {
        if (loginResult == null)
        {
            if (_onConnectedResult != null)
            {
                _onConnectedResult(false);
            }
            Debug.Log("Could not log in to facebook.");
        }
        else
        {
            if (String.IsNullOrEmpty(loginResult.Error) && !loginResult.Cancelled && !String.IsNullOrEmpty(loginResult.RawResult))
            {
                Debug.Log("Success while logging into Facebook.");

                GameData.currentGameData.FacebookAuthenticationToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
                if (!GameData.currentGameData.LinkedToFacebook)
                {
                    PelratraBackEndManager.LinkFacebookAccount(Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, true, PlayFabLoginSucessCallBack, PlayFabErrorCallBack);

                }
            }
            else
            {
                if (_onConnectedResult != null)
                {
                    _onConnectedResult(false);
                }
                Debug.Log("Could not log in to facebook.");
            }
        }
    }

    private void PlayFabErrorCallBack(PlayFabError playfabError)
    {
        Debug.Log(playfabError.ErrorMessage);
        Debug.Log(playfabError.ErrorDetails);

    }

    /// <summary>
    /// After linking, asks the Graph API for the user's profile to get name and id.
    /// </summary>
    private void PlayFabLoginSucessCallBack(LinkFacebookAccountResult playfabLoginResult)
    {
        Debug.Log("Success Link.");
        FB.API("/me", Facebook.Unity.HttpMethod.GET, CollectLoggedUserInfoCallback);
    }

    /// <summary>
    /// Reads "name" and "id" from the "/me" JSON. A missing key is caught, reported as a connected
    /// result and leaves the saved data unchanged. On success the name becomes the PlayFab display
    /// name and the local Facebook and display names, and the result callback waits for the PlayFab
    /// update.
    /// </summary>
    void CollectLoggedUserInfoCallback(IGraphResult result)
    {
        if (result == null)
        {
            if (_onConnectedResult != null)
            {
                _onConnectedResult(true);
            }
            Debug.Log("Unable to collect user data on Facebook.");
        }
        else
        {
            if (String.IsNullOrEmpty(result.Error) && !result.Cancelled && !String.IsNullOrEmpty(result.RawResult))
            {
                Debug.Log("Success in collecting user account data on Facebook");

                try
                {
                    Dictionary<string, object> dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

                    string name = dict["name"] as string;
                    string id = dict["id"] as string;
                    
                    PelratraBackEndManager.UpdateUserTitleDisplayName(name, UpdateUserTitleDisplayNameSucessCallback, PlayFabErrorCallBack);

                    GameData.currentGameData.FacebookId = id;
                    GameData.currentGameData.FacebookUserName = name;
                    GameData.currentGameData.DisplayName = name;

                    SaveLoadManager.Save();
                }
                catch (System.Collections.Generic.KeyNotFoundException ex)
                {
                    Debug.Log("Unable to collect user data on Facebook. Error: " + ex.Message);

                    if (_onConnectedResult != null)
                    {
                        _onConnectedResult(true);
                    }
                }
            }
            else
            {
                if (_onConnectedResult != null)
                {
                    _onConnectedResult(true);
                }
                Debug.Log("Unable to collect user data on Facebook.");
            }
        }
    }

    /// <summary>
    /// End of the Facebook chain: sets the username flag and reports success.
    /// </summary>
    private void UpdateUserTitleDisplayNameSucessCallback(UpdateUserTitleDisplayNameResult result)
    {
        SetSetupPlayfabUsername(true);
        Debug.Log("The Display Name field of the user in PlayFab has been updated successfully.");
        if (_onConnectedResult != null)
        {
            _onConnectedResult(true);
        }
    }

    /// <summary>
    /// Follows the native-login name update; it sets the username flag but reports no result.
    /// </summary>
    private void UpdateFromSocialUserTitleDisplayNameSucessCallback(UpdateUserTitleDisplayNameResult result)
    {
        Debug.Log("The Display Name field of the user in PlayFab has been updated successfully.");
        SetSetupPlayfabUsername(true);
    }

    #endregion
}
