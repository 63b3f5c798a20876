/*
 * Places a border piece with one random decoration, and slides the piece out while the Cubezilla
 * power-up is on. Awake subscribes OnPowerUpActivated to CubezillaLogicManager, and that handler
 * sets _expand. While _expand is set, Update moves _mainObject toward _cubezillaPos each frame
 * until it arrives. GenerateDecorations picks one decoration and offsets the piece left by a
 * time-based amount. If Cubezilla is already active, it snaps the piece straight to _cubezillaPos
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BorderSection : MonoBehaviour
{
    private const int POSITION_ATTEMPTS = 3;

    [SerializeField]
    private GameObject _mainObject;
    [SerializeField]
    private GameObject _cubezillaPos;

    [SerializeField]
    private List<GameObject> _decoOptions;

    private const float EXPAND_VALUE = 2.5f;
    private const float EXPAND_SPEED = 1.5f;

    private float _offset;
    private bool _expand;

    private void Awake()
    {
        CubezillaLogicManager.Instance.AddOberver(OnPowerUpActivated);
    }

    public void ResetDecorations()
    {
        for (int i = 0; i != _decoOptions.Count; i++)
        {
            _decoOptions[i].SetActive(false);
        }
    }

    public void SetFlip(bool pFlip)
    {
        if (_mainObject != null)
        {
            if (pFlip)
            {
                // Flipped sections shift the sine phase used in GenerateDecorations by 10.
                _offset = 10f;
                transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            }
            else
            {
                transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            }
        }
    }

    public void GenerateDecorations()
    {
        ResetDecorations();

        if (_decoOptions.Count > 0)
        {
            _decoOptions[Random.Range(0, _decoOptions.Count)].SetActive(true);
        }

        // The result ranges from 0 to 1. For example, Time.time 1.57 with no offset gives about 1,
        // which places the piece 2.5 units left of its origin.
        float _expandPct = Mathf.Abs(Mathf.Sin(Time.time + _offset));
        _mainObject.transform.localPosition = Vector3.zero + Vector3.left * _expandPct * EXPAND_VALUE;

        if (CubezillaLogicManager.IsCubezillaActive)
        {
            _mainObject.transform.localPosition = _cubezillaPos.transform.localPosition;
        }
    }

    private void OnPowerUpActivated(Rays.PowerupType pPower, bool pState)
    {
        if (pPower == Rays.PowerupType.Cubezilla)
        {
            _expand = pState;
        }
    }

    protected void Update()
    {
        if (_expand)
        {
            _mainObject.transform.localPosition = Vector3.MoveTowards(_mainObject.transform.localPosition, _cubezillaPos.transform.localPosition, Time.deltaTime * EXPAND_SPEED);
            // MoveTowards returns the target exactly once the target is within one step, so this
            // equality check does end the move.
            if (_mainObject.transform.localPosition == _cubezillaPos.transform.localPosition)
            {
                _expand = false;
            }
        }
    }
}
