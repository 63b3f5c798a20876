/*
 * Adds Animator triggers around pooled activation and return: Activate fires before the base
 * places and shows the object, and Reset fires before it goes back to the pool.
 */
using UnityEngine;

public class EffectPoolObject : PoolableObject
{
    [SerializeField]
    private Animator _animator;

    private const string ACTIVATE_TRIGGER = "Activate";
    private const string RESET_TRIGGER = "Reset";

    public override void ActivateElement(Vector3 pPosition)
    {
        if (_animator != null)
        {
            _animator.SetTrigger(ACTIVATE_TRIGGER);
        }
        base.ActivateElement(pPosition);
    }

    public override void ReturnToPool()
    {
        if (_animator != null)
        {
            _animator.SetTrigger(RESET_TRIGGER);
        }
        base.ReturnToPool();
    }
}
