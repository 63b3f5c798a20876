/*
 * Keeps one prefab per environment and creates a child for an environment the first time it is
 * needed, then reuses it. ResetTile records the tile's state, hides every created child, creates
 * the missing one, then shows and resets it. Per-visual calls go to the child for the last
 * recorded state. Colour and material calls go to every created child.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisualTileController : MonoBehaviour
{

    [SerializeField]
    protected GameObject[] _visualOptions = null;

    protected EnvironmentController.EnvironmentState _tileState;

    /// <summary>
    /// List for walking all created children and dictionary for lookup by state; CreateItemInstance
    /// fills both together.
    /// </summary>
    protected List<VisualTileItem> _visualOptionsBase = new List<VisualTileItem>();

    protected Dictionary<EnvironmentController.EnvironmentState, VisualTileItem> _visualOptionsInstances = new Dictionary<EnvironmentController.EnvironmentState, VisualTileItem>();

    public EnvironmentController.EnvironmentState TileState
    {
        get { return _tileState; }
    }

    /// <summary>
    /// Uses the random GetCurrentState, so during a transition each tile picks old or new on its
    /// own.
    /// </summary>
    public virtual void ResetTile(Transform pParent)
    {
        _tileState = EnvironmentController.Instance.GetCurrentState();

        ResetTile(_tileState, pParent);
    }

    public virtual void ResetTile()
    {
        ResetTile(EnvironmentController.Instance.GetCurrentState(), null);
    }

    public virtual void ResetTile(EnvironmentController.EnvironmentState pState, Transform pParent = null)
    {
        _tileState = pState;
        
        DisableAllObjects();

        if (!_visualOptionsInstances.ContainsKey(pState))
        {
            CreateItemInstance(pState, pParent);
        }

        _visualOptionsInstances[pState].gameObject.SetActive(true);
        _visualOptionsInstances[pState].ResetVisual(pState);
    }

    protected virtual void CreateItemInstance(EnvironmentController.EnvironmentState pState, Transform pParent = null)
    {
        // _visualOptions must follow EnvironmentState order; for example, Snow uses index 2.
        GameObject instance = CreateAndLocallyPosition(_visualOptions[(int)pState], Vector3.zero, Vector3.zero, pParent);

        VisualTileItem visualTile = instance.GetComponent<VisualTileItem>();

        _visualOptionsInstances.Add(pState, visualTile);
        _visualOptionsBase.Add(visualTile);
    }

    protected virtual GameObject CreateAndLocallyPosition(GameObject element, Vector3 position, Vector3 rotation, Transform pParent = null)
    {
        // worldPositionStays is false, so the local position and rotation set next are relative to
        // the new parent.
        GameObject newInstance = Instantiate(element, Vector3.zero, Quaternion.identity);

        if (pParent == null)
        {
            newInstance.transform.SetParent(transform, false);
        }
        else
        {
            newInstance.transform.SetParent(pParent, false);
        }

        newInstance.transform.localPosition = position;
        // Rotate adds these Euler angles to the current rotation.
        newInstance.transform.Rotate(rotation);

        return newInstance;
    }

    public virtual void AdjustGraphics(bool pHasFloorLeft, bool pHasFloorRight, bool pHasFloorTop, bool pHasFloorDiagonalRight, bool pHasFloorDiagonalLeft)
    {
        // Needs an earlier ResetTile; until one runs, the lookup by _tileState has no entry.
        _visualOptionsInstances[_tileState].AdjustGraphics(pHasFloorLeft, pHasFloorRight, pHasFloorTop, pHasFloorDiagonalRight, pHasFloorDiagonalLeft);
    }

    public virtual void EnableMainObject()
    {
        _visualOptionsInstances[_tileState].EnableMainObject();
    }

    public virtual void DisableMainObject()
    {
        _visualOptionsInstances[_tileState].DisableMainObject();
    }

    public virtual void ChangeColor(Color pColor)
    {

    }

    public virtual void ApplyDamageEffect(float pValue, Vector3 pDamageOrigin)
    {
        _visualOptionsInstances[_tileState].ApplyDamageEffect(pValue, pDamageOrigin);
    }

    public SmartHole GetSmartHole()
    {
        return _visualOptionsInstances[_tileState].GetSmartHole();
    }

    public Animator GetAnimator()
    {
        return _visualOptionsInstances[_tileState].GetAnimator();
    }

    public void DisableAllObjects()
    {
        for (int i = 0; i != _visualOptionsBase.Count; i++)
        {
            _visualOptionsBase[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reaches hidden children too, so they stay in step with the visible one.
    /// </summary>
    public void TweenToBurntColor()
    {
        for (int i = 0; i < _visualOptionsBase.Count; i++)
        {
            _visualOptionsBase[i].TweenToBurntColor();
        }
    }

    public void ChangeToUnburntColor()
    {
        for (int i = 0; i < _visualOptionsBase.Count; i++)
        {
            _visualOptionsBase[i].TweenToUnburntColor();
        }
    }

    public void ResetBurnColor()
    {
        for (int i = 0; i < _visualOptionsBase.Count; i++)
        {
            _visualOptionsBase[i].ResetToUnburntColor();
        }
    }

    public void ChangeToRegularMaterial()
    {
        for (int i = 0; i < _visualOptionsBase.Count; i++)
        {
            _visualOptionsBase[i].ChangeToRegularMaterial();
        }
    }

    public void ChangeGrayScaleMode(bool pIsOn)
    {
        for (int i = 0; i < _visualOptionsBase.Count; i++)
        {
            _visualOptionsBase[i].ChangeGrayScaleMode(pIsOn);
        }
    }

    public void ChangeToCrackedMaterial(bool pEnemyExplosion)
    {
        for (int i = 0; i < _visualOptionsBase.Count; i++)
        {
            _visualOptionsBase[i].ChangeToCrackedMaterial(pEnemyExplosion);
        }
    }

}
