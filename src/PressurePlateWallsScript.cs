/*
 * A pressure plate that extends the base grab. It has GameManager generate random walls, plays the
 * tree sound and a green collect effect on the hit area, broadcasts the tree event and its regular
 * variant, adds power-up score and resets, destroying the plate.
 */
using UnityEngine;
using Rays;

public class PressurePlateWallsScript : PowerUpScript
{
    protected override void ActivatePowerUp()
    {
        base.ActivatePowerUp();
        GameManager.Instance.GenerateRandomWalls();
        AudioManager.Instance.PlayAudio(AudioTracks.TreePowerupActivated);

        PoolableObject _orbCollectEffect = PoolManager.Instance.GetItem(PoolableObjectType.OrbGreenCollectedEffect);
        _orbCollectEffect.ActivateElement();
        _orbCollectEffect.transform.position = _hitArea.transform.position;
        _orbCollectEffect.transform.parent = _hitArea.transform;
        Messenger.Broadcast(DodgeEventType.GrabbedTreePowerup);
        Messenger.Broadcast(DodgeEventType.GrabbedTreeRegularPowerup);
        ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.Powerup);
        ResetElement(false);
    }
}
