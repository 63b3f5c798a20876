/*
 * Sets the sprite at the environment's enum index; states beyond the array leave the sprite
 * unchanged.
 */
using UnityEngine;

public class EnvironmentSprite : MonoBehaviour
{

    [SerializeField]
    private SpriteRenderer _renderer = null;
    [SerializeField]
    private Sprite[] _options;

    public void UpdateTile(EnvironmentController.EnvironmentState pState)
    {
        if (_options.Length > (int)pState)
        {
            _renderer.sprite = _options[(int)pState];
        }
    }

}
