/*
 * A pooled text popup. Activation shows it for 0.4 seconds; after that it fades, and one second
 * later it is hidden and returned to the pool. ResetTime pushes the deadline back, to two seconds
 * while boosting. The popup listens for speed boost changes while active and shortens its time
 * when the boost ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rays;

public class TextPopUp : PoolableObject
{
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private Text _textElement;

    private const string SHOW_TRIGGER = "ShowTrigger";
    /// <summary>
    /// The name does not match its value: it holds the Animator's "HideTrigger".
    /// </summary>
    private const string RESET_TRIGGER = "HideTrigger";
    private const string HIDE_BOOL = "Fade";
    private const float ACTIVE_TIME = 0.4f;
    private const float HIDE_TIME = 1f;

    private float _endTime;
    private float _value;
    private bool _reseting;

    private Color _baseColor;

    public float Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    public bool IsAlreadyHidden
    {
        get
        {
            // True when the current state on Animator layer 0 carries the "Hidden" tag.
            return _animator.GetCurrentAnimatorStateInfo(0).IsTag("Hidden");
        }
    }

    private void Awake()
    {
        base.Awake();
        // Keeps the original text color so that ActivateElement can undo a SetTextColor from an
        // earlier use.
        _baseColor = _textElement.color;
    }

    public override void ActivateElement()
    {
        base.ActivateElement();
        _reseting = false;
        _endTime = Time.time + ACTIVE_TIME;
        _textElement.color = _baseColor;
        _animator.SetTrigger(SHOW_TRIGGER);
        // Registers with SpeedBoostLogicManager; ReturnToPool removes the registration.
        SpeedBoostLogicManager.Instance.AddOberver(OnPowerStateChanged);
    }

    public override void ReturnToPool()
    {
        // Unregisters before pooling, so an idle pooled popup stops receiving boost state changes.
        SpeedBoostLogicManager.Instance.RemoveOberver(OnPowerStateChanged);
        base.ReturnToPool();
    }

    private IEnumerator WaitDestruction()
    {
        yield return new WaitForSeconds(HIDE_TIME);
        _animator.SetTrigger(RESET_TRIGGER);
        ReturnToPool();
    }

    public void Update()
    {
        // Runs once per display: `_reseting` blocks further fades until ActivateElement or
        // ResetTime clears it.
        if (_isInUse && !_reseting && Time.time > _endTime)
        {
            _animator.SetBool(HIDE_BOOL, true);
            _reseting = true;
            StartCoroutine(WaitDestruction());
        }
    }

    public void SetText(string pText, int pFontSize = 2)
    {
        _textElement.text = pText;
        _textElement.fontSize = pFontSize;
    }

    /// <summary>
    /// Resets the deadline from the current time: two seconds while boosting, 0.4 seconds
    /// otherwise. Clearing `_reseting` lets Update fade the popup again later.
    /// </summary>
    public void ResetTime()
    {
        if (GameManager.Instance.IsBoosting)
        {
            _endTime = Time.time + 2f;
        }
        else
        {
            _endTime = Time.time + ACTIVE_TIME;
        }

        _reseting = false;
    }

    public void SetTextColor(Color pColor)
    {
        _textElement.color = pColor;
    }

    /// <summary>
    /// Handles only the end of a speed boost on an in-use popup, resetting the deadline to 0.4
    /// seconds from now.
    /// </summary>
    public void OnPowerStateChanged(PowerupType pType, bool pActive)
    {
        if(_isInUse)
        {
            if(pType == PowerupType.SpeedBoost)
            {
                if(!pActive)
                {
                    _endTime = Time.time + ACTIVE_TIME;
                }
            }
        }
    }
}
