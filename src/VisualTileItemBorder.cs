/*
 * Border visual that passes work to the BorderSection on the same object, found on first use.
 * ResetVisual clears decorations, refreshes each piece, then builds the decorations again.
 */
using UnityEngine;

public class VisualTileItemBorder : VisualTileItem
{
    private BorderSection _border;

    [SerializeField]
    private BorderEnvironment[] _pieces = null;

    public override void ResetVisual(EnvironmentController.EnvironmentState pState)
    {
        SetBorder();

        _border.ResetDecorations();

        for (int i = 0; i < _pieces.Length; i++)
        {
            _pieces[i].SetVisual();
        }

        base.ResetVisual(pState);

        GenerateDecorations();
    }

    public void SetFlip(bool pValue)
    {
        SetBorder();
        _border.SetFlip(pValue);
    }

    public void GenerateDecorations()
    {
        SetBorder();
        _border.GenerateDecorations();
    }

    /// <summary>
    /// Only makes sure the BorderSection has been looked up.
    /// </summary>
    public void ReorderZDecorations()
    {
        SetBorder();
    }

    /// <summary>
    /// Cached after the first lookup; the object must carry a BorderSection.
    /// </summary>
    private void SetBorder()
    {
        if (_border == null)
        {
            _border = GetComponent<BorderSection>();
        }
    }

}
