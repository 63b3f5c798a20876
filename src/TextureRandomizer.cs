/*
 * Visual randomizer that sets a renderer's texture from the selected index and plays a short knock
 * effect when damaged. A full hit tilts this transform away from the attack and offsets the main
 * object; after 1.5 s, Update eases both back over TIME_TO_RESET. A new hit cancels a pending
 * return. UpdateVisual cancels any running return and straightens the transform before applying
 * the texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextureRandomizer : VisualRandomizer
{
    [SerializeField]
    protected Renderer _mainRenderer;
    [SerializeField]
    protected List<Texture> _textures;
    [SerializeField]
    protected Transform _mainObject;

    private bool _resetRotation;
    private float _resetTime;
    private const float TIME_TO_RESET = 0.2f;
    private Vector3 _damageRotation = new Vector3();
    private Vector3 _damagePosition = new Vector3();
    private Vector3 _baseRotation = Vector3.zero;
    /// <summary>
    /// Static, so every instance shares it: each damage rotation flips it, which alternates the
    /// sign of the random height offset across all randomizers.
    /// </summary>
    private static bool _rotationSide = false;

    private float _rotattionForce = 15;

    private const float OFFSET_POWER = 0.5f;

    protected void Start()
    {
        RandomizeVisual();
    }

    protected override void UpdateVisual()
    {
        _resetTime = 0;
        _resetRotation = false;

        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        _mainRenderer.material.mainTexture = _textures[SelectedIndex];

        base.UpdateVisual();
    }

    private float GetRandomNumber(float pMin, float pMax)
    {
        float randomNumber = UnityEngine.Random.Range(pMin, pMax);

        if (_rotationSide)
        {
            return randomNumber;
        }

        return randomNumber * -1;
    }

    public override void ApplyRandomRotation()
    {
        if (_randomRotation)
        {
			// Random.Range with ints excludes the upper bound, so the yaw is 0, 90 or 180 degrees.
			_mainObject.transform.localRotation = Quaternion.Euler(0, 90 * UnityEngine.Random.Range(0, 3), 0);
            base.ApplyRandomRotation();
        }
    }

    public override void ChangeColor(Color pColor)
    {
        _mainRenderer.material.color = pColor;
    }

    private Vector3 GetDamageRotation(Vector3 pDamageOrigin)
    {
        // With force 15, the origin vector is scaled by a random value between 14 and 16.
        _damageRotation = pDamageOrigin * UnityEngine.Random.Range(_rotattionForce - 1, _rotattionForce + 1);

        _rotationSide = !_rotationSide;

        return _damageRotation;
    }

    public override void ApplyDamageEffect(float pValue, Vector3 pDamageOrigin)
    {
        // Skipped on inactive objects, where StartCoroutine cannot run, or when the damage effect
        // is turned off.
        if (this.gameObject.activeInHierarchy && _applyDamageEffect)
        {
            if (pValue == 1)
            {
                Vector3 pSimpleOrigin = HitAreaScript.GetAttackVectorForRotation(HitAreaScript.GetAttackOrientation(pDamageOrigin, transform.position));
                transform.localRotation = Quaternion.Euler(GetDamageRotation(pSimpleOrigin));

                Vector3 pSimpleVector = HitAreaScript.GetAttackVector(HitAreaScript.GetAttackOrientation(pDamageOrigin, transform.position));
                // Pushes the object half a unit opposite the attack vector, and raises or lowers
                // it by 0.1 to 0.2 depending on the side flipped just before.
                _damagePosition = -pSimpleVector * OFFSET_POWER + new Vector3(0, GetRandomNumber(0.1f, 0.2f), 0);
                _mainObject.localPosition = _damagePosition;

                // Stopping earlier coroutines restarts the 1.5 s wait, so rapid hits keep
                // postponing the return.
                StopAllCoroutines();
                StartCoroutine(ResetMovementAndRotation());

                _resetTime = 0;
            }
            else if (pValue == 0)
            {
                // With pValue 0, both lerps land on their start values: the base rotation and zero
                // offset.
                _mainObject.localRotation = Quaternion.Euler(Vector3.Lerp(_baseRotation, _damageRotation, pValue));
                _mainObject.localPosition = Vector3.Lerp(Vector3.zero, _damagePosition, pValue);
            }

            base.ApplyDamageEffect(pValue, pDamageOrigin);
        }
    }

    private void Update()
    {
        if (_resetRotation)
        {
            _resetTime += Time.deltaTime;

            // Lerp clamps its factor, so the pose reaches the base rotation and zero offset once
            // _resetTime reaches TIME_TO_RESET.
            transform.localRotation = Quaternion.Euler(Vector3.Lerp(_damageRotation, _baseRotation, _resetTime / TIME_TO_RESET));
            _mainObject.localPosition = Vector3.Lerp(_damagePosition, Vector3.zero, _resetTime / TIME_TO_RESET);

            if (_resetTime >= 1)
            {
                _resetTime = 0;
                _resetRotation = false;
            }
        }
    }

    private IEnumerator ResetMovementAndRotation()
    {
        yield return new WaitForSeconds(1.5f);

        _resetRotation = true;
    }
}
