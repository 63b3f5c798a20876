/*
 * Runs a single popup shared across scenes that shows yes/no, ok, ask-again and purchase dialogs,
 * each with an optional image and background. Every Show method first calls Enter, which raises
 * the canvas to the front menu index, clears the stored callbacks and takes over the back button.
 * It then stores the new callbacks and turns on only the buttons that dialog needs. Each button
 * handler hides the popup before it runs its callback. Hide lowers the front index again and gives
 * the back button back to its previous owner. The timed yes/no variant drains the image as a
 * progress bar and presses "no" when the time runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopup : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself, so Instance always refers to the
    /// first popup that loaded.
    /// </summary>
    static NotificationPopup _instance;
    public static NotificationPopup Instance
    {
        get { return _instance; }
    }

    public enum NotificationType
    {
        OkPopup,
        YesNoPopUp
    }

    public enum SpecialSource
    {
        None,
        Squads
    }

    [SerializeField] private Text _message;
    [SerializeField] private Image _image;
    [SerializeField] private Sprite[] _sprites;
    [SerializeField] private Button _yesButton;
    [SerializeField] private Button _noButton;
    [SerializeField] private Button _okButton;
    [SerializeField] private Toggle _askAgainToggle;
    [SerializeField] private Button _cancelButton;
    [SerializeField] private GameObject _container;
    /// <summary>
    /// Every button group the dialogs can show; HideAllButtons turns off all of them so that each
    /// Show method starts from an empty row.
    /// </summary>
    [SerializeField] private GameObject[] _buttons;
    [SerializeField] private PurchaseButton _purchaseButton;
    [SerializeField] private PurchaseButton _extraPurchaseButton;
    [SerializeField] private Image _background;

    /// <summary>
    /// Added in Awake; it drives the countdown of the timed popup and is stopped by Hide.
    /// </summary>
    Timer _timer;
    /// <summary>
    /// While true, Update redraws the fill of the image from the timer.
    /// </summary>
    bool _timing;

    System.Action _onYesButtonPressed;
    System.Action _onNoButtonPressed;
    System.Action _onOkButtonPressed;
    System.Action<bool> _onAskAgainTogglePressed;

    Canvas _canvas;

    System.Action _onPurchaseCompleted;
    System.Action _onPurchaseCanceled;
    bool _displayed = false;

    private void Awake()
    {
        if (_instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        _container.SetActive(false);
        _yesButton.onClick.AddListener(OnYesButtonPressed);
        _noButton.onClick.AddListener(OnNoButtonPressed);
        _okButton.onClick.AddListener(OnOkButtonPressed);
        _askAgainToggle.onValueChanged.AddListener(OnAskAgainTogglePressed);
        _cancelButton.onClick.AddListener(OnCancelButtonPressed);
        // The canvas must be on this object; its sortingOrder is what Enter and Hide move up and
        // down.
        _canvas = gameObject.GetComponent<Canvas>();
        _canvas.sortingOrder = 1;
        _timer = gameObject.AddComponent<Timer>();
    }

    public void ShowYesNoPopUp(string pMessage, Monetization.NotificationImageType pImage, bool showBackground = true, Action pOnYesButtonPressed = null, Action pOnNoButtonPressed = null)
    {
        // Enter must come first because it nulls the callbacks; callbacks assigned before it would
        // be lost.
        Enter();
        _message.text = pMessage;
        _onYesButtonPressed = pOnYesButtonPressed;
        _onNoButtonPressed = pOnNoButtonPressed;

        HideAllButtons();
        _background.enabled = showBackground;
        _yesButton.gameObject.SetActive(true);
        _noButton.gameObject.SetActive(true);
        UpdateImage(pImage);
    }

    /// <summary>
    /// Shows the Progress image as a bar that empties over the given time; if the player does not
    /// answer, the "no" path runs.
    /// </summary>
    public void ShowYesNoPopUpTimer(string pMessage, float time, bool showBackground = true, Action pOnYesButtonPressed = null, Action pOnNoButtonPressed = null)
    {
        Enter();
        _message.text = pMessage;
        _onYesButtonPressed = pOnYesButtonPressed;
        _onNoButtonPressed = pOnNoButtonPressed;

        HideAllButtons();
        _background.enabled = showBackground;
        _yesButton.gameObject.SetActive(true);
        _noButton.gameObject.SetActive(true);
        UpdateImage(Monetization.NotificationImageType.Progress);
        SetTimer(time);
    }

    /// <summary>
    /// Turns the image into a horizontal fill starting full; Enter sets the type back to Simple, so
    /// later popups show an unfilled image.
    /// </summary>
    private void SetTimer(float pTime)
    {
        _image.type = Image.Type.Filled;
        _image.fillMethod = Image.FillMethod.Horizontal;
        _image.fillOrigin = 2;
        _image.fillAmount = 1;
        _image.fillClockwise = false;
        _timing = true;
        _timer.StartTiming(pTime, true, TimerEnded);
    }

    /// <summary>
    /// Called by the timer at the end of the countdown, and treated the same as a press of "no",
    /// callback and sound included.
    /// </summary>
    private bool TimerEnded()
    {
        OnNoButtonPressed();
        return true;
    }

    void Update()
    {
        if(_timing)
        {
            // Fill is the fraction of time left: with a total of 10 and 4 elapsed, the bar is at
            // 0.6.
            _image.fillAmount = (_timer.TimerTotalDuration - _timer.TimerCurrentDuration) / _timer.TimerTotalDuration;
        }
    }

    public void ShowYesNoAskAgainPopUp(string pMessage, Monetization.NotificationImageType pImage, bool showBackground = true, bool pCheckboxInitialValue = true, Action pOnYesButtonPressed = null, Action pOnNoButtonPressed = null, Action<bool> pOnAskAgainCheckboxPressed = null)
    {
        Enter();
        _message.text = pMessage;
        _onYesButtonPressed = pOnYesButtonPressed;
        _onNoButtonPressed = pOnNoButtonPressed;
        _onAskAgainTogglePressed = pOnAskAgainCheckboxPressed;

        HideAllButtons();
        _background.enabled = showBackground;
        _yesButton.gameObject.SetActive(true);
        _noButton.gameObject.SetActive(true);
        _askAgainToggle.gameObject.SetActive(true);

        // Set after the new callback is stored, so if this differs from the toggle's current
        // state, the change already reaches the new callback.
        _askAgainToggle.isOn = pCheckboxInitialValue;

        UpdateImage(pImage);
    }

    public void ShowOkPopUp(string pMessage, Monetization.NotificationImageType pImage, bool showBackground = true, Action pOnOkButtonPressed = null)
    {
        Enter();

        _message.text = pMessage;

        _onOkButtonPressed = pOnOkButtonPressed;

        HideAllButtons();
        _background.enabled = showBackground;
        _okButton.gameObject.SetActive(true);

        UpdateImage(pImage);
    }
    public void ShowPurchaseOrder(string pMessage, Monetization.NotificationImageType pImage, Monetization.InventoryItemType pType, int pCost, Action pOnPurchaseCompleted, Action pOnPurchaseCanceled, SpecialSource pSource = SpecialSource.None)
    {
        Enter();
        _message.text = pMessage;

        _onPurchaseCompleted = pOnPurchaseCompleted;
        _onPurchaseCanceled = pOnPurchaseCanceled;

        HideAllButtons();
        _purchaseButton.gameObject.SetActive(true);
        _cancelButton.gameObject.SetActive(true);

        // When Initialize reports false for a coin price, a second button offers the same purchase
        // in gems at the converted cost, and it reports to the same completion handler.
        if (!_purchaseButton.Initialize(pType, pCost, pSource, OnPurchaseCompleted))
        {
            if(pType == Monetization.InventoryItemType.Coins)
            {
                _extraPurchaseButton.gameObject.SetActive(true);
                _extraPurchaseButton.Initialize(Monetization.InventoryItemType.Gems, Monetization.InventoryController.ValueConversionToGems(pCost), pSource, OnPurchaseCompleted);
            }
        }
        UpdateImage(pImage);

    }

    /// <summary>
    /// None hides the image's parent frame. An index past the sprite array leaves the frame visible
    /// with its previous sprite.
    /// </summary>
    private void UpdateImage(Monetization.NotificationImageType pImage)
    {
        if (pImage != Monetization.NotificationImageType.None)
        {
            _image.transform.parent.gameObject.SetActive(true);
            if ((int)pImage < _sprites.Length)
            {
                _image.sprite = _sprites[(int)pImage];
            }
        }
        else
        {
            _image.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the popup whether or not the purchase succeeded; the completion callback runs only on
    /// success.
    /// </summary>
    public void OnPurchaseCompleted(bool pSuccess)
    {
        Hide();

        if (_onPurchaseCompleted != null && pSuccess)
        {
            _onPurchaseCompleted();
        }
    }

    public void OnPurchaseCanceled()
    {
        Hide();
    }

    public void OnCancelButtonPressed()
    {
        Hide();

        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.PopupButton);

        if (_onPurchaseCanceled != null)
        {
            _onPurchaseCanceled();
        }
    }

    /// <summary>
    /// The callback runs after Hide, so a callback that opens another popup through Enter is not
    /// closed by this one's Hide.
    /// </summary>
    public void OnYesButtonPressed()
    {
        Hide();

        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.PopupButton);

        if (_onYesButtonPressed != null)
        {
            _onYesButtonPressed();
        }
    }

    public void OnNoButtonPressed()
    {
        Hide();

        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.PopupButton);

        if (_onNoButtonPressed != null)
        {
            _onNoButtonPressed();
        }
    }

    public void OnAskAgainTogglePressed(bool pValue)
    {
        if (_onAskAgainTogglePressed != null)
        {
            _onAskAgainTogglePressed(pValue);
        }
    }

    public void OnOkButtonPressed()
    {
        Hide();

        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.PopupButton);

        if (_onOkButtonPressed != null)
        {
            _onOkButtonPressed();
        }
    }

    /// <summary>
    /// Each Enter raises the shared front index by one, so the popup draws above the menu that
    /// opened it; Hide undoes this only while _displayed is set.
    /// </summary>
    public void Enter()
    {
        _displayed = true;
        MenusController.FRONT_INDEX++;
        _canvas.sortingOrder = MenusController.FRONT_INDEX;
        _background.enabled = true;
        _image.type = Image.Type.Simple;
        _onNoButtonPressed = null;
        _onYesButtonPressed = null;
        _onOkButtonPressed = null;
        _onPurchaseCanceled = null;
        _onPurchaseCanceled = null;
        _container.SetActive(true);
        // The back button becomes ExitPopup for as long as the popup is open; Hide restores the
        // previous callback.
        BackButtonHandler.Instance.AssignCallback(ExitPopup, true);
    }

    /// <summary>
    /// The back button takes the "no" path if one was given, else the "ok" path, else the
    /// purchase-cancel path; the popup is hidden first in each case.
    /// </summary>
    void ExitPopup()
    {
        Hide();

        if(_onNoButtonPressed != null)
        {
            _onNoButtonPressed();
        }
        else if(_onOkButtonPressed != null)
        {
            _onOkButtonPressed();
        }
        else if (_onPurchaseCanceled != null)
        {
            _onPurchaseCanceled();
        }
    }

    public void Hide()
    {
        // The index is only lowered and the back button only handed back when this popup raised
        // and took them, so calling Hide twice does not push other menus behind.
        if(_displayed)
        {
            MenusController.FRONT_INDEX--;
            BackButtonHandler.Instance.RestoreOldCallback();
        }
        // Keeps the canvas at the current front index after it drops, so it draws no higher than
        // the menus still open.
        _canvas.sortingOrder = MenusController.FRONT_INDEX;
        _displayed = false;
        // Stopping here keeps a pending countdown from pressing "no" after the popup has closed in
        // some other way.
        _timer.Stop();
        _container.SetActive(false);
    }

    private void HideAllButtons()
    {
        for (int i = 0; i != _buttons.Length; ++i)
        {
            _buttons[i].SetActive(false);
        }

        _askAgainToggle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Also puts the sprite on the popup image as a side effect; returns null when the type has no
    /// sprite.
    /// </summary>
    public Sprite GetNotificationSprite(Monetization.NotificationImageType pType)
    {
        if((int)pType < _sprites.Length)
        {
            Sprite s = _sprites[(int)pType];
            _image.sprite = s;
            return s;
        }
        return null;
    }
}
