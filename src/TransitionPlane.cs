/*
 * Runs a two-phase colour fade on a set of renderers that covers floor swaps. PrepareForTransition
 * shows the renderers fully transparent and fades them toward the environment's colour. When
 * Update finds the time used up, it calls the stored callback once. The controller's callback
 * calls MakeItTransparent, which fades alpha to zero and hides the renderers at the end.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class TransitionPlane : MonoBehaviour
{
    [SerializeField]
    private Renderer[] _renderers = null;
    [SerializeField]
    private Color[] _targetColors = null;

    /// <summary>
    /// Start and end colours of the current lerp.
    /// </summary>
    private Color _targetColor;

    private Color _initialColor;

    private float _currentTime = 0;
    private float _totalTime = 0;

    private const float TIME_TO_TRANSITION_IN = 1f;
    private const float TIME_TO_TRANSITION_OUT = 1f;

    private Action _onTransitionOver = null;

    /// <summary>
    /// Color.Lerp clamps its factor, so overshooting time holds the end colour.
    /// </summary>
    private void Update()
    {
        if (_currentTime <= 1f)
        {
            _currentTime += Time.deltaTime;

            SetRendersColor(Color.Lerp(_initialColor, _targetColor, _currentTime / _totalTime));

        }
        else if (_onTransitionOver != null)
        {
            Action callback = _onTransitionOver;

            // The field is cleared before the call, so a callback that installs a new one, as
            // MakeItTransparent does, is not erased.
            _onTransitionOver = null;

            callback();
        }
    }

    /// <summary>
    /// pEnvironment indexes _targetColors. The start colour is read after the renderers are set to
    /// transparent white, so the fade starts from (1,1,1,0).
    /// </summary>
    public void PrepareForTransition(Action pOnTransitionComplete, int pEnvironment)
    {
        _totalTime = TIME_TO_TRANSITION_IN;
        _onTransitionOver = pOnTransitionComplete;
        _currentTime = 0;

        SetRendererVisibility(true);

        SetRendersColor(new Color(1f, 1f, 1f, 0f));

        _initialColor = _renderers[0].material.color;

        _targetColor = _targetColors[pEnvironment];
    }

    public void MakeItTransparent()
    {
        _totalTime = TIME_TO_TRANSITION_OUT;
        _currentTime = 0;

        SetRendererVisibility(true);

        _initialColor = _renderers[0].material.color;

        // Keeps the current RGB and fades only alpha.
        _targetColor = new Color(_renderers[0].material.color.r, _renderers[0].material.color.g, _renderers[0].material.color.b, 0f);

        _onTransitionOver = OnTransparentComplete;
    }

    public void OnTransparentComplete()
    {
        SetRendererVisibility(false);
    }

    public void ResetItem()
    {
        SetRendererVisibility(false);
    }

    public void SetRendererVisibility(bool pVisible)
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].enabled = pVisible;
        }
    }

    /// <summary>
    /// Assigning material.color gives each renderer its own material instance.
    /// </summary>
    public void SetRendersColor(Color pColor)
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material.color = pColor;
        }
    }


}
