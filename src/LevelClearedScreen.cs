/*
 * Runs the mission-won screen. Show resets progress, clears the finished mission's unlocked flag
 * and plays victory audio. It then grants the coin and gem rewards, draws a weighted random prize
 * from the selected character's prize list and saves, while the panel opens after a short delay
 * with counting-up totals. The background and tiles follow the current environment state through
 * SetVisuals, which the editor can also preview through a validation toggle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Monetization;
using Characters;
using Rays;

public class LevelClearedScreen : MonoBehaviour 
{
	[SerializeField] GameObject _container;
	[SerializeField] TextCounter _coinsText;
	[SerializeField] TextCounter _gemsText;
	[SerializeField] Button _videoAdButton;
	[SerializeField] CharacterLoader _characterLoader;
	[SerializeField] MagicCube _magicCube;

	/// <summary>
	/// An editor-only trigger: ticking it makes OnValidate collect the child tiles and preview
	/// tempState, and then it clears itself.
	/// </summary>
	[SerializeField] bool _fillTilesControllers;
	[SerializeField] MenuVisualTile[] _visualTileControllers;
	[SerializeField] GameObject[] _backgrounds;
    [SerializeField] EnvironmentController.EnvironmentState tempState;

    int _numberOfCoins;
	int _numberOfGems;

    void Awake()
    {
		_container.SetActive (false);
    }

	public void OnRestartButtonPressed()
	{
		GameManager.Instance.StartMode(GameManager.currentGameMode);
	}

	public void OnExitButtonPressed()
	{
		if (MenusController.Instance != null)
        {
            WorkShopMenuState.EnterToLatest = true;
            MenusController.Instance.ChangeToMenus ("WorkShopMenuState");
        }
	}

	public void Show(int pNumberCoins, int pNumberOfGems)
	{
		if (_videoAdButton != null) 
		{
			_videoAdButton.onClick.RemoveAllListeners ();
		}
		BackButtonHandler.Instance.AssignCallback(OnExitButtonPressed,false);

		_numberOfCoins = pNumberCoins;
		_numberOfGems = pNumberOfGems;
        GameData.currentGameData.CurrentProgress = 0;

        SetVisuals(EnvironmentController.Instance.GetCurrentState(false));

        // Clears the unlocked flag of the mission that matches the current mode; any other mode
        // leaves every flag unchanged.
        if (GameManager.currentGameMode == GameMode.MissionEasy)
            GameData.currentGameData.DesertMissionUnlocked = false;
        else if (GameManager.currentGameMode == GameMode.MissionMedium)
            GameData.currentGameData.SnowMissionUnlocked = false;
        else if (GameManager.currentGameMode == GameMode.MissionHard)
            GameData.currentGameData.LavaMissionUnlocked = false;
        else if (GameManager.currentGameMode == GameMode.MissionStarter)
            GameData.currentGameData.StarterMissionUnlocked = false;


        AudioManager.Instance.StartMissonWonMusic ();
		AudioManager.Instance.PlayAudio (AudioTracks.CompletedMission);

		// Rewards and analytics run only when an inventory controller exists; the prize code
		// further down checks for it as well.
		if (InventoryController.Instance != null) 
		{
			InventoryController.Instance.UpdateInventory(pNumberCoins, InventoryItemType.Coins, "Coins from level", "Level", false);
            AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Mission Game Over Coins", AnalyticsManager.ExpenseType.GRIND, "Coins", string.Empty, pNumberCoins, "LevelClearedScreen");

            InventoryController.Instance.UpdateInventory(pNumberOfGems, InventoryItemType.Gems, "Gems from level", "Level", false);
            AnalyticsManager.Instance.CreateAndSubmitRewardTransaction("Mission Game Over Gems", AnalyticsManager.ExpenseType.PREMIUM, "Gems", string.Empty, pNumberOfGems, "LevelClearedScreen");
		}

		StartCoroutine (ShowScreenRoutine (_numberOfCoins, _numberOfGems));

		// Weighted roll: each prize owns a run of tickets as wide as its probability. With
		// probabilities 30 and 70 there are 100 tickets; a draw of 45 misses the first run (0 to
		// 29) and lands in 30 to 99, picking the second prize. With no prizes no run matches, and
		// the type stays Coins.
		List<Characters.Prize> _avaiblePrizes = GetAvailablePrizes (GameData.currentGameData.SelectedCharacter.Prizes);
		int _numberOfTickets = NumberOfTickets (_avaiblePrizes);
		// The integer Random.Range excludes its upper bound, so draws run from 0 to the ticket
		// count minus one.
		int _randomTicket = UnityEngine.Random.Range (0, _numberOfTickets);
		int position = 0;
		PrizeType _prizeType = PrizeType.Coins;
		for (int i = 0; i < _avaiblePrizes.Count; i++) 
		{
			if (_randomTicket >= position && _randomTicket < position + _avaiblePrizes[i].Probability) 
			{
				_prizeType = _avaiblePrizes [i].Type;
				break;
			}
			position += (int) _avaiblePrizes [i].Probability;
		}

		#region support for new rewards
		if (CharacterData.IsPrizeACharacter (_prizeType)) 
		{
			// For a character prize, loads the selected character for display and picks a random
			// character of the prize's type and the selected color. It starts defrosting that
			// character when an inventory exists, shows it on the magic cube and plays the jump
			// intro.
			_characterLoader.LoadCharacter (GameData.currentGameData.SelectedCharacterId, CharacterLoader.CameraLayout.CharacterSelect, FaceType.Default);
			MenuCharacter _character = _characterLoader.CharacterAnimationController;
			CharacterData _character2Unlock = CharactersDataSet.Instance.GetRandomCharacterToUnlock (LockFilter.All, CharacterData.FromPrizeTypeToCharacterType(_prizeType), GameData.currentGameData.SelectedCharacter.colorType, false);
			if (InventoryController.Instance != null)
				InventoryController.Instance.StartDefrostingCharacter (_character2Unlock.id);
			_magicCube.UpdateCube (_character2Unlock);
			_character.PlayAnimation (MenuCharacter.CharacterAnimation.JumpIntro);
		} 
		else 
		{
            Debug.LogError("Error loading prize. " + _prizeType.ToString());
		}
		#endregion

        GameManager.Instance.AnalyticsMissionRunEnd(EndingType.MissionSuccess);

        PlayerPrefs.SetInt("WORKBENCH_RESTRICTION_KEY", 1);
        
		// Saves last, after the rewards, unlock flags and prize state have all changed.
		SaveLoadManager.Save (true);
    }

	public void Hide()
	{
		_container.SetActive (false);
	}

	private IEnumerator ShowScreenRoutine(int pNumberCoins, int pNumberOfGems)
	{
		// Waits 0.4 seconds, then sets white ambient light, opens the panel and counts both totals
		// up from zero over 1.5 seconds.
		yield return new WaitForSeconds (0.4f);
		RenderSettings.ambientLight = Color.white;
		_container.SetActive (true);
		_coinsText.StartCounter (0, pNumberCoins, 1.5f);
		_gemsText.StartCounter (0, pNumberOfGems, 1.5f);
	}

	private int NumberOfTickets(List<Prize> pPrizes)
	{
		int numberOfTickets = 0;
		for (int i = 0; i < pPrizes.Count; i++) 
		{
			numberOfTickets += (int)pPrizes [i].Probability;
		}
		return numberOfTickets;
	}

	/// <summary>
	/// Copies every prize into a new list, so the roll works on its own list rather than on the
	/// character's.
	/// </summary>
	private List<Prize> GetAvailablePrizes(List<Prize> pPrizes)
	{
		List<Prize> _prizes = new List<Prize> ();
		for (int i = 0; i < pPrizes.Count; i++) 
		{
            _prizes.Add(pPrizes[i]);
        }
		return _prizes;
	}

	/// <summary>
	/// Shows the value on the text, enlarged by half and tinted yellow, then restores the original
	/// scale and color after two seconds.
	/// </summary>
	private IEnumerator ScaleAndColor(Text pText, float pValue)
	{
		pText.text = pValue.ToString ();
		Vector3 _baseScale = pText.transform.localScale;
		Color _baseColor = pText.color;
		pText.transform.localScale = pText.transform.localScale * 1.5f;
		pText.color = Color.yellow;
		yield return new WaitForSeconds (2f);
		pText.color = _baseColor;
		pText.transform.localScale = _baseScale;
	}

    private void OnValidate()
    {
        if (_fillTilesControllers)
        {
            _fillTilesControllers = false;
            // Includes inactive children, so hidden tiles are collected too.
            _visualTileControllers = gameObject.GetComponentsInChildren<MenuVisualTile>(true);
            SetVisuals(tempState);
        }
    }

    /// <summary>
    /// Resets every tile to the given state and enables only the background at the state's enum
    /// index. _backgrounds must therefore be ordered like the enum and hold an entry for each state
    /// used.
    /// </summary>
    public void SetVisuals(EnvironmentController.EnvironmentState pState)
    {
        for (int j = 0; j < _visualTileControllers.Length; ++j)
        {
            _visualTileControllers[j].ResetItem(pState);
        }

        for (int i = 0; i < _backgrounds.Length; i++)
        {
            _backgrounds[i].SetActive(false);
        }

        _backgrounds[(int)pState].SetActive(true);
    }

}
