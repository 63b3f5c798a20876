/*
 * Animates coins flying into a score card counter. SpawnAnimatedCoins resets state and starts a
 * timed sequence that spawns up to 100 coin objects. Each landing coin calls back here, and the
 * counter is interpolated toward the real total by how many of those coins have landed. Bonus
 * spawns instead send one large coin carrying the whole amount. Coins reach this object through
 * the static Instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Rays;

public class ScoreCardCoinsGenerator : MonoBehaviour 
{
	/// <summary>
	/// Half-width of the square around the start point from which each coin's random start argument
	/// is drawn.
	/// </summary>
	private const float MAX_DISTANCE_FROM_START = 1.5f;
    [SerializeField]
	public GameObject         _coinPrefab;
	[SerializeField]
	public RectTransform      _startPosition;
	[SerializeField]
	public RectTransform      _endPosition;
	[SerializeField]
    public RectTransform      _attractPosition;
	[SerializeField]
	private Text              _coinCounter;
	[SerializeField]
	private GameObject              _coinCounterParent;
	private Vector3[]         _initialPositions;
	private float[]           _lerpSpeeds;
	private float[]           _lerpProgresses;
	private float SEQUENCE_TIME = 2f;
	[SerializeField]
	private ParticleSystem    _coinsPartciles;
	private List<TargetedCoin> _coins                     = new List<TargetedCoin>();
	private MenuCharacter      _character;
	private Action<int>        _onCounterUpdated;
	private Action             _onSequenceFinished;
	private float              _fakeNumberOfCoins;
	private float              _realNumberOfCoins;
	/// <summary>
	/// Counts landed coins in the current run; it climbs by one per landing and is compared against
	/// _fakeNumberOfCoins.
	/// </summary>
	private float              _currentFillPercentage;
	private float _initNumberOfCoins;
	private static ScoreCardCoinsGenerator _instance;
	private bool _generateCoinEffectEnabled = true;
	public static ScoreCardCoinsGenerator Instance
	{
		get{
			return _instance;
		}
	}
	public Text CoinCounterText
	{
		get
		{
			return _coinCounter;
		}
	}
	private void Awake()
	{
		_instance = this;
	}

	#region Beginning Sequence
	public void SpawnAnimatedCoins(int pNumberCoins, MenuCharacter pCharacter, Action<int> pOnCounterUpdated, Action pOnSequenceFinished)
	{
		for (int i = 0; i < _coins.Count; i++) 
		{
			if (_coins [i] != null) 
			{
				_coins [i].StopAll ();
			}
		}
		_coins.Clear();
		_generateCoinEffectEnabled = true;
		_initNumberOfCoins = 0;
		_onSequenceFinished = pOnSequenceFinished;
		_coinCounter.text = "0";
		_character         = pCharacter;
		_realNumberOfCoins = pNumberCoins;
		_fakeNumberOfCoins = GetSimulationNumberOfCoins((int)_realNumberOfCoins);
		_currentFillPercentage = 0;
		_onCounterUpdated = pOnCounterUpdated;
        StopAllCoroutines ();
		_character.EnterToScoreCard ();
		_character.ChangeSpeed(0);
		StartCoroutine(StartSequence());
	}

	/// <summary>
	/// Sends one bonus coin worth the whole pNumberCoins from the given point. Its landing goes to
	/// OnBonusCoinGotToTarget, which reuses the counter callback kept from the last animated run.
	/// </summary>
	public void SpawnBonusCoins(Vector3 pStartPosition, int pInitNumberOfCoins, int pNumberCoins, MenuCharacter pCharacter, Action<int> pOnCounterUpdated, Action pOnSequenceFinished = null)
	{
		_initNumberOfCoins = pInitNumberOfCoins;
		_realNumberOfCoins = pNumberCoins;
		_onSequenceFinished = pOnSequenceFinished;
		_fakeNumberOfCoins = 1;
		_currentFillPercentage = 0;
		SpawnCoinAroundStart(pStartPosition, pNumberCoins, true);
	}

	public void SpawnBonusCoins( int pInitNumberOfCoins, int pNumberCoins, MenuCharacter pCharacter, Action<int> pOnCounterUpdated, Action pOnSequenceFinished = null)
	{
		_initNumberOfCoins = pInitNumberOfCoins;
		_realNumberOfCoins = pNumberCoins;
		_onSequenceFinished = pOnSequenceFinished;
		_fakeNumberOfCoins = 1;
		_currentFillPercentage = 0;
		SpawnCoinAroundStart(_startPosition.position, pNumberCoins, true);
	}

	/// <summary>
	/// Holds the character at speed zero for 0.1 seconds and runs it for one more second. It then
	/// either starts the coin stream with spinning audio and particles or, with no coins, reports
	/// zero and finishes at once.
	/// </summary>
	private IEnumerator StartSequence()
	{
		yield return new WaitForSeconds(0.1f);
		_character.ChangeSpeed(1);
		yield return new WaitForSeconds(1);
		AudioManager.Instance.PlayAudio (AudioTracks.BombLanded);
		if (_realNumberOfCoins > 0) 
		{
			AudioManager.Instance.PlayAudio (AudioTracks.RouletteSpinning, true);
			_character.ChangeSpinningStatus (true);
			_coinsPartciles.Play (true);
			StartCoroutine (CoinCoroutine (SEQUENCE_TIME));
		} 
		else 
		{
			_onCounterUpdated.Invoke(0);
			_onSequenceFinished.Invoke();
		}
	}
	#endregion

	/// <summary>
	/// Each regular landing counts once; when the count reaches the number spawned, effects and
	/// audio stop and the finish callback runs.
	/// </summary>
	private void OnCoinGotToTarget(float pPercentage)
	{
		_currentFillPercentage++;
		UpdateTextCounter ();
		if (_currentFillPercentage >= _fakeNumberOfCoins) {
			_coinsPartciles.Stop (true);
			_character.ChangeSpinningStatus (false);
			AudioManager.Instance.StopAudio (AudioTracks.RouletteSpinning);
			if (_onSequenceFinished != null) {
                _onSequenceFinished ();
			}
		}
	}

	private void OnBonusCoinGotToTarget(float pValue)
	{
		// Compares against the number currently shown, so the counter only rises: a bonus worth 50
		// over a shown 80 changes nothing.
		if (int.Parse (_coinCounter.text) < pValue) 
		{
			_coinCounter.text = pValue.ToString ();
			if (_onCounterUpdated != null) 
			{
				_onCounterUpdated ((int)pValue);
			}
		}
	}
		
	public void StopAll()
	{
		AudioManager.Instance.StopAudio (AudioTracks.RouletteSpinning);
		StopAllCoroutines ();
		for (int i = 0; i < _coins.Count; i++) 
		{
			if (_coins [i] != null) 
			{
				_coins [i].StopAll ();
			}
		}
		_coinsPartciles.Stop (true);
		_character.ChangeSpinningStatus (false);
		_coins.Clear ();
	}

	/// <summary>
	/// Spawns a pooled landing effect at the end position, then closes the gate for 0.3 seconds so
	/// coins landing together produce one effect.
	/// </summary>
	public void GenerateCoinEffect()
	{
		if (_generateCoinEffectEnabled == true) 
		{
			_generateCoinEffectEnabled = false;
			var coin = Rays.PoolManager.Instance.GetItem (PoolableObjectType.CoinCollectedUIEffect);
			coin.transform.parent = transform;
			coin.transform.localScale = Vector3.one * 2f;
			coin.ActivateElement ();
			coin.transform.position = _endPosition.transform.position;
			StartCoroutine (EnableEffectCreation());
		}
	}

	public IEnumerator EnableEffectCreation()
	{
		yield return new WaitForSeconds (0.3f);
		_generateCoinEffectEnabled = true;
	}

	private void UpdateTextCounter()
	{
		// Maps the landed count to the real total. With 250 coins, 100 are spawned, and after 40
		// landings the text shows Lerp(0, 250, 0.4) = 100; the last landing shows exactly 250.
		int _valueForText = (int)Mathf.Lerp (_initNumberOfCoins, _realNumberOfCoins, _currentFillPercentage / _fakeNumberOfCoins);
		_coinCounter.text = _valueForText.ToString();
		if (_onCounterUpdated != null) {
			_onCounterUpdated (_valueForText);
		}
	}

	private int GetSimulationNumberOfCoins(int pRealNumberOfCoins)
	{

		// Caps spawned coin objects at 100; smaller totals spawn one object per coin.
		if (pRealNumberOfCoins < 100) {
			return pRealNumberOfCoins;
		} 
		return 100;
	}

	private IEnumerator CoinCoroutine(float pTime)
	{
		// Spacing is the sequence time split across the coins, capped at half a second. A total of
		// 250 spawns 100 coins 0.02 seconds apart, 7 coins come about 0.29 seconds apart, and 2
		// coins 0.5 seconds apart.
		float _valuePerCoin = 1 / _fakeNumberOfCoins;
		float _waitTime = Mathf.Min (0.5f, pTime / _fakeNumberOfCoins);
		for (int i = 0; i < _fakeNumberOfCoins; i++)
		{
            SpawnCoinAroundStart (_startPosition.position, _valuePerCoin, false);
			yield return new WaitForSeconds (_waitTime);
		}

		// Particles and spinning stop once the last coin is spawned, before it lands; audio and
		// the finish callback wait for the landings.
		_coinsPartciles.Stop (true);
		_character.ChangeSpinningStatus (false);

	}
		
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Space)) 
		{
			SpawnAnimatedCoins (100,null, null, null);
		}
	}

    private void SpawnCoinAroundStart( Vector3 pStartPosition, float pCoinValue, bool pBonusCoin)
    {
		float _initX = pStartPosition.x;
		float _initY = pStartPosition.y;
        var _spawnedCoin = GameObject.Instantiate(_coinPrefab, transform) as GameObject;
        TargetedCoin _coinComponent = _spawnedCoin.GetComponent<TargetedCoin>();

		_coins.Add (_coinComponent);
		// A random point within 1.5 units of the start on each axis, at this object's depth, is
		// passed as the coin's start argument, while the coin itself is placed exactly on the
		// start.
		float _randomX = UnityEngine.Random.Range (_initX - MAX_DISTANCE_FROM_START, _initX + MAX_DISTANCE_FROM_START);
		float _randomY = UnityEngine.Random.Range  (_initY - MAX_DISTANCE_FROM_START, _initY + MAX_DISTANCE_FROM_START);
		_spawnedCoin.transform.position = pStartPosition;
        if (_coinComponent != null)
        {
			if(pBonusCoin == true)
			{
				_coinComponent.Init (new Vector3 (_randomX, _randomY, transform.position.z),_endPosition.transform.position, _attractPosition.transform.position, pCoinValue, pBonusCoin, OnBonusCoinGotToTarget);
			}
			else
			{
				_coinComponent.Init (new Vector3 (_randomX, _randomY, transform.position.z),_endPosition.transform.position, _attractPosition.transform.position, pCoinValue, pBonusCoin, OnCoinGotToTarget);
			}
		}
    }
}
