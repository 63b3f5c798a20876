/*
 * Border tiles use the discrete state, so a border switches at the halfway point of a transition.
 * Decorations and flip are set up when a child is created.
 */
using UnityEngine;

public class VisualTileControllerBorder : VisualTileController
{

    /// <summary>
    /// Used only when a child is created; a later SetFlip does not change existing children.
    /// </summary>
    private bool _flipValue;

    public void SetFlip(bool pValue)
    {
        _flipValue = pValue;
    }

    protected override void CreateItemInstance(EnvironmentController.EnvironmentState pState, Transform pParent = null)
    {
        // Ignores pParent and always parents under this object; prefabs must carry
        // VisualTileItemBorder for the casts.
        base.CreateItemInstance(pState, null);

        ((VisualTileItemBorder)_visualOptionsInstances[pState]).GenerateDecorations();
        ((VisualTileItemBorder)_visualOptionsInstances[pState]).SetFlip(_flipValue);
    }


    /// <summary>
    /// Only this parameterless overload uses the discrete state; ResetTile(Transform) still uses
    /// the random pick.
    /// </summary>
    public override void ResetTile()
    {
        ResetTile(EnvironmentController.Instance.GetCurrentState(true));
    }

    public void GenerateDecorations()
    {
        ((VisualTileItemBorder)_visualOptionsInstances[_tileState]).GenerateDecorations();
    }

    public void ReorderZDecorations()
    {
        ((VisualTileItemBorder)_visualOptionsInstances[_tileState]).ReorderZDecorations();
    }

}
