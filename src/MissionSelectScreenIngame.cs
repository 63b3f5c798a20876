/*
 * An in-game mission selection overlay. Show reveals the container and hooks the mission
 * component's callbacks. Picking a mode stores it as the global game mode and opens the hero
 * screen, and backing out opens the game-over screen instead.
 */
using UnityEngine;
using Rays;

public class MissionSelectScreenIngame : MonoBehaviour {
    [SerializeField] private GameObject _container;
    [SerializeField] private MissionSelectComponent _missionCompoenent;
    [SerializeField] private HeroIngameScreen _heroScreen;
    [SerializeField] private GameOverScreen _gameOverScreen;

    public MissionSelectScreenIngame() {
    }
    public void Show() {
        _container.SetActive(true);
        // Assignment replaces any earlier handlers, so repeated Show calls do not stack callbacks.
        _missionCompoenent.OnBackButtonPressed = OnBackButtonPressed;
        _missionCompoenent.OnGameModeSelected = OnMissionButtonPressed;
    }

    public void OnMissionButtonPressed(GameMode pMode) {
        GameManager.currentGameMode = pMode;
        // The mode is stored before the hero screen opens; this overlay's container is not hidden
        // here.
        _heroScreen.Show(false);
    }

    protected void OnBackButtonPressed() {
        _gameOverScreen.Show();
    }

    public void Hide() {
        _container.SetActive(false);
    }
}
