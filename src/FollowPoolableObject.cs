using UnityEngine;

/// <summary>
/// Pooled effect (a character's trail) that travels to a target. StartFollowing takes it into use,
/// puts it at a world start position and moves it toward a target given in its parent's space (world
/// space when it has no parent), at the given speed or its default one, then it rests there.
/// StopFollowing stops it and returns it to the pool.
/// </summary>
public class FollowPoolableObject : PoolableObject
{
    [SerializeField]
    private float _defaultSpeed = 20f;

    private bool _following;
    private Vector3 _targetLocalPosition;
    private float _speed;

    public void StartFollowing(Vector3 pStartPosition, Vector3 pTargetLocalPosition, float pSpeed = 0f)
    {
        ActivateElement();
        gameObject.SetActive(true);

        transform.position = pStartPosition;
        _targetLocalPosition = pTargetLocalPosition;
        _speed = pSpeed > 0f ? pSpeed : _defaultSpeed;
        _following = true;
    }

    public void StopFollowing()
    {
        _following = false;
        ReturnToPool();
    }

    public void ResetScale()
    {
        transform.localScale = _initialScale;
    }

    private void Update()
    {
        if (_following)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, _targetLocalPosition, _speed * Time.deltaTime);

            if (transform.localPosition == _targetLocalPosition)
            {
                _following = false;
            }
        }
    }
}
