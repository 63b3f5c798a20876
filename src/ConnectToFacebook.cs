/*
 * Connects the player's Facebook account to the PlayFab account and reports the result through a
 * per-call callback and a static OnFacebookConnected hook. Connect logs into Facebook if needed,
 * then either finishes at once or links the token to the current PlayFab account. If PlayFab
 * reports the Facebook account as already claimed, the player may confirm logging in with it
 * instead, which reloads all back-end data through BackEndConnector. Both paths then read the
 * Facebook profile and set it as the display name. They end in ProcessCompleted, which hides the
 * loading screen, notifies listeners and saves.
 */
using Facebook.Unity;
using Facebook.MiniJSON;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab;

public class ConnectToFacebook
{
    /// <summary>
    /// Replaced on each Connect call; receives the result flag and a message.
    /// </summary>
    private System.Action<bool, string> _onSocialConnectResult;
    /// <summary>
    /// Set by Connect; when false, a successful Facebook login counts as success without any
    /// linking.
    /// </summary>
    private bool _linkAccount;
    /// <summary>
    /// Static, so it is shared by all instances and fires on every completion.
    /// </summary>
    private static System.Action<bool> _onFacebookConnected;
    /// <summary>
    /// True when the PlayFab session came from logging in with Facebook rather than linking; this
    /// decides whether back-end data is reloaded.
    /// </summary>
    private bool _login;
    List<string> permissions = new List<string>() { "public_profile", "email", "user_friends" };

    public bool IsConnected()
    {
        // Reads the saved flag only; no Facebook call is made.
        return GameData.currentGameData.LinkedToFacebook;
    }

    public static System.Action<bool> OnFacebookConnected
    {
        get
        {
            return _onFacebookConnected;
        }
        set
        {
            _onFacebookConnected = value;
        }
    }

    private void Awake()
    {
        FB.Init(InitCallback, null);
    }

    private void InitCallback()
    {
       
        // After SDK init, stores the current access token in game data if one exists and is not
        // empty, so Connect can skip the login dialog.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            if (AccessToken.CurrentAccessToken != null &&
               AccessToken.CurrentAccessToken.TokenString != null &&
               AccessToken.CurrentAccessToken.TokenString != string.Empty)
            {
                Debug.Log("Authentication Token received");
                GameData.currentGameData.FacebookAuthenticationToken = AccessToken.CurrentAccessToken.TokenString;
            }
        }
    }

    public void Connect(System.Action<bool, string> pOnConnectedResult, bool pLinkAccount)
    {
        LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("CONNECTING_LOADING"), false);

        _onSocialConnectResult = pOnConnectedResult;
        _linkAccount = pLinkAccount;

        // An existing Facebook session with a stored token and a live access token skips the
        // permission dialog.
        if (FB.IsLoggedIn && GameData.currentGameData.FacebookAuthenticationToken != string.Empty &&
            GameData.currentGameData.FacebookAuthenticationToken != null &&
            AccessToken.CurrentAccessToken != null)
        {
            LinkToFacebookAccount();
        }
        else
        {
            FB.LogInWithReadPermissions(permissions, LoginFacebookCallBack);
        }
    }

    private void LoginFacebookCallBack(ILoginResult loginResult)
    {
        // A null result, an error, a cancel or an empty raw result all end as failure with the
        // same message.
        if (loginResult == null)
        {
            ProcessCompleted(false, LocalizationManager.Instance.GetTranslation("FACEBOOK_COULD_NOT_LOGIN"));
            Debug.Log(LocalizationManager.Instance.GetTranslation("FACEBOOK_COULD_NOT_LOGIN"));
            return;
        }

        if (string.IsNullOrEmpty(loginResult.Error) && !loginResult.Cancelled && !string.IsNullOrEmpty(loginResult.RawResult))
        {
            Debug.Log(LocalizationManager.Instance.GetTranslation("FACEBOOK_LOGIN_SUCCESS"));
            LinkToFacebookAccount();
        }
        else
        {
            ProcessCompleted(false, LocalizationManager.Instance.GetTranslation("FACEBOOK_COULD_NOT_LOGIN"));
            Debug.Log(LocalizationManager.Instance.GetTranslation("FACEBOOK_COULD_NOT_LOGIN"));
        }
    }

    private void LinkToFacebookAccount()
    {
        // In link mode, an account already flagged as linked with a stored token finishes as
        // success with no back-end call; otherwise the current access token is linked. Outside
        // link mode the Facebook login alone is the success.
        if (_linkAccount)
        {
            if (GameData.currentGameData.LinkedToFacebook &&
                GameData.currentGameData.FacebookAuthenticationToken != null &&
                GameData.currentGameData.FacebookAuthenticationToken != string.Empty)
            {
                ProcessCompleted(true);
            }
            else
            {
                _login = false;
                PelratraBackEndManager.LinkFacebookAccount(AccessToken.CurrentAccessToken.TokenString, false, PlayFabLinkSucessCallBack, OnLinkAccountFailed);
            }
        }
        else
        {
            ProcessCompleted(true);
        }
    }

    /// <summary>
    /// Reached only from the override prompt. It replaces the current PlayFab session with the one
    /// tied to the Facebook account.
    /// </summary>
    protected void LoginWithFacebook()
    {
        LoadingController.Instance.ShowLoadingScreen(null, LocalizationManager.Instance.GetTranslation("LOGGING_IN_LOADING"), false);
        _login = true;
        PelratraBackEndManager.LoginWithFacebook(AccessToken.CurrentAccessToken.TokenString, OnLoginWithFacebookSucceed, OnLoginError, false);
    }


    /// <summary>
    /// An already-claimed account is not treated as a failure: the player is asked whether to
    /// switch to it. Other errors clear the linked flag, report failure and show the server's
    /// message; a null error clears the flag and shows a generic popup.
    /// </summary>
    protected void OnLinkAccountFailed(PlayFabError pError)
    {
        LoadingController.Instance.HideLoadingScreen();
        if(pError != null)
        {
            if (pError.Error == PlayFabErrorCode.LinkedAccountAlreadyClaimed)
            {
                ValidateOverride();
            }
            else
            {
                ProcessCompleted(false, LocalizationManager.Instance.GetTranslation("FACEBOOK_LINK_ERROR"));
                GameData.currentGameData.LinkedToFacebook = false;
                NotificationPopup.Instance.ShowOkPopUp(pError.ErrorMessage, Monetization.NotificationImageType.Error);
            }
        }
        else
        {
            GameData.currentGameData.LinkedToFacebook = false;
            NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation("ERROR"), Monetization.NotificationImageType.Error);
        }
    }

    protected void ValidateOverride()
    {

        string serverOverride = LocalizationManager.Instance.GetTranslation("SERVER_OVERRIDE");
        // Yes calls LoginWithFacebook and No calls CancelLogin.
        NotificationPopup.Instance.ShowYesNoPopUp(serverOverride, Monetization.NotificationImageType.Warning, true, LoginWithFacebook, CancelLogin);
      
    }

    protected void CancelLogin()
    {
        GameData.currentGameData.LinkedToFacebook = false;
        ProcessCompleted(false, LocalizationManager.Instance.GetTranslation("FACEBOOK_CONNECTION_CANCELED"));
    }

    protected void OnLoginWithFacebookSucceed(LoginResult pResul)
    {
        // Stores the token and clears the notification flag, so the statistics step of the reload
        // registers the new account for notifications. After a login, the whole back-end state is
        // pulled before the profile is read.
        GameData.currentGameData.FacebookAuthenticationToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
        GameData.currentGameData.RegisteredForPlayfabNotification = false;

        if(_login)
        {
            LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("FACEBOOK_GETTING_INFORMATION"));
            BackEndConnector.Instance.GetCompleteBackEndInformation(OnReloadInformationCompleted, OnReloadingInformationFailed);
        }
        else
        {
            GetFacebookInformation();
        }
 
    }

    protected void OnReloadInformationCompleted()
    {
        GetFacebookInformation();
    }

    protected void OnReloadingInformationFailed(PlayFabError pError)
    {
        // A failed reload still reports success, because the Facebook login itself worked.
        ProcessCompleted(true);
    }
 
    private void PlayFabLinkSucessCallBack(LinkFacebookAccountResult playfabLoginResult)
    {
        // After linking, only the profile still needs reading; back-end data is not reloaded.
        GameData.currentGameData.FacebookAuthenticationToken = AccessToken.CurrentAccessToken.TokenString;
        Debug.Log("Success Link.");

        _login = false;

        GetFacebookInformation(); 
    }

    private void GetFacebookInformation()
    {
        FB.API("/me", HttpMethod.GET, CollectLoggedUserInfoCallback);    
    }

    private void CollectLoggedUserInfoCallback(IGraphResult result)
    {
        // Any failure to read the profile, including a missing name or id key, still reports
        // success, since the account step before it is done. On success the Facebook name becomes
        // both the stored display name and the requested PlayFab display name.
        if (result == null)
        {
            ProcessCompleted(true);
            Debug.Log("Unable to collect user data on Facebook.");
            return;
        }
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && !string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Success in collecting user account data on Facebook");
            try
            {
                var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

                string name = dict["name"] as string;
                string id = dict["id"] as string;
                Debug.Log(id + " - " + name);
                string titleId = name;

                GameData.currentGameData.FacebookId = id;
                GameData.currentGameData.FacebookUserName = name;
                GameData.currentGameData.DisplayName = titleId;

                PelratraBackEndManager.UpdateUserTitleDisplayName(titleId,UpdateUserTitleDisplayNameSucessCallback, OnUpdateDisplayTitleIdFailed);
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                Debug.Log("Unable to collect user data on Facebook. Error: " + e.Message);
                ProcessCompleted(true);
            }
        }
        else
        {
            ProcessCompleted(true);
            Debug.Log("Unable to collect user data on Facebook.");
        }
    }

    private void OnUpdateDisplayTitleIdFailed(PlayFabError pError)
    {
        Debug.LogError("Failed updating display name: " + pError.ToString() + " - " + pError.ErrorMessage);
        ProcessCompleted(false, LocalizationManager.Instance.GetTranslation("FACEBOOK_FAILED_DN_UPDATE"));
    }

    private void UpdateUserTitleDisplayNameSucessCallback(UpdateUserTitleDisplayNameResult result)
    {
        // Marks the username as set up and stores the name the server returned.
        SocialManager.Instance.SetSetupPlayfabUsername(true);
        GameData.currentGameData.DisplayName = result.DisplayName;
        ProcessCompleted(true);
        NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation("FACEBOOK_LINK_SUCCESS"), Monetization.NotificationImageType.Success);
        Debug.Log("The Display Name field of the user in PlayFab has been updated successfully. " + result.DisplayName);

    }




    private void OnLoginError(PlayFabError pError)
    {
        // Clearing the stored token makes the next Connect open the Facebook login again instead
        // of skipping it.
        GameData.currentGameData.LinkedToFacebook = false;
        GameData.currentGameData.FacebookAuthenticationToken = string.Empty;
        Debug.Log(pError.Error + " - " + pError.ErrorMessage);
        ProcessCompleted(false, LocalizationManager.Instance.GetTranslation("FACEBOOK_LINK_ERROR"));
    }

    protected void ProcessCompleted(bool pResult, string pMesage = "")
    {
       
        // On success an empty message is replaced with the translated success text; failures keep
        // the message passed in. Both listeners are called before the save, and the save runs even
        // when no listener is set.
        LoadingController.Instance.HideLoadingScreen();
        if (_onSocialConnectResult != null)
        {
            if (pResult && pMesage == string.Empty)
            {
                pMesage = LocalizationManager.Instance.GetTranslation("FACEBOOK_CONNECTION_SUCCESS");
            }
            _onSocialConnectResult(pResult, pMesage);
        }

        if (_onFacebookConnected != null)
        {
            _onFacebookConnected(pResult);
        }

        SaveLoadManager.Save(false);
    }


    /// <summary>
    /// Unlink success and failure both take the same route as a Facebook login success: a full
    /// back-end reload when _login is set, otherwise a profile read.
    /// </summary>
    protected void OnUnlinkCustomIdSucceded(UnlinkCustomIDResult pResult)
    {
        string loginWithCustomIdMsg = LocalizationManager.Instance.GetTranslation("ACCOUNT_LINK_SUCCESS");
        if (_login)
        {    
            LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("FACEBOOK_GETTING_INFORMATION"));     
            BackEndConnector.Instance.GetCompleteBackEndInformation(OnReloadInformationCompleted, OnReloadingInformationFailed);
        }      
        else
        {
            GetFacebookInformation();
        }
    }

    protected void OnUnlinkCustomIdFailed(PlayFabError pError)
    {
        string loginWithCustomIdMsg = LocalizationManager.Instance.GetTranslation("ACCOUNT_LINK_SUCCESS");
        if (_login)
        {
            LoadingController.Instance.ShowLoadingScreen(LocalizationManager.Instance.GetTranslation("FACEBOOK_GETTING_INFORMATION"));
            BackEndConnector.Instance.GetCompleteBackEndInformation(OnReloadInformationCompleted, OnReloadingInformationFailed);
        }
        else
        {
            GetFacebookInformation();
        }
    }

}
