/*
 * Drives one mission card in the menus: a title, a progress bar toward the mission's coin cost, a
 * row of cube items, and either a purchase or an open button. Callers run UpdateComponent with old
 * and new coin values. It checks whether the player's character collection locks the mode, then
 * sets the bar directly or animates it through FillRoutine, and every unlocked path ends in
 * OnFillingComplete, which picks the visible button and lights the items once the bar is full.
 * _currentMissionMode is shared state read by the price, unlock and purchase methods, so
 * UpdateComponent must run before the buttons are used. When workbenches are busy, a button press
 * first goes through GeneralMenu's character validation, and _cameBackCode tells the callback
 * which action to resume.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Monetization;
using System;
using Rays;

public class MissionLoader : MonoBehaviour {

	#region CONSTANTS

	private const float MIN_TIME = 1f;
	private const float MAX_TIME = 2f;
	private const float _fillSpeed = .1f;

	#endregion

	#region SERIALIZABLES

	[SerializeField] private Text _title = null;
	[SerializeField] private Image _loader = null;
	[SerializeField] private Button _missionButton = null;
	[SerializeField] private Button _openButton = null;
	/// <summary>
	/// Applied to the bar only while FillRoutine animates; _normalColor is restored when the fill
	/// ends and again in OnFillingComplete.
	/// </summary>
	[SerializeField] private Color _fillingColor = new Color();
	[SerializeField] private Color _normalColor = new Color();
	[SerializeField] private Text _coinsPriceText = null;
	[SerializeField] private Image _loadingBackgroundImage = null;
	/// <summary>
	/// Each item is told by UpdateMissionItems whether the bar has reached full; the array must be
	/// assigned because that loop does not check for null.
	/// </summary>
	[SerializeField] private MissionLoaderItem[] _items = null;

    [SerializeField]
    private ColorSprite _colorCube;
    [SerializeField]
    private RaritySprite _rarityCube;
    [SerializeField]
    private AnimationCurve _animCurve = null;
    [SerializeField]
    private GameModeVisualObject _gameModeVisualObject;
    [SerializeField]
    private CollectionText _collectionText;
    [SerializeField]
    private NotEnoughCoinsMissionPopup _notEnoughCoinsPopup;
    [SerializeField]
    private GameObject _lockState;
    [SerializeField]
    private Text _lockStateText;

    #endregion

    #region PRIVATES

    /// <summary>
    /// Starts as the starter mission and is overwritten by UpdateComponent; the price colour, lock,
    /// unlock and purchase logic all read it.
    /// </summary>
    private GameMode                _currentMissionMode = GameMode.MissionStarter;
    /// <summary>
    /// Called by OpenMission with the current mode when workbenches are free; if it is null,
    /// opening does nothing.
    /// </summary>
    private Action<GameMode>        _onMissionButtonPressed;

	#endregion

	#region CONSTANTS

	/// <summary>
	/// Stored in _cameBackCode before character validation so OnCharacterUnlockSequenceCameBack
	/// knows whether to resume opening or purchasing.
	/// </summary>
	private const string OPEN_MISSION_CODE = "OpenMission";
	private const string PURCHASE_MISSION_CODE = "PurchaseMission";

	#endregion

	#region ACCESORS & MUTATORS
	#pragma warning disable 0414
	public static bool testingMissions = false;
	#pragma warning restore 0414

	public Action<GameMode> OnMissionButtonPressed
	{
		get { return _onMissionButtonPressed; }
		set { _onMissionButtonPressed = value; }
	}

	#endregion


	#region UNITY METHODS

	/// <summary>
	/// Buttons and the language listener are wired once per instance, so the title can be
	/// re-translated later without reinitialising the card.
	/// </summary>
	private void Awake() {
		_missionButton.onClick.AddListener(OnPurchaseMissionButtonPressed);
		_openButton.onClick.AddListener(OnOpenMissionButtonPressed);

		Messenger.AddListener(DodgeEventType.LanguageChanged, LanguageChanged);
	}

    #endregion


    #region NEW

    /// <summary>
    /// Refreshes the cube for the currently selected character, writes the target coin amount as
    /// the price text, then recolours it by affordability.
    /// </summary>
    private void UpdateTextCounter(float pCurrentNumberOfCoins, float pNewNumberOfCoins, float pTargetNumberOfCoins, float pDuration)
    {
        if (_colorCube != null)
            _colorCube.Initialize(GameData.currentGameData.SelectedCharacter);

        _coinsPriceText.text = pTargetNumberOfCoins.ToString();
        UpdateTextColor();
    }

    /// <summary>
    /// Maps the mission mode to its SKU so the price matches what PurchaseMission will charge; any
    /// other mode keeps the starter SKU. For example, with 300 coins and a hard mission costing
    /// 500, the text turns red.
    /// </summary>
    private void UpdateTextColor()
    {
        SkuItemType priceType = SkuItemType.StarterMission;

        switch (_currentMissionMode)
        {
            case GameMode.MissionStarter:
                priceType = SkuItemType.StarterMission;
                break;
            case GameMode.MissionEasy:
                priceType = SkuItemType.EasyMission;
                break;
            case GameMode.MissionMedium:
                priceType = SkuItemType.MidMission;
                break;
            case GameMode.MissionHard:
                priceType = SkuItemType.HardMission;
                break;
        }

        if (InventoryController.Instance.CanAfford(InventoryController.Instance.GetItemCost(priceType), InventoryItemType.Coins))
        {
            _coinsPriceText.color = Color.white;
        }
        else
        {
            _coinsPriceText.color = Color.red;
        }
    }


    /// <summary>
    /// Uses the mission type tied to the selected character's type, so the card follows whichever
    /// character the player has chosen.
    /// </summary>
    public float UpdateComponent(float pOldvalue, float pNewValue = -1, bool pAnimated = false)
    {
        var missionMode = Characters.CharacterData.GetMissionType(GameData.currentGameData.SelectedCharacter.characterType);

        return UpdateComponent(missionMode, pOldvalue, pNewValue, pAnimated);
    }

    /// <summary>
    /// Cards without an assigned bar image still go through every fill path; only the visual write
    /// is skipped.
    /// </summary>
    private void SetFillAmount(float pValue)
    {
        if (_loader != null)
            _loader.fillAmount = pValue;    
    }

    /// <summary>
    /// Returns how long the bar takes to fill so the caller can wait for it, and returns 0 when the
    /// mode is locked, because the bar is not touched then. Example: old 30, new 80, cost 100,
    /// animated: the bar tweens from 0.3 to 0.8, and the return value is max(0.5 × 2, 1) = 1
    /// second.
    /// </summary>
    public float UpdateComponent(GameMode pData, float pOldvalue, float pNewValue = -1, bool pAnimated = false)
    {
        if (_gameModeVisualObject != null)
            _gameModeVisualObject.Initialize(pData);

        SetTitle(pData);

        _currentMissionMode = pData;
        // A false result means the lock panel is showing and the buttons are hidden, so none of
        // the fill logic below runs.
        if (AnalizeLockStatus(pData))
        {
            if (_collectionText != null)
                _collectionText.Initialize(pData);
            // The bar starts empty on every call; only the branches below raise it.
            SetFillAmount(0f);

            _currentMissionMode = pData;
            var total = Characters.CharacterData.GetMissionCost(_currentMissionMode);
            if (IsMissionUnlocked())
            {
                //Completa los cubos instantaneamente
                OnFillingComplete();
            }
            else
            {
                // -1 means no new value was given, so the else branch shows the old value as it
                // stands.
                if (pNewValue != -1)
                {
                    if (!pAnimated)
                    {
                        //Completa los cubos instantaneamente
                        SetFillAmount(pNewValue / total);
                        UpdateTextCounter(pNewValue, pNewValue, total, 0);
                        OnFillingComplete();
                    }
                    else
                    {
                        // Stops any earlier fill still running, so two routines never write the
                        // bar at the same time.
                        StopAllCoroutines();
                        UpdateTextCounter(pOldvalue, pNewValue, total, GetDuration(pOldvalue, pNewValue, total));
                        StartCoroutine(FillRoutine(pOldvalue, pNewValue, total));
                    }
                }
                else
                {
                    SetFillAmount(pOldvalue / total);
                    UpdateTextCounter(pOldvalue, pOldvalue, total, 0);
                    OnFillingComplete();
                }
            }

            // The duration is computed the same way on every branch, so callers get a value even
            // when nothing animated.
            return GetDuration(pOldvalue, pNewValue, total);
        }

        return 0;
    }

    /// <summary>
    /// Acts as if the player pressed whichever button the unlock state currently shows.
    /// </summary>
    public void AutoClick()
    {
        if (IsMissionUnlocked())
        {
            OnOpenMissionButtonPressed();
        }
        else
        {
            OnPurchaseMissionButtonPressed();
        }
    }


    /// <summary>
    /// Toggles the lock panel against the game visual and both buttons. It also returns true when
    /// the lock panel or the visual is not assigned, so such cards are never treated as locked.
    /// </summary>
    public bool AnalizeLockStatus(GameMode pData)
    {
        if (_lockState != null && _gameModeVisualObject != null)
        {
            if (IsGameModeLocked(pData))
            {
                _lockState.SetActive(true);
                _gameModeVisualObject.gameObject.SetActive(false);
                _missionButton.gameObject.SetActive(false);
                _openButton.gameObject.SetActive(false);

                UpdateLockStateText(pData);

                return false;
            }
            else
            {
                _lockState.SetActive(false);
                _gameModeVisualObject.gameObject.SetActive(true);
                _missionButton.gameObject.SetActive(true);
                _openButton.gameObject.SetActive(true);

                return true;
            }
        }

        return true;
    }

    /// <summary>
    /// The starter mode has no case and leaves the text unchanged; IsGameModeLocked never locks it.
    /// The hard case joins two tier names with the translated "or".
    /// </summary>
    private void UpdateLockStateText(GameMode pData)
    {
        switch (pData)
        {
            case GameMode.MissionEasy:
                _lockStateText.text = string.Format(LocalizationManager.Instance.GetTranslation("NO_CHARACTERS_RESCUE"), LocalizationManager.Instance.GetTranslation("MULTIPLE_COMMON"));
                break;
            case GameMode.MissionMedium:
                _lockStateText.text = string.Format(LocalizationManager.Instance.GetTranslation("NO_CHARACTERS_RESCUE"), LocalizationManager.Instance.GetTranslation("MULTIPLE_RARE"));
                break;
            case GameMode.MissionHard:
                var multipleTypes = LocalizationManager.Instance.GetTranslation("MULTIPLE_EPIC") + " " + LocalizationManager.Instance.GetTranslation("OR") + " " + LocalizationManager.Instance.GetTranslation("MULTIPLE_LEGENDARY");
                _lockStateText.text = string.Format(LocalizationManager.Instance.GetTranslation("NO_CHARACTERS_RESCUE"), multipleTypes);
                break;
        }
    }

    /// <summary>
    /// Easy needs at least one unlocked Common character and medium at least one Rare. Hard is
    /// locked only when the player has no Epic, Legendary or Master; any other mode is unlocked.
    /// </summary>
    private bool IsGameModeLocked(GameMode pData)
    {
        switch (pData)
        {
            case GameMode.MissionStarter:
                return false;
            case GameMode.MissionEasy:
                return (CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Common).Count == 0);
            case GameMode.MissionMedium:
                return (CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Rare).Count == 0);
            case GameMode.MissionHard:
                return (CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Epic).Count == 0 &&
                       CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Legendary).Count == 0 &&
                       CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Master).Count == 0);
        }

        return false;
    }

    /// <summary>
    /// Turns coin values into bar fractions capped at 1, then takes twice the distance with a floor
    /// of 1 second; a full 0→1 fill is the one case that takes 0.5. Examples with cost 100: 40→45
    /// gives 0.1, which rises to 1; 0→150 caps the target at 1 and gives 0.5.
    /// </summary>
    public float GetDuration(float pStartPoint, float pTargetValue, float pObjectiveValue)
    {
        var _targetValue = pTargetValue / pObjectiveValue;
        var _startPoint = pStartPoint / pObjectiveValue;
        _targetValue = Math.Min(1f, _targetValue);
        _startPoint = Math.Min(1f, _startPoint);
        var duration = Math.Abs(_targetValue - _startPoint) * 2;
        duration = Math.Max(duration, 1);

        if (_startPoint == 0f && _targetValue == 1f)
        {
            duration = 0.5f;
        }

        return duration;
    }

    /// <summary>
    /// Repeats GetDuration's math, so the animation lasts exactly as long as the value
    /// UpdateComponent returned. The curve shapes the interpolation between the two fractions.
    /// </summary>
    private IEnumerator FillRoutine(float pStartPoint, float pTargetValue, float pTotal)
    {
        var _targetValue = pTargetValue / pTotal;
        var _startPoint = pStartPoint / pTotal;
        _targetValue = Math.Min(1f, _targetValue);
        _startPoint = Math.Min(1f, _startPoint);
        var duration = Math.Abs(_targetValue - _startPoint) * 2;
        duration = Math.Max(duration, 1);

        if (_startPoint == 0f && _targetValue == 1f)
        {
            duration = 0.5f;
        }

        var currentTime = 0f;

        _loader.color = _fillingColor;

        SetFillAmount(_startPoint);
        // Runs for the full duration, then the fill is set to the target so it ends exactly
        // there.
        while (currentTime < duration)
        {
            SetFillAmount(   Mathf.Lerp(_startPoint, _targetValue, _animCurve.Evaluate(currentTime / duration)));
            currentTime += Time.deltaTime;
            // currentTime advances by the frame delta on each step, and the loop yields between
            // steps, so progress follows frame time.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        SetFillAmount(_targetValue);
        _loader.color = _normalColor;
        OnFillingComplete();
    }

	/// <summary>
	/// Shared end point for the instant and animated fills. It stops the MissionBarFilling track
	/// (only when the bar image exists), shows the open button for unlocked missions and the
	/// purchase button otherwise, and enables the items only when the bar is at least full.
	/// </summary>
	private void OnFillingComplete()
	{
		if (_loader != null)
		{
			_loader.color = _normalColor;
			AudioManager.Instance.StopAudio(AudioTracks.MissionBarFilling);
		}

		if (IsMissionUnlocked())
		{
			_missionButton.gameObject.SetActive(false);
			_openButton.gameObject.SetActive(true);
		}
		else
		{
			_missionButton.gameObject.SetActive(true);
			_openButton.gameObject.SetActive(false);
		}

		if (_loader != null && _loader.fillAmount >= 1)
		{
			UpdateMissionItems(true);
		}
		else
		{
			UpdateMissionItems(false);
		}
	}

	/// <summary>
	/// Each of the four modes has its own unlock flag in GameData; any other mode counts as not
	/// unlocked.
	/// </summary>
	public bool IsMissionUnlocked()
	{
        return _currentMissionMode == GameMode.MissionStarter && GameData.currentGameData.StarterMissionUnlocked || _currentMissionMode == GameMode.MissionEasy && GameData.currentGameData.DesertMissionUnlocked || _currentMissionMode == GameMode.MissionMedium && GameData.currentGameData.SnowMissionUnlocked || _currentMissionMode == GameMode.MissionHard && GameData.currentGameData.LavaMissionUnlocked;
	}

    public void UpdateMissionItems(bool pValue)
    {
        for (int i = 0; i != _items.Length; i++)
            _items[i].UpdateState(pValue);
    }

    /// <summary>
    /// Resumes the action recorded before validation; a code matching neither constant does
    /// nothing.
    /// </summary>
    public void OnCharacterUnlockSequenceCameBack(bool pValue)
    {
        if (_cameBackCode == OPEN_MISSION_CODE)
        {
            OpenMission();
        }
        else if (_cameBackCode == PURCHASE_MISSION_CODE)
        {
            PurchaseMission();
        }
    }

    /// <summary>
    /// When workbenches are free, fires the mission callback. Otherwise it offers the workshop if a
    /// workbench can still be bought, or shows an OK-only busy message.
    /// </summary>
    private void OpenMission()
    {
        if (InventoryController.Instance.AreWorkBenchsFree())
        {
            if (_onMissionButtonPressed != null)
            {
                _onMissionButtonPressed(_currentMissionMode);
            }
        }
        else if (InventoryController.Instance.HasPurchaseableWorkbenches())
        {
            string text = LocalizationManager.Instance.GetTranslation("MACHINES_BUSY_REMAINING");
            NotificationPopup.Instance.ShowYesNoPopUp(text, NotificationImageType.None, true, GotoWorkshop);
        }
        else
        {
            string text = LocalizationManager.Instance.GetTranslation("MACHINES_BUSY_NOT_REMAINING");
            NotificationPopup.Instance.ShowOkPopUp(text, NotificationImageType.None, true);
        }
    }

    /// <summary>
    /// While workbenches are busy, character validation runs first and OpenMission is reached
    /// through the callback, where the workbench check is made again.
    /// </summary>
    public void OnOpenMissionButtonPressed()
    {
        HintComponent.DeactivateObjectHinting(base.gameObject);

        if (!InventoryController.Instance.AreWorkBenchsFree())
        {
            _cameBackCode = OPEN_MISSION_CODE;
            GeneralMenu.Instance.ValidateNewCharacter(OnCharacterUnlockSequenceCameBack, false);
        }
        else
        {
            OpenMission();
        }
    }

    /// <summary>
    /// Looks up the same SKU cost as UpdateTextColor. If the player can afford it, the workbench
    /// state decides between confirming and the two busy popups. If not, the not-enough-coins popup
    /// is shown with the gem equivalent and OnMissionPurchase as its completion callback.
    /// </summary>
    public void PurchaseMission()
    {
        int itemCost = 0;
        if (_currentMissionMode == GameMode.MissionEasy)
        {
            itemCost = InventoryController.Instance.GetItemCost(SkuItemType.EasyMission);
        }
        else if (_currentMissionMode == GameMode.MissionMedium)
        {
            itemCost = InventoryController.Instance.GetItemCost(SkuItemType.MidMission);
        }
        else if (_currentMissionMode == GameMode.MissionHard)
        {
            itemCost = InventoryController.Instance.GetItemCost(SkuItemType.HardMission);
        }
        else if (_currentMissionMode == GameMode.MissionStarter)
        {
            itemCost = InventoryController.Instance.GetItemCost(SkuItemType.StarterMission);
        }

        if (InventoryController.Instance.CanAfford(itemCost, InventoryItemType.Coins))
        {
            if (InventoryController.Instance.AreWorkBenchsFree())
            {
                OnPurchaseConfirmation();
            }
            else if (InventoryController.Instance.HasPurchaseableWorkbenches())
            {
                string text = LocalizationManager.Instance.GetTranslation("MACHINES_BUSY_REMAINING");
                NotificationPopup.Instance.ShowYesNoPopUp(text, NotificationImageType.None, true, GotoWorkshop);
            }
            else
            {
                string text = LocalizationManager.Instance.GetTranslation("MACHINES_BUSY_NOT_REMAINING");
                NotificationPopup.Instance.ShowOkPopUp(text, NotificationImageType.None, true);
            }
        }
        else
        {
            _notEnoughCoinsPopup.ShowPopup(_currentMissionMode, itemCost, InventoryController.ValueConversionToGems(itemCost), OnMissionPurchase);
        }
    }

	/// <summary>
	/// Set only on the busy-workbench paths, so it keeps its last value until the next such press.
	/// </summary>
	private string _cameBackCode;
	public void OnPurchaseMissionButtonPressed()
	{
		HintComponent.DeactivateObjectHinting(gameObject);

		if (!InventoryController.Instance.AreWorkBenchsFree())
		{
			_cameBackCode = PURCHASE_MISSION_CODE;
			GeneralMenu.Instance.ValidateNewCharacter(OnCharacterUnlockSequenceCameBack, false);
		}
		else
		{
			PurchaseMission();
		}
	}

	/// <summary>
	/// Charges the mission cost in coins, reports one analytics transaction for the current mode,
	/// then unlocks and opens the mission.
	/// </summary>
	private void OnPurchaseConfirmation()
	{
		int itemCost = 0;
		if (_currentMissionMode == GameMode.MissionEasy)
		{
			itemCost = InventoryController.Instance.GetItemCost(SkuItemType.EasyMission);
		}
		else if (_currentMissionMode == GameMode.MissionMedium)
		{
			itemCost = InventoryController.Instance.GetItemCost(SkuItemType.MidMission);
		}
		else if (_currentMissionMode == GameMode.MissionHard)
		{
			itemCost = InventoryController.Instance.GetItemCost(SkuItemType.HardMission);
		}
		else if (_currentMissionMode == GameMode.MissionStarter)
		{
			itemCost = InventoryController.Instance.GetItemCost(SkuItemType.StarterMission);
		}

		// The negated cost makes this update a deduction; for example, a cost of 500 is passed as
		// -500.
		InventoryController.Instance.UpdateInventory(-itemCost, InventoryItemType.Coins, "Mission Access", "Mission", false);

		#region ANALYTICS_EVENT - REMOVE COIN
		if (_currentMissionMode == GameMode.MissionEasy)
		{
			AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Mission Access Common",
			AnalyticsManager.ExpenseType.GRIND, "Coins", itemCost,
			AnalyticsManager.ExpenseType.OTHER, "Common Mission Access", "Mission Access", 1,
			"MissionSelectScreen");
		}
		else if (_currentMissionMode == GameMode.MissionMedium)
		{
			AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Mission Access Rare",
			AnalyticsManager.ExpenseType.GRIND, "Coins", itemCost,
			AnalyticsManager.ExpenseType.OTHER, "Rare Mission Access", "Mission Access", 1,
			"MissionSelectScreen");
		}
		else if (_currentMissionMode == GameMode.MissionHard)
		{
			AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Mission Access Epic",
			AnalyticsManager.ExpenseType.GRIND, "Coins", itemCost,
			AnalyticsManager.ExpenseType.OTHER, "Epic Mission Access", "Mission Access", 1,
			"MissionSelectScreen");
		}else if (_currentMissionMode == GameMode.MissionStarter)
        {
			AnalyticsManager.Instance.CreateAndSubmitIngameTransaction("Mission Access Starter",
			AnalyticsManager.ExpenseType.GRIND, "Coins", itemCost,
			AnalyticsManager.ExpenseType.OTHER, "Starter Mission Access", "Mission Access", 1,
			"MissionSelectScreen");
		}
		#endregion
		OnMissionPurchase();
	}

	/// <summary>
	/// Each flag is OR-ed, so earlier unlocks stay set and only the current mode's flag can turn
	/// on. The game is saved before the mission opens, so the unlock is stored even if opening
	/// stops at a popup.
	/// </summary>
	private void OnMissionPurchase()
	{
		GameData.currentGameData.LavaMissionUnlocked = GameData.currentGameData.LavaMissionUnlocked || _currentMissionMode == GameMode.MissionHard;
		GameData.currentGameData.SnowMissionUnlocked = GameData.currentGameData.SnowMissionUnlocked || _currentMissionMode == GameMode.MissionMedium;
		GameData.currentGameData.DesertMissionUnlocked = GameData.currentGameData.DesertMissionUnlocked || _currentMissionMode == GameMode.MissionEasy;
		GameData.currentGameData.StarterMissionUnlocked = GameData.currentGameData.StarterMissionUnlocked || _currentMissionMode == GameMode.MissionStarter;

		SaveLoadManager.Save(false);
		OnOpenMissionButtonPressed();
	}

	/// <summary>
	/// Sets the workshop hint flag before switching state; which menus call is used depends on
	/// whether a GameManager instance exists.
	/// </summary>
	public void GotoWorkshop()
	{
		WorkShopMenuState.HintFirstAvailable = true;
		if (GameManager.Instance == null)
			MenusController.Instance.ChangeState("WorkShopMenuState");
		else
			MenusController.Instance.ChangeToMenus("WorkShopMenuState");
	}

	/// <summary>
	/// Stops FillRoutine so it does not keep writing to the bar after the card is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Without an assigned title, or for a mode with no case, the current text is left unchanged.
	/// </summary>
	private void SetTitle(GameMode pMode)
	{
		if (_title != null)
		{
			switch (pMode)
			{
				case GameMode.MissionStarter:
					_title.text = LocalizationManager.Instance.GetTranslation("STARTER_RESCUE");
					break;

				case GameMode.MissionEasy:
					_title.text = LocalizationManager.Instance.GetTranslation("COMMON_RESCUE");
					break;

				case GameMode.MissionMedium:
					_title.text = LocalizationManager.Instance.GetTranslation("RARE_RESCUE");
					break;

				case GameMode.MissionHard:
					_title.text = LocalizationManager.Instance.GetTranslation("EPIC_RESCUE");
					break;
			}
		}
	}

	/// <summary>
	/// Re-translates the title for the mode last passed to UpdateComponent.
	/// </summary>
	private void LanguageChanged()
	{
		SetTitle(_currentMissionMode);
	}

    #endregion
}
