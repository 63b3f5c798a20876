/*
 * Plays the configured audio track when TriggerSound is called; BombLanded is the default and acts
 * as none, playing nothing.
 */
using UnityEngine;

public class PlaySoundTrigger : MonoBehaviour
{
    [SerializeField] private Rays.AudioTracks _soundEffect = Rays.AudioTracks.BombLanded;

    public void TriggerSound()
    {
        if(_soundEffect != Rays.AudioTracks.BombLanded)
            Rays.AudioManager.Instance.PlayAudio(_soundEffect, false, false);
    }

}
