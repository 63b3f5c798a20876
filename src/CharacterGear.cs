using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rays;

public class CharacterGear : MonoBehaviour
{
    #region Properties

    private const int MAX_NUMBER_OF_SHIELDS = 5; //cual es el maximo numero de escudos a comprar
    private bool _invulnerable;
    private int _shieldsNumber; //numero de escudos actuales
    private ShieldPowerUp _currentShield; //escudo actual que se esta mostrando
    private InvulnerabilityShield _invulnerabilityShield; //escudo invulnerable actual que se esta mostrando
    private bool _invincibilityActive;
    private float _currentTime; //tiempo actual de invulnerabilidad
    private float _timeToRemoveVulnerability; //cuanto dura la invulnerabilidad
    private Action _onInvulnerabilityShieldOver;

    public int ShieldsNumber
    {
        get { return _shieldsNumber; }
    }

    public bool Invulnerable
    {
        get { return _invulnerable; }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Metodo que agrega un escudo
    /// </summary>
    public void AddShield()
    {
        // Extra shields beyond the maximum of 5 are ignored.
        if (_shieldsNumber < MAX_NUMBER_OF_SHIELDS)
        {
            _shieldsNumber++;
        }
    }

    /// <summary>
    /// Este metodo asigna un solo escudo
    /// </summary>
    public void SetSingleShield()
    {
        // Replaces any count with exactly one, even if more were held.
        _shieldsNumber = 1;
    }

    /// <summary>
    /// Metodo que disminuye la cantidad de escudos para el powerUP
    /// </summary>
    public void DecreaseShield()
    {
        if (_shieldsNumber > 0)
        {
            _shieldsNumber--;
        }
    }

    /// <summary>
    /// Metodo que devuelve si hay al menos un escudo
    /// </summary>
    /// <returns></returns>
    public bool HasShield()
    {
        return _shieldsNumber > 0;
    }

    /// <summary>
    /// Metodo que controla el tiempo del trabajo invulnerable
    /// </summary>
    /// <param name="pTime">Variable que recibe el tiempo</param>
    /// <param name="pOnInvulnerabilityShieldOver"></param>
    public void ActiveInvulnerableTime(float pTime, Action pOnInvulnerabilityShieldOver)
    {
        _invulnerable = true;
        _currentTime = 0;
        _timeToRemoveVulnerability = pTime;
        _onInvulnerabilityShieldOver = pOnInvulnerabilityShieldOver;
    }

    /// <summary>
    /// Metodo que controla cuando termina la invulnerabilidad del personaje
    /// </summary>
    private void Update()
    {
        // The timer only runs while invulnerable; it is reset on expiry so a later call to
        // ActiveInvulnerableTime starts from zero.
        if (_invulnerable)
        {
            // Expiry waits while the game is paused, but the else branch still adds deltaTime, so
            // time spent paused past the limit is not lost.
            if (_currentTime > _timeToRemoveVulnerability && !GameManager.Instance.GamePaused)
            {
                _invulnerable = false;
                _currentTime = 0;
                // The end callback fires only when an invulnerability shield object exists; the
                // short invulnerability after losing a shield has none, so it ends silently.
                if (_invulnerabilityShield != null)
                {
                    _invulnerabilityShield.DestroyShield();
                    _invulnerabilityShield = null;
                    if (_onInvulnerabilityShieldOver != null)
                    {
                        _onInvulnerabilityShieldOver();
                    }
                }
            }
            else
            {
                _currentTime += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Metodo de destruccion del escudo
    /// </summary>
    public void DestroyShield()
    {
        // A hit during invulnerability consumes no shield, so the 1.5 second window after a hit
        // guards against losing several shields at once.
        if (!_invulnerable)
        {
            _currentShield.DestroyShield();
            _currentShield = null;
            _shieldsNumber--;
            _invulnerable = true;
            // This restarts the timer at 1.5 seconds with no end callback, overwriting any
            // callback set before.
            ActiveInvulnerableTime(1.5f, null);
            if (_shieldsNumber > 0)
            {
                // The next shield appears 0.8 seconds later, inside the 1.5 second invulnerable
                // window.
                StartCoroutine(WaitForShieldActivation());
            }
            else if (ShieldPurchaseHud.PurchasedShield)
            {
                ShieldPurchaseHud.PurchasedShield = false;
                ShieldSpawnLogic.Instance.StartShieldSpawning();
            }
        }
    }

    /// <summary>
    /// Metodo que termina la inmunidad del personaje tras un tiempo
    /// </summary>
    /// <returns></returns>
    private IEnumerator InvulnerabiliyTime()
    {
        yield return new WaitForSeconds(1.5f);
        _invulnerable = false;
    }

    /// <summary>
    /// Metodo que espera por la activacion del Shield
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitForShieldActivation()
    {
        yield return new WaitForSeconds(0.8f);
        ActivateShield();
    }

    /// <summary>
    /// Metodo que cambia la visibilidad actual del escudo
    /// </summary>
    /// <param name="pValue"></param>
    public void SetCurrentShieldVisibility(bool pValue)
    {
        if (_shieldsNumber > 0 && _currentShield != null)
        {
            _currentShield.SetShieldVisibility(pValue);
        }
        if (_invulnerable && _invulnerabilityShield != null)
        {
            _invulnerabilityShield.SetShieldVisibility(pValue);
        }
    }

    /// <summary>
    /// Metodo que activa el escudo de acuerdo a cuantos escudos hay
    /// </summary>
    public void ActivateShield()
    {
        // With zero shields nothing is shown; a pooled shield is reused when one is already held.
        if (_shieldsNumber != 0)
        {
            if (_currentShield == null)
            {
                _currentShield = (ShieldPowerUp)PoolManager.Instance.GetItem(Rays.PoolableObjectType.Shield);
            }
            Messenger.Broadcast(DodgeEventType.ActivatedShield);
            _currentShield.ActivateElement();
            _currentShield.transform.SetParent(GameManager.Instance.Character.VisualCharacterReference.transform);
            // The shield sits at a fixed offset from the character visual; the invulnerability
            // shield uses the same offset.
            _currentShield.transform.localPosition = new Vector3(0, 3.81f, -1.98f);

            if (GameManager.Instance.Character.OnCubezillaMode)
            {
                SetCurrentShieldVisibility(false);
            }
        }
    }

    /// <summary>
    /// Metodo que activa el shield invulnerable
    /// </summary>
    public void ActivateInvulnerabilityShield()
    {
        if (_currentShield != null)
        {
            // The regular shield is only hidden here, not returned, so it can be shown again after
            // invulnerability.
            _currentShield.gameObject.SetActive(false);
        }
        if (_invulnerabilityShield == null)
        {
            _invulnerabilityShield = (InvulnerabilityShield)PoolManager.Instance.GetItem(Rays.PoolableObjectType.InvulnerabilityShield);
        }
        _invulnerabilityShield.ActivateElement();
        _invulnerabilityShield.transform.SetParent(GameManager.Instance.Character.VisualCharacterReference.transform);
        _invulnerabilityShield.transform.localPosition = new Vector3(0, 3.81f, -1.98f);

        if (GameManager.Instance.Character.OnCubezillaMode)
        {
            SetCurrentShieldVisibility(false);
        }
    }

    /// <summary>
    /// Metodo que regresa a los escudos a sus estado original 
    /// </summary>
    public void ResetGear()
    {
        // References are dropped without returning the shield objects to the pool.
        _currentShield = null;
        _shieldsNumber = 0;
        _invulnerable = false;
        _invulnerabilityShield = null;
    }

    #endregion Methods
}
