/*
 * Completes only when the coins grabbed during a single game exactly equal the required amount,
 * checked when the game ends. Coin events add to a per-game counter, which is reset at game start,
 * at game end and on exit to the main menu. The required amount is _baseCoins times one more than
 * the current level.
 */
using UnityEngine;

public class ChallengeExactCoinsGrabbed : BaseChallenge {

	[SerializeField]
	private int _baseCoins;

	private int _coinsSoFar;

	public ChallengeExactCoinsGrabbed()
	{
		
	}

	protected override void Initialize()
	{
		base.Initialize();
		Messenger.AddListener( DodgeEventType.StartGame, GameStartedEventExecuted );
		Messenger.AddListener( DodgeEventType.EndGame, GameEndedEventExecuted );
		Messenger.AddListener( DodgeEventType.ExitGameToMainMenu, GameEndedDrasticEventExecuted );
		Messenger.AddListener<int>( DodgeEventType.GrabbedCoin, CollectCoinEventExecuted );
	}

	protected override void Evaluate()
	{
		base.Evaluate();

		// A challenge that is not in a slot, or is already flagged complete, is ignored even when
		// the count matches.
		if( ChallengeManager.Instance.IsActiveChallenge( this ) )
		{
			int totalCoinsGrabbed = _coinsSoFar;
			int totalCoinsNeeded = GetCoinsNeeded();
			// The match must be exact: with _baseCoins 20 at level 1 the target is 40, so 39 or 41
			// coins at game end both fail.
			if( totalCoinsGrabbed == totalCoinsNeeded )
			{
				ChallengeManager.Instance.CompleteChallenge( this );
			}
		}
	}

	protected override string GetSimpleDescriptionString()
	{
		ChallengeDescriptionKeys challengeDescriptionKey = (ChallengeDescriptionKeys)_type;
		string key = LocalizationManager.Instance.GetTranslation( challengeDescriptionKey.ToString() );
		string description = string.Format(key, (GetCoinsNeeded() ).ToString());

		return description;
	}

	protected override string GetLeftDescriptionString()
	{
		return string.Empty;
	}

	protected override int GetRemaining()
	{
		int coinsGrabbed = _coinsSoFar;
		int coinsNeeded = GetCoinsNeeded();
		// Goes negative once the player passes the target, e.g. 40 needed and 45 grabbed gives -5.
		return coinsNeeded - coinsGrabbed;
	}

	private int GetCoinsNeeded()
	{
		return _baseCoins * (_currentLevel + 1);
	}

	private void CollectCoinEventExecuted( int pCoins )
	{
		_coinsSoFar += pCoins;
	}

	private void GameStartedEventExecuted()
	{
		_coinsSoFar = 0;
	}

	private void GameEndedEventExecuted()
	{
		// Evaluate runs before the clear, because clearing first would compare zero against the
		// target.
		Evaluate();
		_coinsSoFar = 0;
	}

	private void GameEndedDrasticEventExecuted()
	{
		// Exiting to the menu clears the counter without evaluating, so an abandoned game never
		// completes the challenge.
		_coinsSoFar = 0;
	}
}
