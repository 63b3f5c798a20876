/*
 * Banner that triggers one configured special effect when its action runs. ShowBanner can pause
 * the game, raises the shared UniqueEffectsManager.ON_POWER flag for effect types that run over
 * time, and shows the banner for _waitTimeToUnPause seconds. ExecuteAction starts the effect
 * matching _actionType and gives most of them OnEffectEnded as their end callback. Unpausing
 * happens either after the action or on banner completion, depending on _unpauseMoment. When an
 * effect ends, ON_POWER is cleared either at once or after a cooldown coroutine, depending on the
 * selected character.
 */
using System.Collections;
using Rays;
using UnityEngine;

/// <summary>
/// Trigger effect banner. Can be used to activate a temporary unique power
/// </summary>
public class TriggerPowerUpBanner : Banner
{
    /// <summary>
    /// Chooses which callback lifts the pause: ExecuteAction or OnBannerCompleted.
    /// </summary>
    private enum UnPauseMoment
    {
        OnActionExecuted,
        OnBannerClosed
    }

    /// <summary>
    /// Used both as the gear invulnerability duration and as the invulnerability countdown length,
    /// so the two stay in step.
    /// </summary>
    public const float BURGER_INVINSIBILITY_TIME = 10f;
    private const float SHORT_DASH_DISTANCE = 20;
    private const int MIN_GEMS_SHOWER_VALUE = 3;
    private const int MAX_GEMS_SHOWER_VALUE = 5;

    [SerializeField]
    private UniqueEffectActionType _actionType;
    [SerializeField]
    private bool _pauseGame;
    [SerializeField]
    private UnPauseMoment _unpauseMoment;
    [SerializeField]
    private float _waitTimeToUnPause = 0.5f;
    private PowerupType _waitingPowerUp;

    /// <summary>
    /// Shows the banner.
    /// </summary>
    public override void ShowBanner(System.Action pCompletedCallback, System.Action pOnClosedCallback, float pWaitTime = 3, Characters.CharacterData pCharacterData = null)
    {
        // The game is paused only when this banner is set to pause it.
        if (_pauseGame)
        {
          GameManager.Instance.ChangePauseBannerLogicState(true);
        }

        // Effect types that hold the power flag are marked before the banner shows. Wall and gem
        // triggers are left out, and guard popups are handled separately.
        if (_actionType == UniqueEffectActionType.CoinsRainTrigger ||
            _actionType == UniqueEffectActionType.FreezeBombsTrigger ||
            _actionType == UniqueEffectActionType.DashPowerUpTrigger ||
            _actionType == UniqueEffectActionType.ShortDashTrigger ||
            _actionType == UniqueEffectActionType.CoinsBombsTrigger ||
            _actionType == UniqueEffectActionType.CoinsRainTrigger ||
            _actionType == UniqueEffectActionType.InvincibilityTrigger || 
            _actionType == UniqueEffectActionType.MagnetTrigger ||
            _actionType == UniqueEffectActionType.FreezeTime)
        {
            UniqueEffectsManager.ON_POWER = true;
        }

        // The caller's wait time is replaced by _waitTimeToUnPause. Null character data keeps the
        // serialized character id for the base text lookup.
        base.ShowBanner(pCompletedCallback, pOnClosedCallback, _waitTimeToUnPause, null);
    }

    /// <summary>
    /// Executes the action.
    /// </summary>
    public override void ExecuteAction()
    {
        // The checks are separate ifs, but the single _actionType can match only one of them.
        if (GameManager.Instance != null)
        {
            if (_actionType == UniqueEffectActionType.WallsTrigger)
            {
                GameManager.Instance.GenerateRandomStoneWalls();
                AudioManager.Instance.PlayAudio(AudioTracks.TreePowerupActivated);
            }

            if (_actionType == UniqueEffectActionType.FreezeBombsTrigger)
            {
                UniqueEffectsManager.ON_POWER = true;
                FreezeCountdownLogic.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, OnEffectEnded);
                AudioManager.Instance.PlayAudio(AudioTracks.FreezePowerupActivated);
            }

            if (_actionType == UniqueEffectActionType.DashPowerUpTrigger)
            {
                UniqueEffectsManager.ON_POWER = true;
                SpeedBoostLogicManager.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, OnEffectEnded);
                AudioManager.Instance.PlayAudio(AudioTracks.FreezePowerupActivated);
            }

            if (_actionType == UniqueEffectActionType.ShortDashTrigger)
            {
                UniqueEffectsManager.ON_POWER = true;
                // Same dash as the previous branch but limited to SHORT_DASH_DISTANCE.
                SpeedBoostLogicManager.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, SHORT_DASH_DISTANCE, OnEffectEnded);
                AudioManager.Instance.PlayAudio(AudioTracks.FreezePowerupActivated);
            }

            if (_actionType == UniqueEffectActionType.CoinsBombsTrigger)
            {
                UniqueEffectsManager.ON_POWER = true;
                CoinCountdownLogic.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, OnEffectEnded);
                AudioManager.Instance.PlayAudio(AudioTracks.CoinPowerupActivated);
            }

            if (_actionType == UniqueEffectActionType.GemsShowerTrigger)
            {
                // The integer Random.Range excludes its maximum, so this spawns 3 or 4 gems.
                GameManager.Instance.SpawnGems(Random.Range(MIN_GEMS_SHOWER_VALUE, MAX_GEMS_SHOWER_VALUE));

                GameManager.Instance.DefuseActiveBombs();
                AudioManager.Instance.PlayAudio(AudioTracks.PurchaseGems);
            }

            if (_actionType == UniqueEffectActionType.CoinsRainTrigger)
            {
                UniqueEffectsManager.ON_POWER = true;
                // Has no end callback to wait for, so it starts the flag-clearing path right away,
                // including the 5 second initial wait.
                OnLocalEffectEnded();
                GameManager.Instance.SpawnCoins(10);
                GameManager.Instance.DefuseActiveBombs();
                AudioManager.Instance.PlayAudio(AudioTracks.CoinBombExplosion);
            }

            if (_actionType == UniqueEffectActionType.InvincibilityTrigger)
            {
                UniqueEffectsManager.ON_POWER = true;
                GameManager.Instance.Character.Gear.ActiveInvulnerableTime(BURGER_INVINSIBILITY_TIME, OnEffectEnded);
                GameManager.Instance.Character.Gear.ActivateInvulnerabilityShield();
                // The static duration is set before ActivatePower so the countdown reads 10
                // seconds. The gear call owns the OnEffectEnded callback, so the countdown is
                // given null.
                InvulnerableCountdownLogic.INVULNERABILITY_TIME = BURGER_INVINSIBILITY_TIME;
                InvulnerableCountdownLogic.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, null);
                AudioManager.Instance.PlayAudio(AudioTracks.ShieldActivated);
            }

            if (_actionType == UniqueEffectActionType.MagnetTrigger)
            {
                UniqueEffectsManager.ON_POWER = true;
                AudioManager.Instance.PlayAudio(AudioTracks.CoinPowerupActivated);
                MagnetCountdownLogic.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, OnEffectEnded);
            }

            if (_actionType == UniqueEffectActionType.FreezeTime)
            {
                UniqueEffectsManager.ON_POWER = true;
                AudioManager.Instance.PlayAudio(AudioTracks.CoinPowerupActivated);
                TimeFreezeCountdownLogic.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, OnEffectEnded);
            }

            if (_actionType == UniqueEffectActionType.GuardsPopup)
            {
                AudioManager.Instance.PlayAudio(AudioTracks.CoinPowerupActivated);
                // Splits the comma-separated guardian ids and keeps empty pieces.
                // GuardianSquadController.Show drops any piece that fails its checks.
                GuardianSquadController.Instance.Show(GameData.currentGameData.SelectedCharacter.guardianId.Split(new string[1] { "," }, System.StringSplitOptions.None));
            }

            // Unpauses only after the effect has been started.
            if(_pauseGame && _unpauseMoment == UnPauseMoment.OnActionExecuted)
            {
                GameManager.Instance.ChangePauseBannerLogicState(false);
            }

            base.ExecuteAction();
        }
    }

    public override void OnBannerCompleted()
    {
        // With the OnBannerClosed setting, the pause is lifted here on completion, before the
        // completion callback runs.
        if (_pauseGame && _unpauseMoment == UnPauseMoment.OnBannerClosed)
        {
            GameManager.Instance.ChangePauseBannerLogicState(false);
        }
        
        if (_actionType == UniqueEffectActionType.GuardsPopup)
        {
            // Moves the guard options started in ExecuteAction to the center.
            GuardianSquadController.Instance.CenterOptions();
        }

        base.OnBannerCompleted();
    }

    public void OnLocalEffectEnded()
    {
        // Characters with actionOnCoinCollectionEnable get a cooldown before ON_POWER clears; all
        // other characters clear it immediately.
        if (GameData.currentGameData.SelectedCharacter.actionOnCoinCollectionEnable)
        {
            StartCoroutine(EnableUniqueEffectsAgain(true));
        }
        else
        {
            UniqueEffectsManager.ON_POWER = false;
        }
    }

    public void OnEffectEnded()
    {
        // Cancels any cooldown already running on this banner, so only one coroutine counts down
        // and clears the flag.
        StopAllCoroutines();

        if (GameData.currentGameData.SelectedCharacter.actionOnCoinCollectionEnable)
        {
            StartCoroutine(EnableUniqueEffectsAgain(false));
        }
        else
        {
            UniqueEffectsManager.ON_POWER = false;
        }
    }

    private IEnumerator EnableUniqueEffectsAgain(bool pInitialWaitTime  )
    {
        // Wait for it to finish
        if(pInitialWaitTime)
        {
            // Used only by OnLocalEffectEnded, to let the coin rain play out before the cooldown
            // starts.
            yield return new WaitForSeconds(5);
        }

        float cooldDownTime = 3;
        float time = cooldDownTime;

        // Counts down 3 seconds of frame time and reports the remaining time and the total to the
        // coin progress display each step. The last value reported can be slightly below zero.
        while (time > 0)
        {
            time -= Time.deltaTime;
            GameManager.Instance.IngameUIManager.UpdateCoinsProgress(time, cooldDownTime);
            // Waits about one frame's worth of time between steps.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // Clearing the flag at the end lets new unique effects run again.
        UniqueEffectsManager.ON_POWER = false;
    }
}
