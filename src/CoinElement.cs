/*
 * A pooled coin that drops, lands, and is collected either on contact or by homing onto the
 * character. Initialize sets its value and freezes the drop animation, and DropCoinDelay releases
 * it after a random wait. The animation event, or ForceLand, then marks the coin landed. From that
 * point Update can switch it into follow mode, which ends in GrabCoin. GrabCoin pays out sound,
 * score, coins and popups, then calls DestroyCoin to reset the coin and return it to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Rays;

public class CoinElement : PoolableObject
{
    #region Properties
    [SerializeField]
    private SpriteRenderer _coinRenderer;
    [SerializeField]
    private SpriteRenderer _shadowRenderer;
    [SerializeField]
    private AnimationEventDelegate _animationEventDelegate;
    [SerializeField]
    private Animator _coinAnimator;
    [SerializeField]
    private Animator _coinLoopAnimator;
    /// <summary>
    /// Set by Initialize to 1–4 by tier, then doubled if the double-coins SKU is owned, so the
    /// range is 1–8. GrabCoin picks its sound from this number, so a doubled low-value coin (2)
    /// plays the silver sound.
    /// </summary>
    private int _coinValue = 0;

    private bool _coinLanded = false;
    /// <summary>
    /// Set when the coin is initialized during a boost, so it starts homing as soon as it lands.
    /// </summary>
    private bool _followCharacterWhenLands = false;
    private bool _followCharacter = false;
    /// <summary>
    /// Units per second, applied in the character's local space once the coin is parented to it.
    /// </summary>
    private const float FOLLOW_SPEED = 35f;

    private CoinValues _coinValueType;

    private const string HIGH_VALUE_TRIGGER = "HighValueTrigger";
    private const string HIGHEST_VALUE_TRIGGER = "HighestValueTrigger";
    private const string MID_VALUE_TRIGGER = "MidValueTrigger";
    private const string LOW_VALUE_TRIGGER = "LowValueTrigger";

    /// <summary>
    /// Upper bound in seconds for the random wait before the drop animation starts.
    /// </summary>
    private const float DROP_MAX_DELAY = 1f;

    private const string ACTIVATE_TRIGGER = "Activate";
    private const string RESET_TRIGGER = "Activate";
    #endregion Properties

    #region MonoMethods

    /// <summary>
    /// Subscribing only while enabled lets the landing animation event reach CoinLand, and
    /// unsubscribing in OnDisable stops a re-enabled pooled coin from gaining a duplicate handler.
    /// </summary>
    private void OnEnable()
    {
        _animationEventDelegate.OnEventFired += CoinLand;
    }

    private void OnDisable()
    {
        _animationEventDelegate.OnEventFired -= CoinLand;
    }
    #endregion MonoMethods

    /// <summary>
    /// Metodo que reinicia el estado de la moneda
    /// </summary>
    public void DestroyCoin()
    {
        // The coin is removed from the collection tracking before its state is cleared and it goes
        // back to the pool.
        GameManager.Instance.RemoveAndRefreshCollectionStatus(gameObject);
        _followCharacter = false;

        _followCharacterWhenLands = false;
        _coinLanded = false;

        gameObject.SetActive(false);
        // Stops a pending DropCoinDelay so it cannot unfreeze the animator of a coin that has been
        // reused.
        StopAllCoroutines();

        // Initialize leaves speed at 0 and FollowCharacter raises it to 2, so it is reset to 1
        // here. The ForceLand trigger is also cleared so that a reused coin does not replay a
        // stale landing.
        _coinAnimator.speed = 1;
        _coinAnimator.ResetTrigger("ForceLand");
        _coinAnimator.ResetTrigger(ACTIVATE_TRIGGER);

        ReturnToPool();
    }

    /// <summary>
    /// Metodo que activa la moneda
    /// </summary>
    public override void ActivateElement()
    {
        // The object is enabled before the trigger is set, so the animator is active when it
        // receives the trigger.
        gameObject.SetActive(true);
        _coinAnimator.SetTrigger(ACTIVATE_TRIGGER);
        base.ActivateElement();
    }

    /// <summary>
    /// Metodo que cambia el color de la moneda
    /// </summary>
    public void SetColor(Color pColor)
    {

    }

    private void Update()
    {
        if (_isInUse)
        {
            // The follow branch takes priority, so once homing starts the landed checks no longer
            // run for this coin.
            if (_followCharacter)
            {
                // The coin is parented to the character, so local zero is the character's origin.
                // At 35 units/s and 60 fps it closes about 0.58 units per frame.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, Vector3.zero,
                    Time.deltaTime * FOLLOW_SPEED);

                // MoveTowards stops exactly on the target, so this exact comparison is eventually
                // true. The grab passes true so the popup text can add up across magnet grabs.
                if (transform.localPosition == Vector3.zero)
                {
                    GrabCoin(true);
                    _followCharacter = false;
                }
            }
            else if (_coinLanded)
            {
                // A boost in progress, the boost-spawn flag, or an active magnet countdown each
                // make a landed coin home in.
                if (GameManager.Instance.IsBoosting || _followCharacterWhenLands || MagnetCountdownLogic.Instance.IsActive)
                {
                    FollowCharacter();
                }

                if (GameData.currentGameData.SelectedCharacter.coinMagnetActive)
                {
                    // The character's own magnet ability uses a world-space distance check against
                    // its magnetDistance.
                    if (Vector3.Distance(transform.position, GameManager.Instance.Character.transform.position) < GameData.currentGameData.SelectedCharacter.magnetDistance)
                    {
                        FollowCharacter();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Metodo que sigue al personaje
    /// </summary>
    public void FollowCharacter()
    {
        _coinAnimator.speed = 2;
        // The renderer was hidden by Initialize, so it is shown again once the coin starts homing.
        _coinRenderer.enabled = true;
        // SetParent keeps the world position here, so homing starts from where the coin lay.
        transform.SetParent(GameManager.Instance.Character.transform);
        _followCharacter = true;

    }

    /// <summary>
    /// Metodo que inicializa la moneda
    /// </summary>
    /// <param name="pValue"></param>
    public void Initialize(CoinValues pValue)
    {
        // The tier is kept separately from the numeric value because GrabCoin picks the score type
        // from the tier but the sound from the value.
        _coinValueType = pValue;
        if (pValue == CoinValues.LowValue)
        {
            _coinValue = 1;

            _coinLoopAnimator.SetTrigger(LOW_VALUE_TRIGGER);
        }
        else if (pValue == CoinValues.MidValue)
        {
            _coinValue = 2;

            _coinLoopAnimator.SetTrigger(MID_VALUE_TRIGGER);
        }
        else if (pValue == CoinValues.HighValue)
        {
            _coinValue = 3;

            _coinLoopAnimator.SetTrigger(HIGH_VALUE_TRIGGER);
        }
        else if (pValue == CoinValues.VeryHighValue)
        {
            _coinValue = 4;

            _coinLoopAnimator.SetTrigger(HIGHEST_VALUE_TRIGGER);
        }

        // Doubling comes after the tier assignment, so every tier is doubled, for example a high
        // coin pays 6.
        if (GameData.currentGameData.DidPurchaseSku(Monetization.MoneySkus.SKU_DOUBLE_COUNS))
        {
            _coinValue *= 2;
        }

        // Speed 0 holds the drop animation on its first frame until DropCoinDelay sets it back to
        // 1.
        _coinAnimator.speed = 0;
        _coinRenderer.enabled = false;

        StartCoroutine(DropCoinDelay());
        // Only the boost state at spawn time is recorded here; Update checks the live boost state
        // separately after landing.
        if (GameManager.Instance.IsBoosting)
        {
            _followCharacterWhenLands = true;
        }
    }

    /// <summary>
    /// Metodo que regresa el valor de la  moneda
    /// </summary>
    /// <returns></returns>
    public int GetValue()
    {
        return _coinValue;
    }

    /// <summary>
    /// Metodo que pausa la moneda
    /// </summary>
    public void Pause()
    {
    }

    /// <summary>
    /// Metodo que reinicia la moneda
    /// </summary>
    public void Unpause()
    {
    }

    /// <summary>
    /// Metodo que recolecta la moneda
    /// </summary>
    public void GrabCoin(bool pIsMagnet = false)
    {
        if (_coinValue == 1)
        {
            AudioManager.Instance.PlayAudio(AudioTracks.CoinGrabBronze, false, false);
        }
        else if (_coinValue == 2)
        {
            AudioManager.Instance.PlayAudio(AudioTracks.CoinGrabSilver, false, false);
        }
        else if (_coinValue >= 3)
        {
            AudioManager.Instance.PlayAudio(AudioTracks.CoinGrabGold, false, false);
        }

        if (_coinValueType == CoinValues.LowValue)
        {
            ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.CoinType1);
        }
        else if (_coinValueType == CoinValues.MidValue)
        {
            ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.CoinType2);
        }
        else if (_coinValueType == CoinValues.HighValue)
        {
            ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.CoinType3);
        }
        else if (_coinValueType == CoinValues.VeryHighValue)
        {
            ScoreManager.Instance.AddScore(ScoreDataSet.ScoreType.CoinType4);
        }

        // The coin value, world position and tier are passed so the coin counter can react to this
        // specific pickup.
        GameManager.Instance.IncreaseCoins(_coinValue, true, this.transform.position, _coinValueType);

        if (pIsMagnet)
        {
            // magnetTextPopup is static, so every coin shares it. A popup that is still visible
            // and still in use is reused rather than replaced.
            bool existingTooltip = magnetTextPopup != null && !magnetTextPopup.IsAlreadyHidden && !magnetTextPopup.IsFree ? true : false;
            if (existingTooltip)
            {
                // The running total is increased and the popup timer reset, so three quick magnet
                // grabs of value 2 read +2, +4, +6 on one popup.
                magnetTextPopup.Value += _coinValue;
                magnetTextPopup.SetText(($"+{magnetTextPopup.Value}"), 2);
                magnetTextPopup.ResetTime();
            }
            else
            {
                magnetTextPopup = (TextPopUp)PoolManager.Instance.GetItem(Rays.PoolableObjectType.TextPopUp);
                magnetTextPopup.ActivateElement();
                magnetTextPopup.Value = _coinValue;
                magnetTextPopup.SetText(($"+{_coinValue}"), 2);
                SetTextPosition(magnetTextPopup.transform);
            }
        }
        else if (GameManager.Instance.Character.OnBoostMode)
        {
            TextPopUp textPopUp = (TextPopUp)PoolManager.Instance.GetItem(Rays.PoolableObjectType.TextPopUp);
            textPopUp.ActivateElement();
            textPopUp.SetText(($"+{_coinValue}"), 2);
            SetTextPosition(textPopUp.transform);
        }

        // The effect is placed at the coin's position before DestroyCoin deactivates the coin and
        // returns it to the pool.
        PoolableObject coinCollectedEffect = PoolManager.Instance.GetItem(Rays.PoolableObjectType.CoinCollectedEffect);
        coinCollectedEffect.ActivateElement(transform.position);

        DestroyCoin();
    }
    /// <summary>
    /// Shared across all coins so that consecutive magnet pickups can update a single popup.
    /// </summary>
    private static TextPopUp magnetTextPopup = null;
    private void SetTextPosition(Transform pTrasnform)
    {
        if (GameManager.Instance.Character.OnBoostMode)
        {
            // During boost the popup is shifted one unit up and one unit left of the coin.
            pTrasnform.position = transform.position + Vector3.up + Vector3.left;
        }
        else
        {
            pTrasnform.position = transform.position;
        }
    }

    /// <summary>
    /// Metodo que tiene un delay opcional antes de caer
    /// </summary>
    /// <returns></returns>
    private IEnumerator DropCoinDelay()
    {
        // The float overload can return any value from 0 to 1 inclusive, which spreads out the
        // landing of coins spawned together.
        float random = UnityEngine.Random.Range(0f, DROP_MAX_DELAY);
        yield return new WaitForSeconds(random);
        _coinAnimator.speed = 1;
    }

    /// <summary>
    /// Metodo que termina la animacion de caida cuando el personaje esta en modo "boost"
    /// </summary>
    public void ForceLand()
    {
        // Cancels the pending random delay, unfreezes the animator and marks the coin landed right
        // away instead of waiting for the animation event.
        StopAllCoroutines();
        _coinAnimator.speed = 1;
        _coinAnimator.SetTrigger("ForceLand");
        CoinLand();
    }

    /// <summary>
    /// Esta funcion se llama al final de la animacion de caida de la moneda.
    /// </summary>
    public void CoinLand()
    {
        // Reached through the animation event delegate at the end of the drop animation, or
        // directly from ForceLand.
        _coinLanded = true;
    }

    /// <summary>
    /// Preguntas si la moneda cayo? bool
    /// </summary>
    /// <returns></returns>
    public bool CoinLanded()
    {
        return true;
    }
}
