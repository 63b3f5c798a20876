/*
 * Skin item that carries a preview sprite and an editor-prop flag.
 */
using UnityEngine;

public class SkinItemProp : SkinItem
{
    [SerializeField]
    public Sprite previewSprite;
    [SerializeField]
    public bool isEditorProp = true;
}
