/*
 * Fades a full-screen image between transparent and its authored color through one shared
 * instance. FadeIn or FadeOut sets the direction and restarts the timer, and Update advances the
 * color each frame. When the end color is reached, the matching callback runs once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FadeController : MonoBehaviour
{
    static FadeController _instance;

    [SerializeField] Image _image;
    [SerializeField] GameObject _container;

    /// <summary>
    /// Authored image color captured in Awake; it is the fully faded-in target.
    /// </summary>
    Color _baseColor;
    [SerializeField] Color _transparentColor = new Color (1, 1, 1, 0);

    Action _onFadeInCompleted;
    Action _onFadeOutCompleted;

    bool _isActive = false;
    bool _fadeIn = false;
    bool _fadeOut = false;
    
    float _currentTime = 0;
    /// <summary>
    /// Seconds a fade takes.
    /// </summary>
    float _timeTofade = 0.5f;

    public static FadeController Instance
    {
        get
        {
            return _instance;
        }
    }

    public Action OnFadeInCompleted
    {
        get
        {
            return _onFadeInCompleted;
        }

        set
        {
            _onFadeInCompleted = value;
        }
    }

    public Action OnFadeOutCompleted
    {
        get
        {
            return _onFadeOutCompleted;
        }

        set
        {
            _onFadeOutCompleted = value;
        }
    }

    void Awake()
    {
        // The last instance to wake becomes Instance.
        _instance = this;
        _baseColor = _image.color;
        _container.SetActive(false);
        _image.color = _transparentColor;
    }

    void Update()
    {
        if (_isActive)
        {
            if (_fadeIn)
            {
                // Color.Lerp clamps its factor to 0..1, so once _currentTime reaches _timeTofade
                // the result equals _baseColor exactly and the equality check below ends the fade.
                // Time is added after the lerp, so with 0.2 s frames the lerp uses 0, 0.2, 0.4 and
                // then 0.6 seconds, and the fade completes on the fourth frame.
                _image.color = Color.Lerp(_transparentColor, _baseColor, _currentTime / _timeTofade);
                _currentTime += Time.deltaTime;

                if (_image.color == _baseColor)
                {
                    _isActive = false;
                    if (_onFadeInCompleted != null)
                    {
                        _onFadeInCompleted();
                    }
                }
            }

            if (_fadeOut)
            {
                _image.color = Color.Lerp(_baseColor, _transparentColor, _currentTime / _timeTofade);
                _currentTime += Time.deltaTime;

                if (_image.color == _transparentColor)
                {
                    _isActive = false;
                    if (_onFadeOutCompleted != null)
                    {
                        _onFadeOutCompleted();
                    }

                    // Only a fade-out hides the container; after a fade-in it stays shown.
                    _container.SetActive(false);
                }
            }
        }
    }

    public void FadeIn(Action pCallback = null)
    {
        _container.SetActive(true);
        // Each call replaces the previous callback; null means no callback.
        _onFadeInCompleted = pCallback;
        _image.color = _transparentColor;
        _currentTime = 0;
        _isActive = true;
        _fadeIn = true;
        _fadeOut = false;
    }

    /// <summary>
    /// Unlike FadeIn, this does not reset the image color; the lerp starts from _baseColor on the
    /// first frame.
    /// </summary>
    public void FadeOut(Action pCallback = null)
    {
        _onFadeOutCompleted = pCallback;
        _currentTime = 0;
        _isActive = true;
        _fadeIn = false;
        _fadeOut = true;
    }
}
