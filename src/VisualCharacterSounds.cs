/*
 * Plays a sound for each idle animation through AudioManager, using the same handler names as
 * VisualCharacterFaces. VisualCharacter adds it to the same Animator object. IdleRegular plays
 * nothing, and StopAllSounds stops all six idle tracks.
 */
using UnityEngine;
using Rays;

public class VisualCharacterSounds : MonoBehaviour
{
    public void IdleRegular()
    {
    }

    public void IdleJump()
    {
        AudioManager.Instance.PlayAudio(AudioTracks.CharacterAnimationIdleJump);
    }

    public void IdleStretch()
    {
         AudioManager.Instance.PlayAudio(AudioTracks.CharacterAnimationIdleStretch);
    }

    public void IdleTripleWave()
    {
         AudioManager.Instance.PlayAudio(AudioTracks.CharacterAnimationIdleTripleWave);
    }

    public void IdleTurn()
    {
         AudioManager.Instance.PlayAudio(AudioTracks.CharacterAnimationIdleTurn);
    }

    public void IdleTwirl()
    {
        AudioManager.Instance.PlayAudio(AudioTracks.CharacterAnimationIdleTwirl);
    }

    public void IdleWave()
    {
        AudioManager.Instance.PlayAudio(AudioTracks.CharacterAnimationIdleWave);
    }

    public void StopAllSounds()
    {
        AudioManager.Instance.StopAudio(AudioTracks.CharacterAnimationIdleJump);
        AudioManager.Instance.StopAudio(AudioTracks.CharacterAnimationIdleStretch);
        AudioManager.Instance.StopAudio(AudioTracks.CharacterAnimationIdleTripleWave);
        AudioManager.Instance.StopAudio(AudioTracks.CharacterAnimationIdleTurn);
        AudioManager.Instance.StopAudio(AudioTracks.CharacterAnimationIdleTwirl);
        AudioManager.Instance.StopAudio(AudioTracks.CharacterAnimationIdleWave);
    }
}
