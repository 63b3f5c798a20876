/*
 * Keeps the Endless-mode score, a score multiplier that decays on a timer, and distance
 * milestones, each tuned per score type by a ScoreDataSet. AddScore is the single entry point. A
 * meter tick may trigger a milestone reward that re-enters AddScore; then the amount scaled by the
 * multiplier is added, and other types can raise the multiplier and restart, pause or extend the
 * cooldown. Update runs the pause countdown first and runs the cooldown only once no pause
 * remains; when the cooldown runs out, the multiplier drops back to 1. One instance persists
 * across scenes and is reached through Instance.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour 
{

	const float COOLDOWN_TIME = 3.5f;

	[SerializeField] private ScoreDataSet _scoreDataSet;
	/// <summary>
	/// Set once the selected character's multiplier banner has been shown and cleared only by
	/// ResetMultiplier, so the banner appears at most once per multiplier run.
	/// </summary>
	private bool _multiplierBonusTrigger = false;

	const bool ALLOW_INDEFINITE_PAUSES = true;

	private static ScoreManager _instance;

	private int _currentScore = 0;
	private bool _cooldownActive = false;
	private float _cooldownTime = 0;
	private bool _coolDownPaused = false;
	private float _cooldownPausedTime = 0;
	private int _metersTravelled = 0;
	/// <summary>
	/// Zero-based index of the next milestone: 0 maps to Milestone1 and 4 maps to Milestone5.
	/// </summary>
	private int _currentMilestoneIndex = 0;
	private float _currentMultiplier = 1f;
	/// <summary>
	/// False while a milestone is being rewarded and for good after the fifth one, so no further
	/// milestones are checked until ResetMilestone.
	/// </summary>
	private bool _checkingMilestone = true;
	private bool _pausedIndefinitely = false;

	public static ScoreManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public bool IsPaused
	{
		get
		{
			return _coolDownPaused;
		}
	}
	
	public bool IsPausedIndefinitely
	{
		get
		{
			return _pausedIndefinitely;
		}
	}
	
	/// <summary>
	/// The first instance keeps itself across scene loads, and any later copy destroys its whole
	/// GameObject.
	/// </summary>
	void Awake()
	{
		if (!_instance)
		{
			_instance = this;
		
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	public void AddScore(ScoreDataSet.ScoreType pScoreType)
	{
		if (GameManager.currentGameMode == Rays.GameMode.Endless)
		{
			if (pScoreType == ScoreDataSet.ScoreType.MeterTravelled)
			{
				_metersTravelled++;
				
				if (_checkingMilestone)
				{
					// The test is strictly greater, so with a 100 m first milestone the reward
					// lands on the 101st tick.
					if (_metersTravelled > GetCurrentMilestone())
					{
						// The milestone's own AddScore call runs before this tick's meter score is
						// added below.
						RewardMilestone();
						IncreaseMilestone();
					}			
				}		
			}
					
			
			// The amount is scaled and rounded; for example, an amount of 2500 at multiplier 1.8
			// adds 4500.
			_currentScore += Mathf.RoundToInt(_scoreDataSet.GetScoreAmount(pScoreType) * _currentMultiplier);
			
			if (pScoreType != ScoreDataSet.ScoreType.MeterTravelled)
			{
				float multiplierIncrease = _scoreDataSet.GetScoreMultiplier(pScoreType);
				
				if (multiplierIncrease > 0)
				{
					Messenger.Broadcast(DodgeEventType.MultiplierIncreased);
					// Rounded to one decimal so repeated steps stay exact tenths: 1.0 + 0.8 gives
					// 1.8, then + 0.1 gives 1.9.
					_currentMultiplier = (float)System.Math.Round(_currentMultiplier + multiplierIncrease, 1);

					if (GameData.currentGameData.SelectedCharacter.multiplierTriggerEnabled && !_multiplierBonusTrigger && _currentMultiplier >= GameData.currentGameData.SelectedCharacter.multiplierTriggerThreshold)
					{
						Rays.UniqueEffectsManager.Instance.ShowBanner (GameData.currentGameData.SelectedCharacter.multiplierTriggerBannerType, null, 0f);
						_multiplierBonusTrigger = true;
					}
				}
				
				// This runs after the multiplier increase. A first CloseOne that lifts 1.0 to 1.8
				// therefore also starts the cooldown, which ResetCoolDown only does above 1.
				if (_scoreDataSet.GetResetsTime(pScoreType))
				{					
					ResetCoolDown();
				}
				
				float pauseTime = _scoreDataSet.GetPauseTime(pScoreType); 
				
				if (pauseTime > 0)
				{
					PauseCooldown(pauseTime);
				}
				
				float cooldownRecoveryTime = _scoreDataSet.GetCooldownRecoveryTime(pScoreType);
				
				if (cooldownRecoveryTime > 0)
				{					
					RecoverCooldown(cooldownRecoveryTime);
				}
			}
		}
	}
	
	void RewardMilestone()
	{
		_checkingMilestone = false;		
		// Enum arithmetic: index 0 gives Milestone1 and index 2 gives Milestone3.
		AddScore(ScoreDataSet.ScoreType.Milestone1 + _currentMilestoneIndex);
	}
	
	void IncreaseMilestone()
	{
		_currentMilestoneIndex++;
	
		// (int)Milestone5 is 5, so after the fifth reward the index is 5 and checking stays off.
		if (_currentMilestoneIndex < (int)ScoreDataSet.ScoreType.Milestone5)
		{		
			_checkingMilestone = true;
		}
	}
	
	int GetCurrentMilestone()
	{
		return _scoreDataSet.GetMilestoneDistance(ScoreDataSet.ScoreType.Milestone1 + _currentMilestoneIndex);
	}
	
	void Update()
	{		
		if (GameManager.currentGameMode == Rays.GameMode.Endless)
		{
			// Both countdowns stop while the freeze or coin countdown is active or either of those
			// instances is missing. They also stop while the game or a banner pauses play, or
			// while an indefinite pause is set.
			if ( FreezeCountdownLogic.Instance != null &&  CoinCountdownLogic.Instance != null && !FreezeCountdownLogic.Instance.FreezeActive && !CoinCountdownLogic.Instance.CoinsActive)
			{
				if (!_pausedIndefinitely && _coolDownPaused && !GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByBanner)
				{
					_cooldownPausedTime -= Time.deltaTime;

					if (_cooldownPausedTime < 0)
					{				
						_coolDownPaused = false;
					}
				}
				else if (!_pausedIndefinitely && _cooldownActive && !GameManager.Instance.GamePaused && !GameManager.Instance.GamePausedByBanner)
				{				
					// A pending pause takes priority, so the cooldown only counts down in frames
					// after the pause has elapsed.
					_cooldownTime -= Time.deltaTime;

					if (_cooldownTime < 0)
					{
						CooldownExpired();
					}
				}
			}	
		}	
	}
	
	
	///CALL DIRECTLY ON GAME START, QUICK RESTART or SAME GAME RESTART
	public void Reset()
	{
		ResetMilestone();
		ResetScore();
		ResetMultiplier();
		UnpauseIndefinitely();
	}
	
	void ResetMilestone()
	{		
		_currentMilestoneIndex = 0;
		_checkingMilestone = true;
		_metersTravelled = 0;
	}
	
	void ResetScore()
	{
		_currentScore = 0;
	}
	
	void ResetMultiplier()
	{
		_currentMultiplier = 1f;

		_multiplierBonusTrigger = false;
	}
	
	void RecoverCooldown(float pRecoveryTime)
	{
		// Extends the running cooldown; for example, a recovery of 0.2 adds 0.2 s to the time
		// left.
		_cooldownTime += pRecoveryTime;
	}
	
	void PauseCooldown(float pPauseTime)
	{
		_coolDownPaused = true;
		// Max keeps the longer of the remaining pause and the new one, so a 2 s pause never
		// shortens one with 3 s left.
		_cooldownPausedTime = Mathf.Max(_cooldownPausedTime, pPauseTime);
	}
	
	void ResetCoolDown() 
	{
	 	// At multiplier 1 there is nothing to decay, so no cooldown starts.
	 	if (_currentMultiplier > 1)
		{
			_cooldownActive = true;		
			_cooldownTime = COOLDOWN_TIME;

			if (GameData.currentGameData.SelectedCharacter.alterMultiplierDecay)
			{
				// A character with alterMultiplierDecay scales the length; for example,
				// multiplierDecay 2 gives 7 s instead of 3.5 s.
				_cooldownTime = COOLDOWN_TIME * GameData.currentGameData.SelectedCharacter.multiplierDecay;
			}
		}
	}
	
	void CooldownExpired() 
	{	
		_cooldownActive = false;
		_cooldownTime = 0;

		ResetMultiplier();
		GameManager.Instance.Character.VisualCharacterReference.SetMultiplierResetFace();
	}

	public int GetPoints()
	{	
		return _currentScore;
	}

	public float GetMultiplier()
	{	
		return _currentMultiplier;
	}
	
	public float GetTimeRemaining()
	{
		return _cooldownTime;
	}
	
	/// <summary>
	/// Returns the full cooldown length as ResetCoolDown would set it, regardless of the time left.
	/// </summary>
	public float GetTimeToExpire()
	{

		if (GameData.currentGameData.SelectedCharacter.alterMultiplierDecay)
		{
			return COOLDOWN_TIME * GameData.currentGameData.SelectedCharacter.multiplierDecay;
		}

		return COOLDOWN_TIME;
	}

	public void PauseIndefinitely()
	{
		
		_pausedIndefinitely = true;
		// Restarting the cooldown here gives the multiplier a full cooldown once the pause is
		// lifted.
		ResetCoolDown();
	}
	
	public void UnpauseIndefinitely()
	{
		if (_pausedIndefinitely)
		{
			_pausedIndefinitely = false;
		}
	}

}
