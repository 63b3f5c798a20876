/*
 * A pressure plate that extends the base grab. It starts the coin countdown for the selected
 * character, plays a yellow collect effect parented to the hit area with its sound, broadcasts the
 * coin event, adds power-up score and resets, which destroys the plate.
 */
using UnityEngine;
using Rays;

public class PressurePlateCoinsScript : PowerUpScript
{
    protected override void ActivatePowerUp()
    {
        base.ActivatePowerUp();
        CoinCountdownLogic.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, null);
        PoolableObject _orbCollectEffect = PoolManager.Instance.GetItem(PoolableObjectType.OrbYellowCollectedEffect);
        AudioManager.Instance.PlayAudio(AudioTracks.CoinPowerupActivated);
        _orbCollectEffect.ActivateElement();
        _orbCollectEffect.transform.position = _hitArea.transform.position;
        _orbCollectEffect.transform.parent = _hitArea.transform;
        Messenger.Broadcast(DodgeEventType.GrabbedCoinPowerup);
        ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.Powerup);
        ResetElement(false);
    }
}
