/*
 * A pause overlay for a running level. Show registers resume as the back-button callback,
 * refreshes the challenges and prints the best score and distance. Resume hides the overlay and
 * unpauses the game. Exit asks for confirmation first, and only a yes runs DoExit, which banks the
 * coins earned, sends analytics, saves and switches to the main menu.
 */
using UnityEngine;
using Monetization;
using UnityEngine.UI;
using Rays;

public class PauseScreen : MonoBehaviour {
	public PauseScreen() {
	}
	[SerializeField]
	private GameObject _container;

	[SerializeField]
	private ChallengesScreen _challengesScreen;

	[SerializeField]
	private Text _maxScoreText;
	[SerializeField]
	private Text _maxDistanceText;

	/// <summary>
	/// resume endles mode
	/// </summary>
	public void OnResumeButtonPressed() {
		Hide();
		GameManager.Instance.Unpause();
	}

	public void OnExitButtonPressed() {
		string title = LocalizationManager.Instance.GetTranslation("CONFIRM_EXIT_MAIN_MENU");
		// DoExit is the yes callback; nothing is passed for no, so declining leaves the game
		// paused.
		NotificationPopup.Instance.ShowYesNoPopUp(title, NotificationImageType.Warning, true, DoExit, null);
	}

	private void DoExit() {
		// Without a menus controller the whole exit is skipped: no coins are credited, no save
		// happens and the screen does not change.
		if(MenusController.Instance != null) {
			int coins = GameManager.Instance.GetCoinsObtained();
			// Coins are credited before the save below, so the saved data includes them.
			InventoryController.Instance.UpdateInventory(coins, InventoryItemType.Coins, "Coins from level from level exit", "Level", false);
			AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Endless Pause Exit Coins", AnalyticsManager.ExpenseType.GRIND, "Coins", string.Empty, coins, "PauseScreen");

			// Endless runs report through the endless analytics call; every other mode uses the
			// mission run call.
			if(GameManager.currentGameMode == GameMode.Endless) {
				GameManager.Instance.AnalyticsEndlessRunEnd(EndingType.ExitToMainMenu, null);
			} else {
				GameManager.Instance.AnalyticsMissionRunEnd(EndingType.ExitToMainMenu);
			}
			SaveLoadManager.Save(true);
			// The static target is set to the same state name before ChangeToMenus is called.
			MenusController.GOTO_SCREEN = "MainMenuState";
			MenusController.Instance.ChangeToMenus("MainMenuState");
            Messenger.Broadcast(DodgeEventType.ExitGameToMainMenu);
		}
	}

	public void Show() {
        BackButtonHandler.Instance.AssignCallback(OnResumeButtonPressed, false);
        this._container.SetActive(true);
		this._challengesScreen.InitializeScreen();
		// Formatting with the localization culture makes the n0 group separator follow the
		// language; for example, 12345 shows as 12,345 or 12.345.
		this._maxScoreText.text = string.Format(LocalizationManager.Instance.CulturalInfoFormat, "{0:n0}", GameData.currentGameData.MaxScore).ToString();
		this._maxDistanceText.text = string.Format(LocalizationManager.Instance.CulturalInfoFormat, "{0:n0}", GameData.currentGameData.MaxDistance).ToString();
	}

	public void Hide() {
		this._container.SetActive(false);
	}

}
