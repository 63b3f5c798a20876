/*
 * Button that connects to PlayFab, makes sure the game clock has server time, and reports the
 * outcome through OnBackEndConnected. A press disables the button. If
 * LoadingBackEndMenuState.loogedInToPlayfab is already set, it goes straight to pulling server
 * time. Otherwise it logs in, loads the full backend information, and pulls server time only when
 * no online clock is available. Every way a request can end makes the button interactable again.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ConnectToBackendButton : MonoBehaviour {

    private Action<bool> _onBackEndConnected;
    private Button _button;
    public Action<bool>  OnBackEndConnected
    {
        get
        {
            return _onBackEndConnected;
        }
        set
        {
            _onBackEndConnected = value;
        }
    }

    private void Awake()
    {
        _button = gameObject.GetComponent<Button>();
        _button.onClick.AddListener(TryToConnect);
    }

    private void TryToConnect()
    {
        _button.interactable = false;
        ConnectWithBackend(_onBackEndConnected);
    }

    private void ConnectWithBackend(Action<bool> pOnBackEndConnected)
    {
        // Stores the same callback that TryToConnect passed in, so the stored callback does not
        // change.
        OnBackEndConnected = pOnBackEndConnected;

        if (LoadingBackEndMenuState.loogedInToPlayfab)
        {
            GetServerTime();
        }
        else
        {
            BackEndConnector.Instance.Login(OnLoginCompleted, OnPlayfabError);
        }
    }

    /// <summary>
    /// Both login and information errors come here. The flag is cleared so the next press logs in
    /// again, and OnBackEndConnected is not called on this path.
    /// </summary>
    private void OnPlayfabError(PlayFabError pError)
    {
        LoadingBackEndMenuState.loogedInToPlayfab = false;
        _button.interactable = true;

        NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation("LOGIN_ERROR"), Monetization.NotificationImageType.Error, true);
    }

    protected void OnLoginCompleted(LoginResult pResult)
    {
        GetCompleteInformation();
    }

    protected void GetCompleteInformation()
    {
        // Marked logged in before the information request; a failure there clears the flag so the
        // next try logs in and loads the information again.
        LoadingBackEndMenuState.loogedInToPlayfab = true;

        BackEndConnector.Instance.GetCompleteBackEndInformation(OnInformationReturnedSuccesfully, OnPlayfabError);
    }

    protected void OnInformationReturnedSuccesfully()
    {
        if (GameClock.Instance.IsOnlineClockAvailable())
        {
            if (_onBackEndConnected != null)
            {
                _onBackEndConnected(true);
            }

            _button.interactable = true;
        }
        else
        {
            GetServerTime();
        }
    }

    protected void GetServerTime()
    {
        GameClock.Instance.PullServerTime(OnServerTimeReturned);
    }

    /// <summary>
    /// Receives false when the server time could not be fetched. An error popup then shows before
    /// the callback gets the same result.
    /// </summary>
    private void OnServerTimeReturned(bool pResult)
    {
            _button.interactable = true;

        if (!pResult)
        {
            NotificationPopup.Instance.ShowOkPopUp(LocalizationManager.Instance.GetTranslation("ERROR_CONNECTING"), Monetization.NotificationImageType.Error, true);
        }
        
        if (_onBackEndConnected != null)
        {
            _onBackEndConnected(pResult);
        }
    }
}
