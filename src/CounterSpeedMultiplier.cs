/*
 * Counter bound to GameManager.SPEED_MULTIPLIER. It starts from the current multiplier and writes
 * the clamped value back after each step.
 */
using UnityEngine;

public class CounterSpeedMultiplier : Counter 
{
    public override void Start()
    {
        // Read before base.Start so the first displayed text is the multiplier; the value is not
        // clamped until the first step.
        _value = GameManager.SPEED_MULTIPLIER;
        base.Start();
    }

    public override void DecrementValue()
    {
        base.DecrementValue();

        GameManager.SPEED_MULTIPLIER = _value;
    }

    public override void IncrementValue()
    {
        base.IncrementValue();

        GameManager.SPEED_MULTIPLIER = _value;
    }
}
