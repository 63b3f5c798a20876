/*
 * Shows one of several alternative child objects as the visible variant and animates it reacting
 * to hits. Init caches each variant's CrackedMaterialChanger and nested VisualRandomizer by index.
 * UpdateVisual hides every variant, shows the one at SelectedIndex, randomizes it in turn and
 * records its starting local position once. A damage value of 1 tilts this object and shifts the
 * selected variant, then a coroutine waits 1.5 s before Update eases both back. A damage value of
 * 0 snaps the variant back at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectRandomizer : VisualRandomizer
{
    protected const float OFFSET_POWER = 0.5f;

    [SerializeField] protected List<GameObject> _objects;

    protected Renderer[] _renderers;

    [SerializeField] protected bool _smoothRotation;
    [SerializeField] protected bool _customOffset;
    protected bool _resetRotation;
    protected float _resetTime;
    protected const float TIME_TO_RESET = 0.2f;

    [SerializeField] protected bool _updateOnEnable;

    private List<CrackedMaterialChanger> _crackMaterials;
    private bool _assignedBasePosition;

    [SerializeField] protected float _rotationLimit = 360;

    [SerializeField] protected bool _applyDamageRotation = true;
    [SerializeField] protected bool _applyDamageMovement = true;
    [SerializeField] protected float _customOffsetValue = 1;

    protected override int SelectedIndex
    {
        get
        {
            return base.SelectedIndex;
        }
        set
        {
            base.SelectedIndex = value;
        }
    }

    protected Vector3 _damageRotation = new Vector3();
    protected Vector3 _damagePosition = new Vector3();
    protected Vector3 _baseRotation = Vector3.zero;
    private Vector3 _randomRotationEuler = Vector3.zero;
    /// <summary>
    /// Static, so the flag is shared by every instance: each GetDamageRotation call reverses the
    /// side that GetRandomNumber uses for all of them.
    /// </summary>
    protected static bool _rotationSide = false;
    protected float _rotattionForce = 15;
    protected Vector3 _baseTargetPosition = Vector3.zero;

    private Dictionary<int, VisualRandomizer> _visualRandomizers = new Dictionary<int, VisualRandomizer>();

    private void Awake()
    {
        Init();
    }

    protected void Init()
    {
        // The null check makes caching run only once even if a subclass calls Init again; a second
        // run would throw on duplicate dictionary keys.
        if (_crackMaterials == null)
        {
            _crackMaterials = new List<CrackedMaterialChanger>();
            _crackMaterials.Clear();
            for(int i = 0; i < _objects.Count; i++)
            {
                _crackMaterials.Add(_objects[i].GetComponent<CrackedMaterialChanger>());
                _visualRandomizers.Add(i, _objects[i].GetComponent<VisualRandomizer>());
            }
        }
    }

    protected virtual void Start ()
    {
        RandomizeVisual();
        // Renderers are gathered after the first randomize and include inactive variants, so
        // ChangeColor does nothing before Start.
        _renderers = gameObject.GetComponentsInChildren<Renderer>(true);
	}

    private void OnEnable()
    {
        if (_updateOnEnable)
        {
            RandomizeVisual();
        }
    }

    protected override void UpdateVisual ()
    {
        for (int i = 0; i < _objects.Count; i++)
        {
            if (_objects[i] != null)
            {
                _objects[i].SetActive(false);
            }
        }

        if (_objects[SelectedIndex] != null)
        {
            _objects[SelectedIndex].SetActive(true);
            // Init adds a key for every index in _objects, so a missing key means the cache was
            // never built for this index.
            if (!_visualRandomizers.ContainsKey(SelectedIndex))
            {
                Debug.LogWarning("Item needs to be cached");
            }
            else
            {
                var gameRandomizer = _visualRandomizers[SelectedIndex];
                if (gameRandomizer != null)
                {
                    gameRandomizer.RandomizeVisual();
                }
            }
        }

        // Only the first selected variant's local position becomes the rest point that damage
        // offsets and resets return to.
        if (!_assignedBasePosition)
        {
            _baseTargetPosition = _objects[SelectedIndex].transform.localPosition;
            _assignedBasePosition = true;
        }


        base.UpdateVisual();
	}

    public override void ApplyRandomRotation()
    {
        if (_randomRotation)
        {
            if (_smoothRotation)
            {
                gameObject.transform.localRotation = Quaternion.Euler(0, Random.Range(-_rotationLimit, _rotationLimit), 0);
            }
            else
            {
                // Integer Random.Range excludes its upper bound, so the yaw is 0, 90 or 180
                // degrees.
                gameObject.transform.localRotation = Quaternion.Euler(0, 90 * Random.Range(0, 3), 0);
            }
            // Stored so that damage tilts and resets are applied on top of this random yaw rather
            // than replacing it.
            _randomRotationEuler = gameObject.transform.localRotation.eulerAngles;
            base.ApplyRandomRotation();
        }
    }

    public override void ChangeColor(Color pColor)
    {
        if(_renderers != null)
        {
            for(int i = 0; i < _renderers.Length; i++)
            {
                _renderers[i].material.color = pColor;
            }
        }
    }

    protected Vector3 GetDamageRotation(Vector3 pDamageOrigin)
    {
        // With a force of 15, the attack vector is scaled by a random 14 to 16. The shared side
        // flag then flips, which also changes the sign of the next vertical jitter.
        _damageRotation = pDamageOrigin * Random.Range(_rotattionForce - 1, _rotattionForce + 1);
        _rotationSide = !_rotationSide;

        return _damageRotation;
    }

    protected float GetRandomNumber(float pMin, float pMax)
    {
        float randomNumber = Random.Range(pMin, pMax);
        
        if(_rotationSide)
        {
            return randomNumber;
        }
        else
        {
            return randomNumber * -1;
        }
    }

    void Update ()
    {
        if (_resetRotation)
        {
            _resetTime += Time.deltaTime;
            // Lerp clamps its factor, so the pose reaches rest after TIME_TO_RESET (0.2 s) and
            // holds there until _resetTime passes 1 s, when the flag clears.
            transform.localRotation = Quaternion.Euler(Vector3.Lerp(_damageRotation + _randomRotationEuler, _baseRotation + _randomRotationEuler, _resetTime / TIME_TO_RESET));
            _objects[SelectedIndex].transform.localPosition = Vector3.Lerp(_damagePosition, _baseTargetPosition, _resetTime / TIME_TO_RESET);
            if (_resetTime >= 1f)
            {
                _resetTime = 0;
                _resetRotation = false;
            }
        }
    }

    private System.Collections.IEnumerator ResetMovementAndRotation()
    {
        yield return new WaitForSeconds(1.5f);
        _resetRotation = true;
    }

    public override void ApplyDamageEffect(float pValue, Vector3 pDamageOrigin)
    {
        if (gameObject.activeInHierarchy)
        {
            if (_applyDamageEffect)
            {
                // The comparisons are exact: only 1 triggers the hit reaction and only 0 snaps
                // back, while any other value is just passed to the base class.
                if (pValue == 1)
                {
                    Vector3 damageOrientation = HitAreaScript.GetAttackVectorForRotation(HitAreaScript.GetAttackOrientation(pDamageOrigin, transform.position, 1));
                    if (_applyDamageRotation)
                    {
                        ApplyRotationDamage(damageOrientation);
                    }

                    if (_applyDamageMovement)
                    {
                        ApplyMovementDamageDamage(pDamageOrigin);
                    }

                    // Restarting the coroutine means repeated hits keep pushing the return 1.5 s
                    // past the latest one.
                    StopAllCoroutines();
                    StartCoroutine(ResetMovementAndRotation());
                    _resetTime = 0;
                }
                else if (pValue == 0)
                {
                    ResetTransformations();
                }

                base.ApplyDamageEffect(pValue, pDamageOrigin);
            }
        }
    }

    protected virtual void ResetTransformations()
    {
        _objects[SelectedIndex].transform.localRotation = Quaternion.Euler(_baseRotation);
        _objects[SelectedIndex].transform.localPosition = _baseTargetPosition;
    }

    protected virtual void ApplyRotationDamage(Vector3 pDamageOrientation)
    {
        transform.localRotation = Quaternion.Euler(GetDamageRotation(pDamageOrientation) + _randomRotationEuler);
    }

    protected virtual void ApplyMovementDamageDamage(Vector3 pDamageOrigin)
    {
        if (_customOffset)
        {
            // A custom offset just drops the variant straight down from its rest position by
            // _customOffsetValue.
            _damagePosition = _baseTargetPosition - new Vector3(0, _customOffsetValue, 0);
            _objects[SelectedIndex].transform.localPosition = _damagePosition;
        }
        else
        {
            Vector3 damageOrientation = HitAreaScript.GetAttackVector(HitAreaScript.GetAttackOrientation(pDamageOrigin, transform.position, 1));
            // Moves the variant opposite the attack vector by 0.5 and adds a vertical jitter of
            // 0.1 to 0.2, whose sign follows the shared side flag.
            _damagePosition = -damageOrientation * OFFSET_POWER + new Vector3(0, GetRandomNumber(0.1f, TIME_TO_RESET), 0);
            _objects[SelectedIndex].transform.localPosition = _damagePosition;
        }
    }

    public override CrackedMaterialChanger GetRenderCrackMaterial()
    {
        return _crackMaterials[SelectedIndex]; 
    }
}
