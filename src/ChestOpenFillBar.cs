/*
 * Animates a two-layer chest bar. Each Push raises the fake layer by one step, Update grows the
 * real layer toward it, and once the real layer catches up both drain toward zero until the next
 * push. When the real layer reaches full, Update pauses itself and fires the callback given to
 * Initialize. The bar stays frozen until ResetValues clears both layers and unpauses it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Rays;

public class ChestOpenFillBar : MonoBehaviour
{
    [SerializeField] private Image _fillbarFake;
    [SerializeField] private Image _fillbarReal;

    [SerializeField] private float REDUCE_SPEED = 0.5f;
    [SerializeField] private float INCREMENT_SPEED = 2;

    [SerializeField] private float _stepSize = 0.1f;
    [SerializeField] private float _restoreColorSpeed = 3;
    [SerializeField] private Color _fillingColor;
    [SerializeField] private Color _idleColor;

    private Action _onFillCompleted;

    private bool _reducing = false;

    /// <summary>
    /// Starts as true, so Update does nothing until ResetValues is called.
    /// </summary>
    private bool _paused = true;

    public bool Reducing
    {
        get
        {
            return _reducing;
        }
    }

    public float State
    {
        get
        {
            return _fillbarFake.fillAmount;
        }
    }

    public void Initialize(Action pOnFillCompleted)
    {
        _onFillCompleted = pOnFillCompleted;
    }

    public void SetColor(Color pColor)
    {
        _fillbarFake.color = Color.white;
        _fillbarReal.color = pColor;
    }

    public void Push()
    {
        _reducing = false;
        _fillbarFake.fillAmount += _stepSize;
        _fillbarReal.color = _fillingColor;

        // The last argument scales with the real fill: 1 when empty, 1 + 0.5 * 2 = 2 at half, and
        // 3 when full.
        AudioManager.Instance.PlayAudio(AudioTracks.ChestClickSound, false, false, 2, 1 + (_fillbarReal.fillAmount * 2));
    }

    void Update ()
    {
        if(!_paused)
        {
            if (_reducing)
            {
                _fillbarReal.fillAmount -= Time.deltaTime * REDUCE_SPEED;
                _fillbarFake.fillAmount = _fillbarReal.fillAmount;

                if (_fillbarReal.fillAmount < 0)
                {
                    _fillbarReal.fillAmount = 0f;
                    _fillbarFake.fillAmount = 0f;
                }
            }
            else
            {
                // With INCREMENT_SPEED 2 the real layer closes a 0.1 step in 0.05 s. The
                // completion check runs before the catch-up clamp, and once the real layer reaches
                // the fake value the bar switches to draining.
                _fillbarReal.fillAmount += Time.deltaTime * INCREMENT_SPEED;

                if (_fillbarReal.fillAmount >= 1f && _onFillCompleted != null)
                {
                    _paused = true;
                    _onFillCompleted.Invoke();
                }
            
                if (_fillbarReal.fillAmount >= _fillbarFake.fillAmount)
                {
                    _fillbarReal.fillAmount = _fillbarFake.fillAmount;
                    _reducing = true;
                }
            }
        
            // Runs every unpaused frame, so a colour set by Push or SetColor fades back toward
            // _idleColor.
            _fillbarReal.color = Color.Lerp(_fillbarReal.color, _idleColor, Time.deltaTime * _restoreColorSpeed);
        }
    }

    public void ResetValues()
    {
        _fillbarReal.fillAmount = 0;
        _fillbarFake.fillAmount = 0;
        _paused = false;
    }
}
