/*
 * Drives per-renderer shader parameters and DOTween color tweens on a set of renderers. It can
 * flash a cracked detail that fades back, toggle grayscale, and tint toward a burnt color and back
 * to white. Awake captures the first renderer's shared material and every renderer's shared
 * material. ChangeToRegularMaterial and ResetGrayScaleMode put the first renderer's material on
 * every renderer, while ResetToInitialMaterials restores each renderer's own captured material.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class CrackedMaterialChanger : MonoBehaviour
{

    #region Properties

    [SerializeField]
    private Renderer[] _renderers;
    private const float SPEED = 1.5f;
    /// <summary>
    /// Parallel to _renderers by index; filled once in Awake.
    /// </summary>
    private Material[] _sharedMaterials;
    private bool _storedMaterials = false;
    /// <summary>
    /// The first renderer's shared material, later assigned to every renderer by the reset methods.
    /// </summary>
    private Material _originalMaterial;

    #endregion Properties

    #region MonoBehaviour

    private void Awake()
    {
        _originalMaterial = _renderers[0].sharedMaterial;
        StoreMaterials();
    }

    #endregion MonoBehaviour

    private void StoreMaterials()
    {
        _storedMaterials = true;
        _sharedMaterials = new Material[_renderers.Length];
        for (int i = 0; i < _renderers.Length; i++)
        {
            _sharedMaterials[i] = _renderers[i].sharedMaterial;
        }
    }

    private void RestoreSharedMaterials()
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material = _sharedMaterials[i];
        }
    }

    public void ChangeToRegularMaterial()
    {
        for (int i = 0; i != _renderers.Length; i++)
        {
            // Reading .material gives each renderer its own instance, so the detail is cleared on
            // that instance before the original material replaces it.
            _renderers[i].material.SetFloat("_DetailPower", 0);
            _renderers[i].material = _originalMaterial;
        }
    }

    public void ChangeToCrackedMaterial(bool pEnemyExplosion)
    {
        // StartCoroutine cannot run on an inactive object, so an inactive changer skips the crack
        // effect entirely.
        if (gameObject.activeInHierarchy && gameObject.activeSelf)
        {
            for (int i = 0; i != _renderers.Length; i++)
            {
                _renderers[i].material.SetFloat("_DetailPower", 1);
            }

            StartCoroutine(ChangeToNormal(pEnemyExplosion));
        }
    }

    /// <summary>
    /// Holds the full crack for 1 s, then lowers _DetailPower from 1 to 0 at 1.5 per second, which
    /// takes about 0.67 s.
    /// </summary>
    private IEnumerator ChangeToNormal(bool pEnemyExplosion)
    {
        yield return new WaitForSeconds(1);
        float time = 1;
        while (time > 0)
        {
            time -= Time.deltaTime * SPEED;
            if (time < 0)
            {
                // Clamped so the last step writes exactly 0 rather than a negative power.
                time = 0;
            }
            for (int i = 0; i != _renderers.Length; i++)
            {
                _renderers[i].material.SetFloat("_DetailPower", time);
            }
            // Waits roughly one frame's duration between steps.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // After an enemy explosion the renderers keep their instanced material with the detail at
        // 0 instead of switching back to the original.
        if (!pEnemyExplosion)
        {
            ChangeToRegularMaterial();
        }
    }

    public void ChangeGrayScaleMode(bool pIsOn)
    {
        if (pIsOn)
        {
            // Grayscale is switched on only while active, but switching it off always runs.
            if (gameObject.activeInHierarchy && gameObject.activeSelf)
            {
                for (int i = 0; i != _renderers.Length; i++)
                {
                    _renderers[i].material.SetFloat("_GrayScalePower", 1);
                }
            }
        }
        else
        {
            ResetGrayScaleMode();
        }
    }

    /// <summary>
    /// Uses the same 1 s hold and 1.5-per-second ramp as the crack fade, applied to
    /// _GrayScalePower, then resets.
    /// </summary>
    private IEnumerator FadeGrayScaleMode()
    {
        yield return new WaitForSeconds(1);
        float time = 1;
        while (time > 0)
        {
            time -= Time.deltaTime * SPEED;
            if (time < 0)
            {
                time = 0;
            }
            for (int i = 0; i != _renderers.Length; i++)
            {
                _renderers[i].material.SetFloat("_GrayScalePower", time);
            }
            yield return new WaitForSeconds(Time.deltaTime);
        }

        ResetGrayScaleMode();
    }

    private void ResetGrayScaleMode()
    {
        for (int i = 0; i != _renderers.Length; i++)
        {
            _renderers[i].material.SetFloat("_GrayScalePower", 0);
            // As in ChangeToRegularMaterial, the power is zeroed on the instance before the
            // original material replaces it.
            _renderers[i].material = _originalMaterial;
        }
    }

    /// <summary>
    /// Metodo que cambia al color quemado en el tiempo indicado
    /// </summary>
    /// <param name="pBurntColor"></param>
    public void TweenToBurntColor(Color pBurntColor, float pTime)
    {
        // Tweens already running on each material are killed first, so a new burn does not fight
        // an unfinished one.
        for (int i = 0; i != _renderers.Length; i++)
            _renderers[i].material.DOKill();

        for (int i = 0; i != _renderers.Length; i++)
        {
            _renderers[i].material.DOColor(pBurntColor, pTime);
        }
    }

    /// <summary>
    /// Metodo que detiene los cambios de color en curso
    /// </summary>
    public void ResetToUnburntColor()
    {
        // Kills the color tweens without restoring any color, so each material keeps whatever tint
        // it had reached.
        for (int i = 0; i != _renderers.Length; i++)
            _renderers[i].material.DOKill();
    }

    /// <summary>
    /// Metodo que regresa el color al original
    /// </summary>
    public void TweenToUnburntColor(Color pBurntColor, float pTime, TweenCallback pCallback)
    {
        // Ensures the callback is attached to one tween only, so it fires once rather than once
        // per renderer.
        bool tweeenFlag = false;
        for (int i = 0; i != _renderers.Length; i++)
            _renderers[i].material.DOKill();

        for (int i = 0; i != _renderers.Length; i++)
        {
            if (!tweeenFlag)
            {
                tweeenFlag = true;
                // OnKill runs when the first renderer's tween completes or is killed by a later
                // DOKill. If there are no renderers, the callback never runs.
                _renderers[i].material.DOColor(Color.white, pTime).OnKill(pCallback);
            }
            else
            {
                _renderers[i].material.DOColor(Color.white, pTime);
            }
        }
    }
    public void ResetToInitialMaterials()
    {
        // Restores each renderer's own shared material as captured in Awake, unlike the reset
        // methods that use the first renderer's material.
        RestoreSharedMaterials();
    }
}
