/*
 * Base PCFsm state with empty hooks to override. The machine stores it under GetStateName and
 * passes it the previous state through SetBacktracking before calling OnEnter.
 */
using UnityEngine;

public class PCState
{
    protected PCFsm _parentMachine;

    public PCState(PCFsm pParentMachine)
    {
        _parentMachine = pParentMachine;
    }

    public virtual void OnEnter()
    {
        
    }

    public virtual void OnExecute()
    {
        
    }

    public virtual void OnExit()
    {
        
    }

    public virtual string GetStateName()
    {
        return this.ToString();
    }

    public virtual void SetBacktracking(PCState pOldState)
    {
        
    }

}
