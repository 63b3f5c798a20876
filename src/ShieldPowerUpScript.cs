/// <summary>
/// Comportamento di un power up scudo
/// </summary>
public class ShieldPowerUpScript : PowerUpScript
{

    /// <summary>
    /// Broadcasts the generic powerup event before the shield-specific one, awards score, plays the
    /// sound and both adds and activates a shield on the character's gear. ResetElement runs last
    /// because it deactivates this object and returns it to the pool.
    /// </summary>
    protected override void ActivatePowerUp()
    {
        base.ActivatePowerUp();
        Messenger.Broadcast(DodgeEventType.GrabbedPowerup);
        Messenger.Broadcast(DodgeEventType.GrabbedShieldPowerup);
        ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.Powerup);
        Rays.AudioManager.Instance.PlayAudio(Rays.AudioTracks.ShieldGrabbed, false, false, 1f, 1f);
        GameManager.Instance.Character.Gear.AddShield();
        GameManager.Instance.Character.Gear.ActivateShield();
        GameManager.Instance.Character.GrabbedShieldEffect();
        ResetElement();
    }

}
