/*
 * Relays animation events to code: FireEvent and Exit each raise their event only when at least
 * one handler is attached.
 */
using UnityEngine;

public class AnimationEventDelegate : MonoBehaviour
{
    public delegate void EventFired();
    public delegate void ExitCompleted();
    public event EventFired OnEventFired;
    public event ExitCompleted OnExitCompleted;

    public void FireEvent()
    {
        if (OnEventFired != null)
            OnEventFired();
    }

    public void Exit()
    {
        if (OnExitCompleted != null)
            OnExitCompleted();
    }
}
