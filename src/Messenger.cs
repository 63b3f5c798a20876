using System;
using System.Collections.Generic;

/// <summary>
/// Static event bus keyed by DodgeEventType. A broadcast reaches every listener of that event whose
/// Callback has the same arguments; other listeners of the event are skipped. Broadcasting an event
/// nobody listens to does nothing. Listeners are called in the order they were added, from a copy,
/// so a listener may add or remove listeners while it runs; the change counts from the next
/// broadcast. A listener whose object has been destroyed is dropped instead of called.
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<DodgeEventType, List<Delegate>> _eventTable = new Dictionary<DodgeEventType, List<Delegate>>();

    public static void AddListener(DodgeEventType pEventType, Callback pHandler)
    {
        Add(pEventType, pHandler);
    }

    public static void AddListener<T>(DodgeEventType pEventType, Callback<T> pHandler)
    {
        Add(pEventType, pHandler);
    }

    public static void AddListener<T, U>(DodgeEventType pEventType, Callback<T, U> pHandler)
    {
        Add(pEventType, pHandler);
    }

    public static void RemoveListener(DodgeEventType pEventType, Callback pHandler)
    {
        Remove(pEventType, pHandler);
    }

    public static void RemoveListener<T>(DodgeEventType pEventType, Callback<T> pHandler)
    {
        Remove(pEventType, pHandler);
    }

    public static void Broadcast(DodgeEventType pEventType)
    {
        foreach (Delegate listener in GetListeners(pEventType))
        {
            Callback callback = listener as Callback;
            if (callback != null)
            {
                callback();
            }
        }
    }

    public static void Broadcast<T>(DodgeEventType pEventType, T pArg1)
    {
        foreach (Delegate listener in GetListeners(pEventType))
        {
            Callback<T> callback = listener as Callback<T>;
            if (callback != null)
            {
                callback(pArg1);
            }
        }
    }

    public static void Broadcast<T, U>(DodgeEventType pEventType, T pArg1, U pArg2)
    {
        foreach (Delegate listener in GetListeners(pEventType))
        {
            Callback<T, U> callback = listener as Callback<T, U>;
            if (callback != null)
            {
                callback(pArg1, pArg2);
            }
        }
    }

    private static void Add(DodgeEventType pEventType, Delegate pHandler)
    {
        if (pHandler == null)
        {
            return;
        }

        List<Delegate> listeners;
        if (!_eventTable.TryGetValue(pEventType, out listeners))
        {
            listeners = new List<Delegate>();
            _eventTable.Add(pEventType, listeners);
        }

        listeners.Add(pHandler);
    }

    // Removes one registration of the handler; removing a handler that is not listening does nothing.
    private static void Remove(DodgeEventType pEventType, Delegate pHandler)
    {
        List<Delegate> listeners;
        if (pHandler != null && _eventTable.TryGetValue(pEventType, out listeners))
        {
            listeners.Remove(pHandler);
        }
    }

    private static Delegate[] GetListeners(DodgeEventType pEventType)
    {
        List<Delegate> listeners;
        if (!_eventTable.TryGetValue(pEventType, out listeners))
        {
            return new Delegate[0];
        }

        // Unity's == reports a destroyed component as null.
        listeners.RemoveAll(listener => listener.Target is UnityEngine.Object && (UnityEngine.Object)listener.Target == null);
        return listeners.ToArray();
    }
}
