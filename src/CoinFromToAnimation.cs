/*
 * Plays a coin-burst effect. A coroutine spawns the requested number of coins, one every 0.05 s,
 * scattered around a start point, waits 0.5 s, then records their positions and gives each coin a
 * random speed. From then on Update moves every coin in a straight line toward the end point and
 * destroys each one that arrives. The per-coin arrays share indexes with _spawnedCoins, so they
 * are rebuilt only after spawning finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinFromToAnimation : MonoBehaviour {

    private const float MAX_DISTANCE_FROM_START = 1.5f;

    [SerializeField] public GameObject        _coinPrefab;
    [SerializeField] public RectTransform     _startPosition;
    [SerializeField] public RectTransform     _endPosition;

    private int                             _coinsToSpawn = 5;
    private List<GameObject>                _spawnedCoins;

    private bool                            _moveTowardsEnd;

    private Vector3[] _initialPositions;
    private float[] _lerpSpeeds;
    private float[] _lerpProgresses;
	
	private void Awake ()
    {
        _spawnedCoins = new List<GameObject>();
	}

    public void SpawnAnimatedCoins(int pNumberCoins)
    {
        _coinsToSpawn = pNumberCoins;
        _moveTowardsEnd = false;
        // Cancels a burst still in progress before starting a new one; movement stays off until
        // the new burst has finished spawning.
        StopAllCoroutines();
        StartCoroutine(CoinCoroutine());
    }

    // Update is called once per frame
    void Update ()
    {
		if(_moveTowardsEnd && !AllCoinsDestroyed())
        {
            MoveCoinsTowardEnd();
        }
	}

    private void MoveCoinsTowardEnd()
    {
        List<GameObject> destroyables = new List<GameObject>();
        
        for(int i = 0; i < _spawnedCoins.Count; i++)
        {
            // Progress advances per frame, not per second: a speed of 0.02 reaches the end in 50
            // frames.
            _lerpProgresses[i] += _lerpSpeeds[i];
        }

        for (int i = 0; i < _spawnedCoins.Count; i++)
        {
            // Destroyed coins compare equal to null in Unity, so coins that have already arrived
            // are skipped.
            if(_spawnedCoins[i] != null)
            {
                _spawnedCoins[i].transform.position = Vector3.Lerp(_initialPositions[i], _endPosition.position, _lerpProgresses[i]);

                // Vector3.Lerp clamps its factor to 1, so a coin sits exactly on the end point
                // once its progress reaches 1.
                if (_spawnedCoins[i].transform.position == _endPosition.position)
                {
                    destroyables.Add(_spawnedCoins[i]);
                }
            }
        }

        for(int i = 0; i < destroyables.Count; i++)
        {
            DestroyCoin(destroyables[i]);
        }
    }

    private void DestroyCoin(GameObject pCoinToDestroy)
    {
        Destroy(pCoinToDestroy);
    }

    private bool AllCoinsDestroyed()
    {
        return _spawnedCoins.Count == 0;
    }

    private IEnumerator CoinCoroutine()
    {
        for(int i = 0; i < _coinsToSpawn; i++)
        {
            SpawnCoinAroundStart();
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(0.5f);
        ResetLerpings();
        SetInitialPositions();
        _moveTowardsEnd = true;
    }

    private void ResetLerpings()
    {
        _lerpProgresses = new float[_spawnedCoins.Count];
        _lerpSpeeds = new float[_spawnedCoins.Count];

        for(int i = 0; i < _spawnedCoins.Count; i++)
        {    
            _lerpProgresses[i] = 0;
            // Speeds range from 0.01 to 0.05 per frame, which is 20 to 100 frames per trip.
            _lerpSpeeds[i] = 0.01f * Random.Range(1f,5f);
        }
    }

    private void SetInitialPositions()
    {
        _initialPositions = new Vector3[_spawnedCoins.Count];

        for (int i = 0; i < _spawnedCoins.Count; i++)
        {
            if (_spawnedCoins[i] != null)
            {
                _initialPositions[i] = _spawnedCoins[i].transform.position;
            }
        }
    }

    private void SpawnCoinAroundStart()
    {
        float startPositionX = _startPosition.position.x;
        float startPositionY = _startPosition.position.y;
        GameObject coin =  Instantiate(_coinPrefab, transform);
        _spawnedCoins.Add(coin);

        // Each coin lands within 1.5 units of the start on X and Y and keeps this object's Z.
        float randomXValue = Random.Range(startPositionX - MAX_DISTANCE_FROM_START, startPositionX + MAX_DISTANCE_FROM_START);
        float randomYValue = Random.Range(startPositionY - MAX_DISTANCE_FROM_START, startPositionY + MAX_DISTANCE_FROM_START);

        coin.transform.position = new Vector3(randomXValue, randomYValue, transform.position.z);
    }
}
