/*
 * Fires Show, Explode and Reset triggers on an Animator, and holds an optional callback passed to
 * Show until OnIntroAnimationFinished runs it.
 */
using UnityEngine;
using System;

public class BombRobot : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    private const string SHOW_TRIGGER = "Show";
    private const string RESET_TRIGGER = "Reset";
    private const string EXPLODE_TRIGGER = "Explde";

    private Action _onIntroAnimationFinished;

    public void Show(Action pCallback = null)
    {
        _onIntroAnimationFinished = pCallback;
        _animator.SetTrigger(SHOW_TRIGGER);
    }

    public void Explode()
    {
        _animator.SetTrigger(EXPLODE_TRIGGER);
    }

    public void ResetBombRobot()
    {
        _animator.SetTrigger(RESET_TRIGGER);
    }

    /// <summary>
    /// Invokes the callback stored by the latest Show at most once and then clears it, so a second
    /// call does nothing.
    /// </summary>
    public void OnIntroAnimationFinished()
    {
        if (_onIntroAnimationFinished != null)
        {
            _onIntroAnimationFinished();
            _onIntroAnimationFinished = null;
        }
    }
}
