/*
 * On each enable, restarts the Animator's "Idle" state at a normalized time: a random point from 0
 * to 1, or the fixed _startingPosition when randomisation is off.
 */
using UnityEngine;

public class RandomizeIdleAnimationStart : MonoBehaviour
{
    [Range(0, 1)] [SerializeField] private float _startingPosition;

    [SerializeField] private bool _isRandom = true;

    private void OnEnable()
    {
        Animator animator = GetComponent<Animator>();

        if (_isRandom)
            animator.Play("Idle", -1, Random.Range(0f, 1f));
        else
            animator.Play("Idle", -1, _startingPosition);
    }
}
