/*
 * Mission-access popup that shows coin and gem prices against the player's balances. It offers to
 * pay with gems, open the store for coins or gems, or switch to endless mode. ShowPopup stores the
 * gem cost, mode and callback, and marks in red any price the player can't afford. Paying with
 * gems deducts the stored cost, logs an analytics transaction for the mission tier and runs the
 * callback. Every action closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Monetization;
using Rays;
using System;

public class NotEnoughCoinsMissionPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject _popupContainer;

    [SerializeField]
    private Button _overlayExitButton;
    [SerializeField]
    private Button _topBarExitButton;

    [SerializeField]
    private Text _currentCoinsAmountText;
    [SerializeField]
    private Text _currentGemsAmountText;

    [SerializeField]
    private Button _useGemsButton;
    [SerializeField]
    private Text _useGemsAmountText;
    [SerializeField]
    private Button _getMoreGemsButton;
    [SerializeField]
    private Button _getMoreCoinsButton;

    [SerializeField]
    private Button _playDashButton;

    private Action _onUseGemsAction;

    private int _gemsConst;

    private GameMode _currentGameMode;

    private void Awake()
    {
        // Listeners are wired once here, and the popup starts hidden.
        _useGemsButton.onClick.AddListener(UseGemsPressed);
        _overlayExitButton.onClick.AddListener(HidePopup);
        _topBarExitButton.onClick.AddListener(HidePopup);
        _getMoreCoinsButton.onClick.AddListener(GoToStoreCoinsPressed);
        _getMoreGemsButton.onClick.AddListener(GoToStoreGemsPressed);
        _playDashButton.onClick.AddListener(PlayDashInstead);

        HidePopup();
    }

    public void ShowPopup(GameMode pMode, int pCoinCost, int pGemCost, Action pUseGemsAction)
    {
        // The gem cost is kept because UseGemsPressed deducts it after the popup has been shown.
        _gemsConst = pGemCost;
        _popupContainer.SetActive(true);
        _currentGameMode = pMode;
        _onUseGemsAction = pUseGemsAction;
        _currentCoinsAmountText.text = pCoinCost.ToString();
        _currentGemsAmountText.text = pGemCost.ToString();

        // For example, a cost of 50 shows red with 30 coins and white with exactly 50, since the
        // check is strictly less-than.
        if (GameData.currentGameData.CoinsBalance < pCoinCost)
        {
            _currentCoinsAmountText.color = Color.red;
        }
        else
        {
            _currentCoinsAmountText.color = Color.white;
        }

        // Only one of the two gem buttons is active. While the balance is below the cost at show
        // time, the use-gems path can't be reached.
        if (GameData.currentGameData.GemsBalance < pGemCost)
        {
            _currentGemsAmountText.color = Color.red;

            _getMoreGemsButton.gameObject.SetActive(true);
            _useGemsButton.gameObject.SetActive(false);
        }
        else
        {
            _currentGemsAmountText.color = Color.white;

            _getMoreGemsButton.gameObject.SetActive(false);
            _useGemsButton.gameObject.SetActive(true);
            _useGemsAmountText.text = pGemCost.ToString();
        }
    }

    private void HidePopup()
    {
        _popupContainer.SetActive(false);
    }

    private void UseGemsPressed()
    {
        // The amount is negated to subtract it. The deduction happens in every mode, before
        // analytics and the callback.
        InventoryController.Instance.UpdateInventory(-_gemsConst, InventoryItemType.Gems, string.Empty, string.Empty, false);

        // Each mission tier logs its own item names. Other modes, such as Endless, spend the gems
        // with no analytics record.
        if (_currentGameMode == Rays.GameMode.MissionStarter)
        {
            AnalyticsManager.Instance.CreateAndSubmitIngameTransaction(
                                  "Mission Access Starter",
                                  AnalyticsManager.ExpenseType.PREMIUM,
                                  "Gems",
                                  _gemsConst,
                                  AnalyticsManager.ExpenseType.PREMIUM,
                                  "Starter Mission Access",
                                  "Mission Access",
                                  1,
                                  "Mission Access Popup");
        }
        else if (_currentGameMode == Rays.GameMode.MissionEasy)
        {
            AnalyticsManager.Instance.CreateAndSubmitIngameTransaction(
                                  "Mission Access Common",
                                  AnalyticsManager.ExpenseType.PREMIUM,
                                  "Gems",
                                  _gemsConst,
                                  AnalyticsManager.ExpenseType.PREMIUM,
                                  "Common Mission Access",
                                  "Mission Access",
                                  1,
                                  "Mission Access Popup");
        }
        else if (_currentGameMode == Rays.GameMode.MissionMedium)
        {
            AnalyticsManager.Instance.CreateAndSubmitIngameTransaction(
                                  "Mission Access Rare",
                                  AnalyticsManager.ExpenseType.PREMIUM,
                                  "Gems",
                                  _gemsConst,
                                  AnalyticsManager.ExpenseType.PREMIUM,
                                  "Rare Mission Access",
                                  "Mission Access",
                                  1,
                                  "Mission Access Popup");
        }
        else if (_currentGameMode == Rays.GameMode.MissionHard)
        {


             AnalyticsManager.Instance.CreateAndSubmitIngameTransaction(
                                  "Mission Access Epic",
                                  AnalyticsManager.ExpenseType.PREMIUM,
                                  "Gems",
                                  _gemsConst,
                                  AnalyticsManager.ExpenseType.PREMIUM,
                                  "Epic Mission Access",
                                  "Mission Access",
                                  1,
                                  "Mission Access Popup");
        }
        // The callback is optional and runs only on the gems path.
        if (_onUseGemsAction != null)
        {
            _onUseGemsAction();
        }
        HidePopup();
    }

    private void GoToStoreGemsPressed()
    {
        Debug.Log("GoToStoreGems!!");
        // The popup closes as the store opens. OnStoreClosed is empty, so closing the store does
        // not reopen it.
        StoreManager.Instance.ShowStoreScreen(OnStoreClosed, StorePopup.StoryType.Gems);
        HidePopup();
    }

    private void GoToStoreCoinsPressed()
    {
        Debug.Log("GoToStoreCoins!!");
        StoreManager.Instance.ShowStoreScreen(OnStoreClosed, StorePopup.StoryType.Coins);
        HidePopup();
    }

    private void OnStoreClosed()
    {
    }

    private void PlayDashInstead()
    {
        Debug.Log("PlayDashInstead!!");

        // The mode is set first, so the scene load or hero selection that follows uses endless
        // mode.
        GameManager.currentGameMode = Rays.GameMode.Endless;

        // When the tutorial is pending, hero selection is skipped. The first squad slot gets the
        // character with id base, and the game scene loads directly.
        if (GameData.currentGameData.ShowTutorial)
        {
            GameData.currentGameData.SquadSlots[0].AssignCharacter("base");
            LoadingController.Instance.LoadScene("InGame");
        }
        else
        {
            MenusController.Instance.ChangeState("HeroSelectionState");
        }

        HidePopup();
    }

}
