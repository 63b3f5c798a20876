/*
 * A loading screen with a ten-second timeout. While the screen is active, Update counts the timer
 * down and raises TimeOut once it reaches zero. Entering the screen restarts the timer and clears
 * the flag, and ResetTimeOut lets callers push the deadline back.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoadingBackEndScreen : CubitosScreen
{
    [SerializeField] Text _statusText;
    [SerializeField] Text _versionText;
    [SerializeField] GameObject _regularViewGameObject;
    [SerializeField] GameObject _forceUpdateGameObject;
    [SerializeField] Button _goToStoreButton;

    private bool _timeOut;
    private bool _activeLoadingScreen;
    private const float TIME_OUT_TIME = 10f;
    private float _timeToTimeOut = TIME_OUT_TIME;

    public Text VersionText
    {
        get { return _versionText; }
    }

    public Text StatusText
    {
        get { return _statusText; }
    }

    public bool TimeOut
    {
        get { return _timeOut; }
    }

    public bool ActiveLoadingScreen
    {
        get { return _activeLoadingScreen; }
    }

    public GameObject ForceUpdateGameObject
    {
        get { return _forceUpdateGameObject; }
    }

    public GameObject RegularViewGameObject
    {
        get { return _regularViewGameObject; }
    }

    public Button GoToStoreButton
    {
        get
        {
            return _goToStoreButton;
        }
    }

    public override void EnterScreen(bool pAnimated = true)
    {
        _activeLoadingScreen = true;
        _timeOut = false;
        _timeToTimeOut = TIME_OUT_TIME;
        // Passes true to the base, so entry always requests the animated variant whatever
        // pAnimated says.
        base.EnterScreen(true);
    }

    public override void ExitScreen()
    {
        _activeLoadingScreen = false;
        base.ExitScreen();
    }

    public void ResetTimeOut()
    {
        _timeToTimeOut = TIME_OUT_TIME;
    }

    /// <summary>
    /// TimeOut stays true until the next EnterScreen, because ResetTimeOut refills the timer but
    /// does not clear the flag. ExitScreen stops the countdown and leaves the flag as it is.
    /// </summary>
    public override void Update()
    {
        if (_activeLoadingScreen == true)
        {
            if (_timeToTimeOut <= 0)
            {
                _timeOut = true;
            }
            else
            {
                _timeToTimeOut -= Time.deltaTime;
            }
        }
        base.Update();
    }
}
