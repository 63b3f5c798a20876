/*
 * Shows a three-option gem store when the player lacks gems for a purchase, and credits the pack
 * the player picks. ShowPopup calls Enter, which clears every stored callback, opens the panel and
 * fills in the fixed amounts and prices; only then does ShowPopup store the caller's bought and
 * cancel callbacks, so that order must hold. Pressing an option hides the panel, credits gems
 * through InventoryController, saves, and shows a notification whose confirm runs the bought
 * callback. Cancel hides the panel and runs the cancel callback.
 */
using System;
using Monetization;
using Rays;
using UnityEngine;
using UnityEngine.UI;

public class BuyMoreGemsPopup : MonoBehaviour
{
    /// <summary>
    /// {1} receives the plural suffix chosen in ShowPopup.
    /// </summary>
    private const string GEMS_NEEDED_FORMAT_STRING = "For this purchase you need {0} more gem{1}.";

    private static BuyMoreGemsPopup _instance;
    [SerializeField] private GameObject _container;
    [SerializeField] private Text _numberOfCurrentGems;
    [SerializeField] private Text _gemsNeeded;
    [SerializeField] private Button _bestOptionButton;
    [SerializeField] private Button _secondBestOptionButton;
    [SerializeField] private Button _thirdBestOptionButton;
    [SerializeField] private Text _bestOptionNumber;
    [SerializeField] private Text _secondBestOptionNumber;
    [SerializeField] private Text _thirdBestOptionNumber;
    [SerializeField] private Text _bestOptionCost;
    [SerializeField] private Text _secondBestOptionCost;
    [SerializeField] private Text _thirdBestOptionCost;
    [SerializeField] private Button _cancelPurchaseButton;
    private Action _onBuyFirstBestOption;
    private Action _onBuySecondBestOption;
    private Action _onBuyThirdBestOption;
    private Action _onCancelPurchaseButtonPressed;
    private Action _onGemsBought;
    /// <summary>
    /// Parallel arrays indexed by option priority 0 to 2; SetupPurchaseOptions fills both, and each
    /// button handler reads them by the same index.
    /// </summary>
    private int[] _amounts = new int[3];
    private string[] _prices = new string[3];

    public static BuyMoreGemsPopup Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Keeps a single persistent instance; a duplicate destroys its object before the panel is
    /// hidden or listeners are added, so the listeners are registered once.
    /// </summary>
    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);

        _container.SetActive(false);

        _cancelPurchaseButton.onClick.AddListener(OnCancelPurchaseButtonPressed);
        _bestOptionButton.onClick.AddListener(OnBestOptionPurchaseButtonPressed);
        _secondBestOptionButton.onClick.AddListener(OnSecondBestOptionPurchaseButtonPressed);
        _thirdBestOptionButton.onClick.AddListener(OnThirdBestOptionPurchaseButtonPressed);
    }

    public void OnCancelPurchaseButtonPressed()
    {
        Hide();
        AudioManager.Instance.PlayAudio(AudioTracks.PopupButton, false, false, 1.0f, 1.0f);
        if (_onCancelPurchaseButtonPressed != null)
        {
            _onCancelPurchaseButtonPressed();
        }
    }

    public void Enter()
    {
        _onBuyFirstBestOption = null;
        _onBuySecondBestOption = null;
        _onBuyThirdBestOption = null;
        _onCancelPurchaseButtonPressed = null;
        _onGemsBought = null;
        _container.SetActive(true);

        SetupPurchaseOptions();
    }

    private void SetupPurchaseOptions()
    {
        _prices[0] = "$0.99";
        _prices[1] = "$2.49";
        _prices[2] = "$4.99";
        _amounts[0] = 90;
        _amounts[1] = 300;
        _amounts[2] = 600;

        SetupPurchaseButton(_bestOptionButton, _bestOptionNumber, _bestOptionCost, 0);
        SetupPurchaseButton(_secondBestOptionButton, _secondBestOptionNumber, _secondBestOptionCost, 1);
        SetupPurchaseButton(_thirdBestOptionButton, _thirdBestOptionNumber, _thirdBestOptionCost, 2);
    }

    /// <summary>
    /// Writes only the texts; pButton is left alone because each button's listener is fixed in
    /// Awake.
    /// </summary>
    private void SetupPurchaseButton(Button pButton, Text pNumberText, Text pCostText, int pButtonPriority)
    {
        pNumberText.text = "x" + _amounts[pButtonPriority];
        pCostText.text = _prices[pButtonPriority];
    }

    public void ShowPopup(int pCostFailedPurchase, Action pOnGemsBought, Action pOnCancelGemPurchase)
    {
        Enter();
        _numberOfCurrentGems.text = GameData.currentGameData.GemsBalance.ToString();
        // Shortfall against the current balance: a cost of 100 with 40 gems gives 60 and the text
        // "gems", while a shortfall of 1 or less gets no suffix.
        int neededGems = pCostFailedPurchase - GameData.currentGameData.GemsBalance;
        if (neededGems > 1)
        {
            _gemsNeeded.text = string.Format(GEMS_NEEDED_FORMAT_STRING, neededGems, "s");
        }
        else
        {
            _gemsNeeded.text = string.Format(GEMS_NEEDED_FORMAT_STRING, neededGems, string.Empty);
        }

        // Assigned after Enter because Enter nulls both fields.
        _onGemsBought = pOnGemsBought;
        _onCancelPurchaseButtonPressed = pOnCancelGemPurchase;
    }

    public void OnBestOptionPurchaseButtonPressed()
    {
        Hide();
        RealizeTransaction(0);
        if (_onBuyFirstBestOption != null)
        {
            _onBuyFirstBestOption();
        }
    }

    public void OnSecondBestOptionPurchaseButtonPressed()
    {
        Hide();
        RealizeTransaction(1);
        if (_onBuySecondBestOption != null)
        {
            _onBuySecondBestOption();
        }
    }

    public void OnThirdBestOptionPurchaseButtonPressed()
    {
        Hide();
        RealizeTransaction(2);
        if (_onBuyThirdBestOption != null)
        {
            _onBuyThirdBestOption();
        }
    }

    /// <summary>
    /// Gems are credited and saved here, before the player confirms the notification;
    /// ReturningToGame, which the notification runs, only forwards to the bought callback.
    /// </summary>
    private void RealizeTransaction(int pButtonPriority)
    {
        string purchasedTitle = LocalizationManager.Instance.GetTranslation("GEM_PACKAGE_PURCHASE_PRICE");
        // The localized text is used as a format string, with the chosen price as its argument.
        NotificationPopup.Instance.ShowOkPopUp(string.Format(purchasedTitle,_prices[pButtonPriority]), NotificationImageType.Gems, true, ReturningToGame);
        InventoryController.Instance.UpdateInventory(_amounts[pButtonPriority], InventoryItemType.Gems, "Bought gems", "Gem Popup", true);
        SaveLoadManager.Save(true);


    }

    public void ReturningToGame()
    {
        if (_onGemsBought != null)
        {
            _onGemsBought();
        }
    }

    public void Hide()
    {
        _container.SetActive(false);
    }
}
