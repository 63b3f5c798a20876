/*
 * Base finite-state machine run from FixedUpdate. Subclasses build it in InitializeMachine by
 * registering PCState objects by name and choosing an initial state. Each unpaused step calls the
 * current state's OnEnter on the first step and OnExecute after that. ChangeState exits the old
 * state, passes it to the new one through SetBacktracking and enters the new one.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PCFsm : MonoBehaviour
{
    /// <summary>
    /// Starts as true, and nothing in this class clears it, so no state runs until a subclass
    /// unpauses the machine.
    /// </summary>
    protected bool _paused = true;
    protected bool _firstUpdate = true;

    protected PCState _currentState;
    protected Dictionary<string, PCState> _states;

    public bool ForceEnter;

    public PCState CurrentState
    {
        get
        {
            return _currentState;
        }
    }


    protected virtual void FixedUpdate()
    {
        Step();
    }

    protected virtual void Step()
    {
        if (!_paused && _currentState != null)
        {
            if (_firstUpdate)
            {
                _currentState.OnEnter();
                _firstUpdate = false;
            }
            else
            {
                _currentState.OnExecute();
            }
        }
    }

    public abstract void InitializeMachine();

    public void AddState(PCState pNewState)
    {
        if (_states == null)
        {
            _states = new Dictionary<string, PCState>();
        }

        // Dictionary.Add throws on a repeated name, and the default name comes from ToString, so
        // two states of one class need distinct names.
        _states.Add(pNewState.GetStateName(), pNewState);
    }

    public void SetInitialState(PCState pInitialState)
    {
        _currentState = pInitialState;
    }

    public void SetInitialState(string pInitialState)
    {
        _states.TryGetValue(pInitialState, out _currentState);

        if(_currentState == null)
        {
            Debug.LogError("The state does not exists");
        }
    }

    public bool ChangeState(string pNewCurrentState)
    {
        // Re-entering the current state is skipped unless ForceEnter is set, and this call
        // consumes ForceEnter. Unknown names reach the error branch and return false.
        if (!_states.ContainsKey(pNewCurrentState) || _states[pNewCurrentState] != _currentState || ForceEnter)
        {
            ForceEnter = false;
            if (_states.ContainsKey(pNewCurrentState))
            {
                _currentState.OnExit();
                _states[pNewCurrentState].SetBacktracking(_currentState);
                _currentState = _states[pNewCurrentState];
                _currentState.OnEnter();
                return true;
            }
            else
            {
                Debug.LogError("Cannot make transition. State: " + pNewCurrentState + " does not exist.");
            }
        }

        return false;
    }
}
