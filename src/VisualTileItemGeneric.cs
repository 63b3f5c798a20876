/*
 * Finds and caches the SmartHole, VisualRandomizer and Animator on the same object on first
 * request. If a component is absent, the cache stays null and the lookup repeats on each call.
 */
using UnityEngine;

public class VisualTileItemGeneric : VisualTileItem
{
    private SmartHole _smartHole;

    private VisualRandomizer _visualRandomizer;

    private Animator _animator;

    public override SmartHole GetSmartHole()
    {
        SetSmartHole();

        return _smartHole;
    }

    public override Animator GetAnimator()
    {
        SetAnimator();

        return _animator;
    }

    public override VisualRandomizer GetVisualRandomizer()
    {
        SetVisualRandomizer();

        return _visualRandomizer;
    }

    private void SetSmartHole()
    {
        if (_smartHole == null)
        {
            _smartHole = GetComponent<SmartHole>();
        }
    }

    private void SetVisualRandomizer()
    {
        if (_visualRandomizer == null)
        {
            _visualRandomizer = GetComponent<VisualRandomizer>();
        }
    }

    private void SetAnimator()
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
    }
}
