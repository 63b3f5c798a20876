/*
 * Base for objects that stay hidden and parked in the PoolManager until they are taken out and
 * shown. Start or PoolManager.Initialize runs Initialize once, which hides the renderer, disables
 * the collider and registers the object under _poolKey. The ActivateElement overloads mark the
 * object in use and show it. ReturnToPool hides it, registers it again and parks it under the
 * PoolManager. GetItem takes an object out of its list, so registering again on return is what
 * makes it available once more.
 */
using UnityEngine;

public class PoolableObject : GameElement
{
    [SerializeField]
    private Rays.PoolableObjectType _poolKey;
    [SerializeField]
    protected Renderer _mainRenderer;

    protected Collider2D _collider;
    protected bool _colliderCheck;

    [SerializeField]
    protected bool _isInUse;
    protected Vector3 _orientation;
    protected Vector3 _initialScale;

    private bool _initialize;

    public virtual bool IsFree
    {
        get
        {
            return !_isInUse;
        }
    }

    public virtual void Awake()
    {
        _initialScale = transform.localScale;
    }

    public virtual void Start()
    {
        if (!_isInUse)
        {
            Initialize();
        }
    }

    public virtual void Initialize()
    {
        // This is because we have 2 references to initialize, we need to ensure it initializes it once
        if (!_initialize)
        {
            _initialize = true;
            if (_mainRenderer)
            {
                _mainRenderer.enabled = false;
            }

            AssignCollider();
            Rays.PoolManager.Instance.AddItem(_poolKey, this);
        }
    }

    /// <summary>
    /// _colliderCheck makes the GetComponent lookup happen only once, even when the object has no
    /// Collider2D.
    /// </summary>
    private void AssignCollider()
    {
        if (!_collider && !_colliderCheck)
        {
            _collider = GetComponent<Collider2D>();
            _colliderCheck = true;
        }

        if (_collider)
        {
            _collider.enabled = false;
        }
    }

    public virtual void ReturnToPool()
    {
        // Returning an object that is not in use does nothing, so a second return leaves it where
        // it is.
        if (_isInUse)
        {
            if (_collider)
            {
                _collider.enabled = false;
            }
            if (_mainRenderer)
            {
                _mainRenderer.enabled = false;
            }
            _isInUse = false;
            Rays.PoolManager.Instance.AddItem(_poolKey, this);
            // parent me to the poolmanager
            transform.SetParent(Rays.PoolManager.Instance.transform);
            transform.localScale = _initialScale;
            transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Goes through the parameterless overload, which leaves the collider as it is.
    /// </summary>
    public virtual void ActivateElement(Vector3 pPosition, Vector3 pScale)
    {
        transform.position = pPosition;
        transform.localScale = pScale;
        ActivateElement();
    }

    public virtual void ActivateElement()
    {
        _isInUse = true;
        if (_mainRenderer)
        {
            _mainRenderer.enabled = true;
        }
    }

    /// <summary>
    /// Enables the collider, which the parameterless overload does not do.
    /// </summary>
    public virtual void ActivateElement(Vector3 pPosition)
    {
        _isInUse = true;
        if (_mainRenderer)
        {
            _mainRenderer.enabled = true;
        }
        transform.position = pPosition;
        if (_collider)
        {
            _collider.enabled = true;
        }
    }

    public virtual void ActivateElement(Vector3 pPosition, float pTime, Transform pParent = null)
    {
        if (pParent != null)
        {
            transform.SetParent(pParent);
        }
        // Both calls are virtual, so a subclass override such as EffectPoolObject's runs here. The
        // second call sets the position and enables the collider.
        ActivateElement();
        ActivateElement(pPosition);
        // Started by name, so the object returns to the pool pTime scaled seconds later.
        StartCoroutine("LifeTimeRoutine", pTime);
    }

    public virtual void ActivateElement(Vector3 pPosition, Transform pParent = null)
    {
        if (pParent != null)
        {
            transform.SetParent(pParent);
        }
        ActivateElement();
        ActivateElement(pPosition);
    }

    private System.Collections.IEnumerator LifeTimeRoutine(float pTime)
    {
        yield return new WaitForSeconds(pTime);
        ReturnToPool();
    }
}
