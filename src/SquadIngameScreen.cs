/*
 * An in-game squad picker. Awake hides it, and ShowForMission reveals it, loads the squad
 * component for a mission and hooks its callbacks. A ready squad sets the first character as the
 * selection and starts the current game mode. Backing out hides the picker and returns to the main
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;
using Rays;

public class SquadIngameScreen : MonoBehaviour {
	public SquadIngameScreen() {
	}
	[SerializeField] private GameObject _container;
	[SerializeField] private Characters.SquadSelectionComponent _squadComponent;
	[SerializeField] private GameOverScreen _gameOverScreen;

	private void Awake() {
		_container.gameObject.SetActive(false);
	}

	public void OnSquadReady(List<string> pCharacters) {
		// pCharacters must hold at least one id; only index 0 becomes the selected character, and
		// any others are ignored here.
		GameData.currentGameData.SelectedCharacterId = pCharacters[0];
		AudioManager.Instance.PlayAudio(AudioTracks.PlayButton, false);
		GameManager.Instance.StartMode(GameManager.currentGameMode);
		Hide();
	}

	public void ShowForMission() {
		_container.SetActive(true);
		// The component is loaded before the callbacks are assigned; assignment replaces any
		// handlers left from an earlier show.
		_squadComponent.LoadComponenet(true);
		_squadComponent.OnSquadReady = OnSquadReady;
 		_squadComponent.OnQuitCompoenent = OnBackButtonPressed;
 	}

	public void Hide() {
		_container.SetActive(false);
	}

	public void OnBackButtonPressed() {
		Hide();
		// GOTO_SCREEN is set even when no controller exists, but the actual screen change happens
		// only if one does.
		MenusController.GOTO_SCREEN = "MainMenuState";
        if(MenusController.Instance != null) {
            MenusController.Instance.ChangeToMenus("MainMenuState");
        }
	}
}
