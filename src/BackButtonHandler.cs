using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the action of the device back key (Escape) and runs it when the key goes down.
/// AssignCallback keeps the replaced action on a stack and RestoreOldCallback takes it back, so a
/// popup can lend the key and return it. clearStack forgets older actions first, so only the one
/// that was current stays restorable. Restoring from an empty stack keeps the current action.
/// ClearCallback leaves the key with no action and forgets the stack.
/// </summary>
public class BackButtonHandler : MonoBehaviour
{
    private static BackButtonHandler _instance;

    private Action _currentCallback;
    private readonly Stack<Action> _oldCallbacks = new Stack<Action>();

    /// <summary>
    /// Created on first use when no scene holds one, like PoolManager.
    /// </summary>
    public static BackButtonHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("BackButtonHandler").AddComponent<BackButtonHandler>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        // The first handler survives scene loads; later copies remove themselves.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void AssignCallback(Action pCallback, bool clearStack = false)
    {
        if (clearStack)
        {
            _oldCallbacks.Clear();
        }

        // An empty current action is kept too, so restoring over a screen without back gives none.
        _oldCallbacks.Push(_currentCallback);
        _currentCallback = pCallback;
    }

    public void RestoreOldCallback()
    {
        if (_oldCallbacks.Count > 0)
        {
            _currentCallback = _oldCallbacks.Pop();
        }
    }

    public void ClearCallback()
    {
        _currentCallback = null;
        _oldCallbacks.Clear();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && _currentCallback != null)
        {
            _currentCallback();
        }
    }
}
