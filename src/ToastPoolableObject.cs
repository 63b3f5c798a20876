using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled toast thrown by the ToasterSpawner decoration; it goes back to the pool _lifeTime
/// seconds after each activation.
/// </summary>
public class ToastPoolableObject : PoolableObject
{
    [SerializeField]
    private float _lifeTime = 3f;

    public override void ActivateElement()
    {
        base.ActivateElement();
        gameObject.SetActive(true);

        StopAllCoroutines();
        StartCoroutine(ReturnAfterLifeTime());
    }

    private IEnumerator ReturnAfterLifeTime()
    {
        yield return new WaitForSeconds(_lifeTime);
        ReturnToPool();
    }
}
