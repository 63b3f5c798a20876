/*
 * Startup menu state that logs in to the PlayFab back end, fetches its data, and then either moves
 * to the state named in GOTO_STATE or shows a force-update view. Entering resets the timeout flag,
 * shows the regular view and starts the login. The login goes through the social provider first
 * when the game data asks for it outside the editor, and otherwise goes straight to the back-end
 * connector. The login error, the data error and an unusable version all call ContinueToMainMenu.
 * OnExecute also continues once the screen reports a timeout, until a parsed version check clears
 * _shouldTimeOut.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

public class LoadingBackEndMenuState : Rays.MenuState
{

    public const string STATE_NAME = "LoadingBackEndMenuState";

    /// <summary>
    /// This is static and writable, so other code can change where ContinueToMainMenu sends the
    /// machine.
    /// </summary>
    public static string GOTO_STATE = "MainMenuState";
    public static bool usingBackend = true;

    public static bool loogedInToPlayfab;

    /// <summary>
    /// While this is true, OnExecute continues as soon as the screen's TimeOut is set. It is
    /// cleared only after OnInfoReturned has parsed both versions, so a force-update view is not
    /// replaced by the timeout.
    /// </summary>
    bool _shouldTimeOut;

    public LoadingBackEndMenuState(MenusController pController) : base(pController)
    {
        // The screen reference is looked up in the constructor, so _screen is set before any
        // OnEnter runs.
        LoadState();
    }

    public override void LoadState()
    {
        _screen = GameObject.FindObjectOfType<LoadingBackEndScreen>();
        base.LoadState();
    }

    public override void OnEnter()
    {
        usingBackend = true;
        _shouldTimeOut = true;
        ((LoadingBackEndScreen)_screen).GoToStoreButton.onClick.AddListener(OnGoToStoreButtonPressed);
        // Resets to the regular view in case an earlier visit left the force-update view showing.
        ShowRegularView();
        base.OnEnter();
        SetVersionText();
        if(usingBackend)
        {
            Login();
        }
        else
        {
            ContinueToMainMenu();
        }
    }

    void OnGoToStoreButtonPressed()
    {
        Application.OpenURL("market://details?id=com.galrenix.dodge");
    }

    public override void OnExecute()
    {
        if(_shouldTimeOut && ((LoadingBackEndScreen)_screen).TimeOut)
        {
            ContinueToMainMenu();
        }
        base.OnExecute();
    }

    public override void OnExit()
    {
        base.OnExit();
        ((LoadingBackEndScreen)_screen).GoToStoreButton.onClick.RemoveAllListeners();
    }

    void SetVersionText()
    {
        ((LoadingBackEndScreen)_screen).VersionText.text = "v" + Application.version;
    }

    protected void Login()
    {
        ((LoadingBackEndScreen)_screen).StatusText.text = LocalizationManager.Instance.GetTranslation("LOGGING_IN");
        // The social provider login runs only in device builds with UsingSocialBackend set. In the
        // editor, or without that flag, the back-end connector logs in directly.
        if(GameData.currentGameData.UsingSocialBackend && !Application.isEditor)
        {
            Debug.Log("Login with provider");
            SocialManager.Instance.Login(OnProviderLogResult, true);
        }
        else if(usingBackend)
        {
            BackEndConnector.Instance.Login(OnLoginCallback, OnApiCallError);
        }
    }

    protected void OnProviderLogResult(bool pSuccess)
    {
        // pSuccess is not read. Whatever the provider returns, the PlayFab login follows, with the
        // same success and error callbacks as the direct path.
        if (usingBackend)
        {
            Debug.Log("Log in anonymous to playfab");
            PelratraBackEndManager.Login(OnLoginCallback, OnApiCallError);
        }
        else
        {
            ContinueToMainMenu();
        }
    }

    private void OnLoginCallback(LoginResult result)
    {
        // This is set before the data request, so it records the login even if fetching the
        // back-end information then fails.
        loogedInToPlayfab = true;
        BackEndConnector.Instance.GetCompleteBackEndInformation(OnInfoReturned, OnInformationError);
    }

    protected void OnInformationError(PlayFab.PlayFabError err)
    {
        // A failed data fetch is not shown on the status line. The game moves on without the
        // version check.
        ContinueToMainMenu();
    }

    protected void OnApiCallError(PlayFab.PlayFabError err)
    {
        // Builds one log entry from the HTTP code, the error and each detail pair, then shows the
        // error text in red on the status line. A null error skips the report but still continues.
        if(err != null)
        {
            var httpCode = string.Format("HTTP:{0}", err.HttpCode);
            var errorMessage = string.Format("ERROR:{0} -- {1}", err.Error, err.ErrorMessage);
            string Details = string.Empty;
            if (err.ErrorDetails != null)
            {
                foreach (var pair in err.ErrorDetails)
                {
                    Details += string.Format("{0} \n", pair.ToString());
                }
            }
            Debug.LogError(string.Format("{0}\n {1}\n {2}\n", httpCode, errorMessage, Details));
            ((LoadingBackEndScreen)_screen).StatusText.text = errorMessage;
            ((LoadingBackEndScreen)_screen).StatusText.color = Color.red;
        }
        ContinueToMainMenu();
    }

    protected void OnInfoReturned()
    {

        // The minimum version comes from the back-end key. The Android override key replaces it
        // whenever that key is non-empty.
        string disableBundleValue = BackendGameData.Instance.GetStringKey(BackendGameData.Variables.CURRENT_GAME_VERSION, string.Empty);
        string platformOverrideBundleValue = BackendGameData.Instance.GetStringKey(BackendGameData.Variables.CURRENT_GAME_VERSION_OVERRIDE_ANDROID, string.Empty);
        
        if (platformOverrideBundleValue != string.Empty)
            disableBundleValue = platformOverrideBundleValue;

        // Both strings need at least three dotted integer parts, or int.Parse or the indexing
        // throws, and an empty value fails here; the catch below then skips the check.
        var splitDisabledValue = disableBundleValue.Split('.');
        var splitAppValue = Application.version.Split('.');

        int[] intSplitDisabledValue;
        int[] intSplitAppValue;
        try
        {
            intSplitDisabledValue = new int[] { int.Parse(splitDisabledValue[0]), int.Parse(splitDisabledValue[1]), int.Parse(splitDisabledValue[2]) };
            intSplitAppValue = new int[] { int.Parse(splitAppValue[0]), int.Parse(splitAppValue[1]), int.Parse(splitAppValue[2]) };
        }
        catch (System.Exception)
        {
            // Unusable version values: continue without the check, keeping the timeout as a fallback.
            ContinueToMainMenu();
            return;
        }

        // From here the timeout can no longer move on, so the comparison below alone decides
        // between continuing and the force-update view.
        _shouldTimeOut = false;

        // Compares the major, minor and patch parts in turn and stops at the first difference. App
        // 1.4.0 against 1.3.9: 1 vs 1 gives 0, 4 vs 3 gives 1, the loop ends, and the game
        // continues. App 1.2.5 against 1.3.0 gives -1 at the second part and shows the
        // force-update view. Parts after the third are ignored.
        int comparison = 0;
        for (int i = 0; i < 3 && comparison == 0; i++)
            comparison = intSplitAppValue[i].CompareTo(intSplitDisabledValue[i]);

        if (comparison >= 0)
        {
            ContinueToMainMenu();
        }
        else
        {
            ShowForceUpdate();
        }
    }

    void ShowRegularView()
    {
        ((LoadingBackEndScreen)_screen).RegularViewGameObject.SetActive(true);
        ((LoadingBackEndScreen)_screen).ForceUpdateGameObject.SetActive(false);
    }

    void ShowForceUpdate()
    {
        ((LoadingBackEndScreen)_screen).ForceUpdateGameObject.SetActive(true);
        ((LoadingBackEndScreen)_screen).RegularViewGameObject.SetActive(false);
    }

    public void ContinueToMainMenu()
    {
        // While the screen's ActiveLoadingScreen is false, this call does nothing and the state
        // stays active.
        if (((LoadingBackEndScreen)_screen).ActiveLoadingScreen)
        {
            _parentMachine.ChangeState(GOTO_STATE);
        }
    }

    public override string GetStateName()
    {
        return STATE_NAME;
    }
}
