/*
 * Tints a UI Image with the colour at the environment's enum index; GenerateInstances adds nothing
 * to the base.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualTileControllerMenuColor : MenuVisualTile
{
    [SerializeField]
    Color[] _colorOptions = null;

    [SerializeField]
    Image _image = null;

    public override void ResetItem(EnvironmentController.EnvironmentState pState)
    {
        _image.color = _colorOptions[(int)pState];

        base.ResetItem(pState);
    }

    public override void GenerateInstances()
    {
        base.GenerateInstances();
    }
}
