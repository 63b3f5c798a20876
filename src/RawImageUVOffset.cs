/*
 * Start can place the UV rectangle at a random starting point, and Update then moves it by fixed
 * steps each frame, wrapping it back into the range -1 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offsets the attached RawImage's UV coordinate over time.
/// </summary>
[RequireComponent(typeof(RawImage))]
public class RawImageUVOffset : MonoBehaviour
{
    [SerializeField]
    private Vector2 _scrollSpeedRandomRangeX = Vector2.zero;

    [SerializeField]
    private Vector2 _scrollSpeedRandomRangeY = Vector2.zero;

    [SerializeField]
    private float _scrollSpeedX;

    [SerializeField]
    private float _scrollSpeedY;

    private RawImage _image;

    #region pelratra

    private void Start()
    {
        _image = GetComponent<RawImage>();
        Rect tmpUVRect = _image.uvRect;

        // A range left at (0,0) keeps the authored UV position; otherwise a start position is
        // drawn between the range's x and y.
        if (_scrollSpeedRandomRangeX != Vector2.zero)
            tmpUVRect.x = Random.Range(_scrollSpeedRandomRangeX.x, _scrollSpeedRandomRangeX.y);

        if (_scrollSpeedRandomRangeY != Vector2.zero)
            tmpUVRect.y = Random.Range(_scrollSpeedRandomRangeY.x, _scrollSpeedRandomRangeY.y);

        _image.uvRect = tmpUVRect;
    }

    private void Update()
    {
        var tmp = _image.uvRect;

        // Steps are applied per frame and are not scaled by Time.deltaTime, so the scroll rate
        // follows the frame rate.
        tmp.x += _scrollSpeedX;
        tmp.y += _scrollSpeedY;

        // Wrapping subtracts 1 from the previous value and drops this frame's step: 0.98 with
        // speed 0.05 gives 1.03, which becomes -0.02.
        if (tmp.x > 1)
            tmp.x = _image.uvRect.x - 1;

        if (tmp.x < -1)
            tmp.x = _image.uvRect.x + 1;

        if (tmp.y > 1)
            tmp.y = _image.uvRect.y - 1;

        if (tmp.y < -1)
            tmp.y = _image.uvRect.y + 1;

        _image.uvRect = tmp;
    }

    #endregion pelratra
}
