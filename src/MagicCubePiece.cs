/*
 * Makes one piece of a cube drift in and out along the line from the parent's origin through its
 * starting spot, picking a new target every half second. Explode sends the piece flying outward at
 * a constant speed. Restore puts it back at its captured starting pose and resumes drifting.
 */
using UnityEngine;

public class MagicCubePiece : MonoBehaviour 
{
	//---------------------------------
	// Private variables
	//---------------------------------
	private Vector3 _initPosition;
	private Quaternion _initRotation;
	private Vector3 _direction;
	private Vector3 _targetPosition;
	//---------------------------------
	//---------------------------------
	// Serialized variables
	//---------------------------------
	[SerializeField]
	private float _speed;
	[SerializeField]
	private float MAX_DISTANCE = .5f;
	[SerializeField]
	private float _explosionSpeed;

	private const float TIME_TO_CHANGE = .5f;

	private float _changeTime;
	private bool _exploding;
	private bool _initialize;

	void Awake()
	{
		Initilize();
		GetNewTarget();
	}

	private void Initilize()
	{
		_initialize = true;
		_initPosition = transform.localPosition;
		_initRotation = transform.localRotation;
		// This is the outward direction from the local origin. A piece placed at the origin gets a
		// zero direction and does not move.
		_direction = transform.localPosition.normalized;
	}

	public void Restore()
	{
		if (!_initialize)
		{
			Initilize();
		}
		transform.localPosition = _initPosition;
		transform.localRotation = _initRotation;
		_exploding = false;
	}

	private void GetNewTarget()
	{
		_changeTime = Time.time + TIME_TO_CHANGE;
		// Picks a random point between the start and MAX_DISTANCE outward. With MAX_DISTANCE 0.5
		// and a factor of 0.4, the point lies 0.3 out along the direction.
		_targetPosition = Vector3.Lerp(_initPosition + _direction * MAX_DISTANCE , _initPosition, Random.Range(0f, 1f));
	}

	void Update()
	{
		if (!_exploding)
		{
			// Each frame closes a fraction of the remaining gap, equal to deltaTime times speed,
			// so the piece slows as it nears the target.
			transform.localPosition = Vector3.Lerp(transform.localPosition, _targetPosition, Time.deltaTime * _speed);
			if (Time.time > _changeTime)
			{
				GetNewTarget();
			}
		}
		else
		{
			transform.localPosition += _direction * _explosionSpeed * Time.deltaTime;
		}
	}

	public void Explode()
	{
		// Restore and Explode capture the starting pose themselves if they are called before
		// Awake.
		if (!_initialize)
		{
			Initilize();
		}
		_exploding = true;
	}
}
