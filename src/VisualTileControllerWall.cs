/*
 * Wall tiles keep VisualTileController's behaviour unchanged under their own type.
 */
using UnityEngine;

public class VisualTileControllerWall : VisualTileController
{
}
