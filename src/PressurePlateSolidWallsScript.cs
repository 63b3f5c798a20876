/*
 * A pressure plate that extends the base grab. It has GameManager generate random stone walls,
 * plays the tree sound and a green collect effect on the hit area, broadcasts the tree event and
 * its solid variant, adds power-up score and resets, destroying the plate.
 */
using UnityEngine;
using Rays;

public class PressurePlateSolidWallsScript : PowerUpScript
{
    protected override void ActivatePowerUp()
    {
        base.ActivatePowerUp();
        GameManager.Instance.GenerateRandomStoneWalls();
        AudioManager.Instance.PlayAudio(AudioTracks.TreePowerupActivated);

        PoolableObject _orbCollectEffect = PoolManager.Instance.GetItem(PoolableObjectType.OrbGreenCollectedEffect);
        _orbCollectEffect.ActivateElement();
        _orbCollectEffect.transform.position = _hitArea.transform.position;
        _orbCollectEffect.transform.parent = _hitArea.transform;
        Messenger.Broadcast(DodgeEventType.GrabbedTreePowerup);
        Messenger.Broadcast(DodgeEventType.GrabbedTreeSolidPowerup);
        ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.Powerup);
        ResetElement(false);
    }
}
