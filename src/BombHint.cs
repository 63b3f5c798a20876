/*
 * Fires the Animator's "Show" trigger from Show and its "Reset" trigger from ResetBombHint, and
 * keeps no other state.
 */
using UnityEngine;

public class BombHint : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    private const string SHOW_TRIGGER = "Show";
    private const string RESET_TRIGGER = "Reset";

    public void Show()
    {
        _animator.SetTrigger(SHOW_TRIGGER);
    }

    public void ResetBombHint()
    {
        _animator.SetTrigger(RESET_TRIGGER);
    }
}
