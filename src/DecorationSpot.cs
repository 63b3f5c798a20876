/*
 * Picks a random sprite from its options for its SpriteRenderer, or clears it. It also exposes a
 * serialized placement slot.
 */
using UnityEngine;
using UnityEngine.Events;

public class DecorationSpot : MonoBehaviour
{
    #region Enums

    public enum Position
    {
        Center,
        Top,
        TopLeft,
        Left
    }

    #endregion Enums

    #region Properties

    [SerializeField]
    private Sprite[] _decoOptions;
    private SpriteRenderer _renderer;
    [SerializeField]
    private Position _position;

    public Position DecoPosition
    {
        get { return _position; }
    }

    #endregion Properties

    #region MonoBehaviour

    private void Awake()
    {
        AssignRenderer();
    }

    #endregion MonoBehaviour

    #region Methods

    private void AssignRenderer()
    {
        // The renderer is fetched lazily, so AssignDecoration and ResetDecoration work even if
        // called before Awake has run.
        if (_renderer == null)
        {
            _renderer = gameObject.GetComponent<SpriteRenderer>();
        }
    }

    public void AssignDecoration()
    {
        AssignRenderer();
        if (_decoOptions.Length > 0)
        {
            // The int overload excludes the maximum, so the index always stays in bounds. With no
            // options the current sprite is left unchanged.
            _renderer.sprite = _decoOptions[Random.Range(0, _decoOptions.Length)];
        }
    }

    public void ResetDecoration()
    {
        AssignRenderer();
        _renderer.sprite = null;
    }

    #endregion Methods
}
