using System;
using UnityEngine;
using UnityEngine.UI;
using Rays;

/// <summary>
/// The four mission cards (starter, easy, mid, hard) with a back button, shared by the menus'
/// MissionsScreen and the in-game MissionSelectScreenIngame. The owner sets OnGameModeSelected and
/// OnBackButtonPressed; a card that opens its mission reports the card's mode.
/// </summary>
public class MissionSelectComponent : MonoBehaviour
{
    [SerializeField] private MissionLoader _starterMissionLoader;
    [SerializeField] private MissionLoader _easyMissionLoader;
    [SerializeField] private MissionLoader _midMissionLoader;
    [SerializeField] private MissionLoader _hardMissionLoader;
    [SerializeField] private Button _backButton;

    private Action _onBackButtonPressed;
    private Action<GameMode> _onGameModeSelected;

    public MissionLoader StarterMissionLoader { get { return _starterMissionLoader; } }
    public MissionLoader EasyMissionLoader { get { return _easyMissionLoader; } }
    public MissionLoader MidMissionLoader { get { return _midMissionLoader; } }
    public MissionLoader HardMissionLoader { get { return _hardMissionLoader; } }

    public Action OnBackButtonPressed
    {
        get { return _onBackButtonPressed; }
        set { _onBackButtonPressed = value; }
    }

    public Action<GameMode> OnGameModeSelected
    {
        get { return _onGameModeSelected; }
        set { _onGameModeSelected = value; }
    }

    private void Awake()
    {
        if (_backButton != null)
        {
            _backButton.onClick.AddListener(BackButtonPressed);
        }
    }

    /// <summary>
    /// The in-game screen only activates its container, so the cards are also refreshed whenever
    /// the component becomes active.
    /// </summary>
    private void OnEnable()
    {
        Show();
    }

    /// <summary>
    /// Refreshes every card for its mode, filled with the player's coins toward the mission cost.
    /// </summary>
    public void Show()
    {
        ShowLoader(_starterMissionLoader, GameMode.MissionStarter);
        ShowLoader(_easyMissionLoader, GameMode.MissionEasy);
        ShowLoader(_midMissionLoader, GameMode.MissionMedium);
        ShowLoader(_hardMissionLoader, GameMode.MissionHard);
    }

    private void ShowLoader(MissionLoader pLoader, GameMode pMode)
    {
        if (pLoader == null)
        {
            return;
        }

        pLoader.OnMissionButtonPressed = GameModeSelected;

        // The card reads the saved balance and the mission prices, so it waits until both are loaded.
        if (GameData.currentGameData != null && Monetization.InventoryController.Instance != null)
        {
            pLoader.UpdateComponent(pMode, GameData.currentGameData.CoinsBalance);
        }
    }

    private void GameModeSelected(GameMode pMode)
    {
        if (_onGameModeSelected != null)
        {
            _onGameModeSelected(pMode);
        }
    }

    private void BackButtonPressed()
    {
        if (_onBackButtonPressed != null)
        {
            _onBackButtonPressed();
        }
    }
}
