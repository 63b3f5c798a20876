/*
 * A pressure plate that extends the base grab. It starts the freeze countdown for the selected
 * character, plays a blue collect effect parented to the hit area with its sound, broadcasts the
 * freeze event, adds power-up score and resets, which destroys the plate.
 */
using UnityEngine;
using Rays;

public class PressurePlateFreezeScript : PowerUpScript
{
    protected override void ActivatePowerUp()
    {
        base.ActivatePowerUp();

        FreezeCountdownLogic.Instance.ActivatePower(GameData.currentGameData.SelectedCharacter.characterType, null);

        PoolableObject _orbCollectEffect = PoolManager.Instance.GetItem(PoolableObjectType.OrbBlueCollectedEffect);
        AudioManager.Instance.PlayAudio(AudioTracks.FreezePowerupActivated);
        _orbCollectEffect.ActivateElement();
        _orbCollectEffect.transform.position = _hitArea.transform.position;
        _orbCollectEffect.transform.parent = _hitArea.transform;
        Messenger.Broadcast(DodgeEventType.GrabbedFreezePowerup);
        ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.Powerup);
        ResetElement(false);
    }
}
