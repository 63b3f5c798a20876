/*
 * Moves one UI coin in two phases and reports its value when it lands. Above the attract height it
 * bursts along a random upward direction whose force decays while a growing downward pull takes
 * over. Below that height it heads straight for the end point at a speed that keeps growing.
 * Crossing the end height fires the generator's landing effect, invokes the callback with the
 * coin's value, plays a sound and destroys the coin.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using Rays;

public class TargetedCoin : MonoBehaviour 
{
	[SerializeField]
    private UnityEngine.UI.Image _image;
    [SerializeField]
    private Sprite _regularSprite;
    [SerializeField]
    private Sprite _bonusSprite;
	[SerializeField]
	private AnimationCurve _movementCurve;

	private float _value;
	private bool _moving;
	private bool _isBonusCoin;
	private const float TIME = 3f;
    private float _currentTime;
    private float _downForce;
    private float _explosionForce;
    private Vector3 _finalScale = new Vector3(0.5f, 0.5f, 0.5f);
    private Vector3 _initForce;
    private Vector3 _initPosition;
    private Vector3 _intermediatePosition;
    private Vector3 _endPosition;
    private Vector3 _attractPosition;
    private Action<float> _onReachDestiny; 

    [SerializeField] float FORCE_UP_MAGNITUDE = 10;
    [SerializeField] float _explosionDecrementSpeed = 2;
    [SerializeField] float _weight = 10;
    [SerializeField] float _gravity = 9.8f;

	public float Value
	{
		get { return _value; }
	}
	public void Init(Vector3 pStartPosition, Vector3 pEndPosition, Vector3 pAttractPosition, float pValue, bool pIsBonusCoin, Action<float> pOnReachDestiny)
	{
		_isBonusCoin = pIsBonusCoin;
		if (pIsBonusCoin)
		{
			_image.sprite = _bonusSprite;
			// Multiplies the current scale, so bonus coins end up one and a half times their
			// prefab size.
			transform.localScale *= 1.5f;
		}
		else
		{
			_image.sprite = _regularSprite;
		}
		_onReachDestiny = pOnReachDestiny;
		_attractPosition = pAttractPosition;
        _intermediatePosition = transform.position;
        _currentTime = 0f;
		_moving = true;
		_initPosition = pStartPosition;
		_endPosition = pEndPosition;
		_value = pValue;
		// A random point in the unit circle with y made non-negative, so the burst goes up or
		// sideways and its strength varies with the point's distance from the centre.
		_initForce = UnityEngine.Random.insideUnitCircle;
		_initForce.z = 0;
		_initForce.y = Mathf.Abs (_initForce.y);
        _explosionForce = FORCE_UP_MAGNITUDE;
    }

	public void StopAll()
	{
		Destroy (gameObject);
	}

	private void Update()
	{
		if(_moving)
		{
			if (transform.position.y < _attractPosition.y)
			{
				if (_isBonusCoin)
				{
					transform.position = Vector3.MoveTowards(transform.position, _endPosition, _downForce * 12f * Time.deltaTime);
					_downForce += _weight * Time.deltaTime;
				}
				else{
					transform.position = Vector3.MoveTowards(transform.position, _endPosition, _downForce * 2f* Time.deltaTime);
					_downForce += _weight * Time.deltaTime;
				}
			}
			else
			{
				transform.position += _initForce * _explosionForce * Time.deltaTime;
				// With the default force of 10 and decrement of 2, the burst fades to zero after
				// five seconds, and the clamp stops it from reversing.
				_explosionForce -= _explosionDecrementSpeed * Time.deltaTime;
				_explosionForce = Mathf.Max(0, _explosionForce);
				transform.position += Vector3.down * _downForce * Time.deltaTime;
				_downForce += _weight * Time.deltaTime;
			}

			if(transform.position.y <= _endPosition.y)
            {
				ScoreCardCoinsGenerator.Instance.GenerateCoinEffect();
				_onReachDestiny.Invoke(_value);
				AudioManager.Instance.PlayAudio (AudioTracks.CoinGrabGold);
                Destroy (gameObject);
            }
        }
        // Holding Return destroys the coin without invoking its callback, so that coin is never
        // counted.
        if (Input.GetKey (KeyCode.Return)) 
		{
			Destroy (gameObject);
		}
	}
}
