/*
 * Panel that offers shield purchases before a run or wave. TryShowShieldPurchaseHud reads the
 * selected character's number of purchase slots from backend data. With zero slots it goes
 * straight to play with a 2-second speed ramp. Otherwise it sets a 7-second ramp, builds the
 * buttons once, enables the affordable ones and plays the enter animation. When the enter
 * animation fires its event, a 5-second timer starts and drives the fill bar. Timer expiry, the
 * back button and a purchase all end in HideShieldPurchasedHud, which ends the purchase phase,
 * saves the current balances as the old ones, starts shield spawning unless a shield was bought,
 * and restores the game HUD two seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Rays;

public class ShieldPurchaseHud : MonoBehaviour 
{
	private const float SHIELD_HUD_TIME_VISIBLE = 5.0f;

	[SerializeField]
	private GameObject _container;
	[SerializeField]
	private GameObject _hudElements;
	[SerializeField]
	private RectTransform _layoutParent;
	[SerializeField]
	private GameObject _shieldPurchaseButtonPrefab;
	[SerializeField]
	private Animator _shieldHudAnimator;
	[SerializeField]
	private Text _gemsCounter;
	[SerializeField]
	private AnimationEventDelegate _finishedEnteringDelegate;
	[SerializeField]
	private Image _fillBar;

	private List<ShieldPurchaseHudButton> _buttonList;

	private const string SHOW_HUD = "Enter";
	private const string HIDE_HUD = "Exit";
	private const string RESET_HUD = "Reset";

	/// <summary>
	/// Static flag set by ShieldPurchaseHudButton when a purchase succeeds and cleared each time
	/// the panel enters. UpdateShieldGenerationLogic reads it.
	/// </summary>
	public static bool PurchasedShield = false;

	/// <summary>
	/// _shown keeps repeated show calls from re-triggering the enter animation. _filled makes sure
	/// the buttons are instantiated only once.
	/// </summary>
	private bool _shown;
	private bool _filled;
	private Timer _hudTimer;
	private bool _updateProgressBar;

	void Awake()
	{
		_buttonList = new List<ShieldPurchaseHudButton>();
		// The timer is added as a component on this GameObject at runtime.
		_hudTimer = gameObject.AddComponent<Timer>();
	}

	void OnEnable()
	{
		_fillBar.fillAmount = 0.0f;
		_finishedEnteringDelegate.OnEventFired += FinishEntering;
	}

	void OnDisable()
	{
		_finishedEnteringDelegate.OnEventFired -= FinishEntering;
	}

	public void TryShowShieldPurchaseHud()
	{
		int supportedShieldNumber = 0;
		if(GameManager.currentGameMode == GameMode.Endless)
		{
			// Endless mode reads the endless slot count. Missions read the start key for wave
			// index 0 and the rounds key for every later wave.
			supportedShieldNumber = BackendGameData.Instance.GetIntKey(GameData.currentGameData.SelectedCharacter.characterType, 
				BackendGameData.Variables.SUPPORTED_SHIELDS_SLOTS_ENDLESS);
		}
		else
		{
			int missionIndex = GameManager.Instance.GetCurrentWaveIndex();
			if(missionIndex == 0)
			{
				supportedShieldNumber = BackendGameData.Instance.GetIntKey(GameData.currentGameData.SelectedCharacter.characterType, 
					BackendGameData.Variables.SUPPORTED_SHIELDS_SLOTS_MISSIONS_START);
			}
			else
			{
				supportedShieldNumber = BackendGameData.Instance.GetIntKey(GameData.currentGameData.SelectedCharacter.characterType, 
					BackendGameData.Variables.SUPPORTED_SHIELDS_SLOTS_MISSIONS_ROUNDS);
			}
		}

		// With no slots the panel is skipped entirely: the purchase phase ends and shield spawning
		// and the HUD start immediately.
		if(supportedShieldNumber == 0)
		{
			GameManager.SECONDS_TO_REACH_FULL_SPEED = 2.0f;
			GameManager.Instance.EndedShieldPurchase();
			ShieldSpawnLogic.Instance.StartShieldSpawning();
			HudController.Show(true);
			return;
		}

		if(GameData.currentGameData != null)
		{
			_gemsCounter.text = GameData.currentGameData.GemsBalance.ToString();
		}

		// A longer ramp to full speed is set while the panel is up.
		GameManager.SECONDS_TO_REACH_FULL_SPEED = 7.0f;

		// Only a slot count above zero creates buttons.
		if(supportedShieldNumber > 0)
		{
			FillShieldPurchase(supportedShieldNumber);
		}
		EnableButtons();
		ShowShieldPurchaseHud();
	}

	private void ShowShieldPurchaseHud()
	{
		_shieldHudAnimator.ResetTrigger(HIDE_HUD);

		// The regular HUD elements stay hidden while the panel is shown. ShowHudEndless turns them
		// back on.
		_hudElements.SetActive(false);

		// The back button is routed to HideShieldHud, which restores the previous callback before
		// hiding.
		BackButtonHandler.Instance.AssignCallback(HideShieldHud);

		if(!_shown)
		{
			_shieldHudAnimator.SetTrigger(SHOW_HUD);
			PurchasedShield = false;
			_hudTimer.Reset();
			_fillBar.fillAmount = 0.0f;
			_shown = true;
		}
	}

	public void FinishEntering()
	{
		_updateProgressBar = true;
		// HideShieldPurchasedHud is passed to the timer as its completion callback. Update fills
		// the bar from here on.
		_hudTimer.StartTiming(SHIELD_HUD_TIME_VISIBLE, true, HideShieldPurchasedHud);
	}

	public void HideShieldHud()
	{
		BackButtonHandler.Instance.RestoreOldCallback();
		HideShieldPurchasedHud();
	}

	/// <summary>
	/// Every way of closing the panel runs through this method. Turning off _updateProgressBar
	/// stops Update from overwriting the fill bar.
	/// </summary>
	private bool HideShieldPurchasedHud()
	{
		GameManager.Instance.EndedShieldPurchase();

		_updateProgressBar = false;
		_shieldHudAnimator.SetTrigger(HIDE_HUD);
		_shown = false;
		StartCoroutine(ShowHudEndless());
		GameData.currentGameData.OldCoinsBalance = GameData.currentGameData.CoinsBalance;
		GameData.currentGameData.OldGemsBalance = GameData.currentGameData.GemsBalance;
		UpdateShieldGenerationLogic();

		return true;
	}

	private void UpdateShieldGenerationLogic()
	{
		// Shield spawning starts only if no shield was bought during this showing of the panel.
		if(!PurchasedShield){
			ShieldSpawnLogic.Instance.StartShieldSpawning();
		}
	}

	private IEnumerator ShowHudEndless()
	{
		// The regular HUD returns two seconds after the exit trigger is set.
		yield return new WaitForSeconds(2.0f);
		_hudElements.SetActive(true);
		HudController.Show(true);
	}

	private void EnableButtons()
	{
		for(int i = 0; i < _buttonList.Count; i++)
		{
			_buttonList[i].EnableButton();
		}
	}

	private void DisableButtons()
	{
		for(int i = 0; i < _buttonList.Count; i++)
		{
			_buttonList[i].DisableButton();
		}
	}

	private void FillShieldPurchase(int pNumberShields)
	{
		if(!_filled)
		{
			for(int i = 0; i < pNumberShields; i++)
			{
				// Each button is configured for i + 1 shields. For example, 3 slots produce x1, x2
				// and x3 buttons.
				GameObject newButton = Instantiate(_shieldPurchaseButtonPrefab, _layoutParent);
				newButton.transform.localScale = Vector3.one;

				ShieldPurchaseHudButton buttonScript = newButton.GetComponent<ShieldPurchaseHudButton>();
				_buttonList.Add(buttonScript);
				buttonScript.ConfigureButton(i + 1);
				buttonScript.ParentHud = this;
			}
			_filled = true;
		}
	}

	public void ButtonPressed()
	{
		HideShieldPurchasedHud();
		// The bar is set to full after hiding, because hiding has already stopped Update from
		// changing it.
		_fillBar.fillAmount = 1.0f;
	}

	public void Show()
	{
		_container.SetActive(true);
	}

	public void Hide()
	{
		_container.SetActive(false);
	}

	public void ResetUI()
	{
	}

	void Update()
	{
		if(_updateProgressBar)
		{
			// The fill is the ratio of the timer's current duration to its total. For example, 2
			// of 5 seconds gives 0.4.
			_fillBar.fillAmount = _hudTimer.TimerCurrentDuration / _hudTimer.TimerTotalDuration;
		}
	}


}
