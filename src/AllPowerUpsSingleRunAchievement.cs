/*
 * Records which of six power-ups the player grabs during one run and reports AllPowerupsSingleRun
 * once all six are grabbed before the flags reset. It subscribes to its own eight events instead
 * of the single base event.
 */
using UnityEngine;

public class AllPowerUpsSingleRunAchievement : BaseAchievement {

	private bool _boost;
	private bool _cubezilla;
	private bool _freeze;
	private bool _coin;
	private bool _tree;
	private bool _shield;

	/// <summary>
	/// Boost, Cubezilla, Freeze, Coin, Tree, and Shield
	/// </summary>
	protected override void ConfigureEvent()
	{
		// The flags are cleared at both the start and the end of a game, so grabs never carry over
		// between runs.
		Messenger.AddListener(DodgeEventType.StartGame , ResetFlags );
		Messenger.AddListener(DodgeEventType.EndGame , ResetFlags  );
		Messenger.AddListener(DodgeEventType.GrabbedBoostPowerup, GrabbedBoost);
		Messenger.AddListener(DodgeEventType.GrabbedCubezillaPowerup, GrabbedCubezilla);
		Messenger.AddListener(DodgeEventType.GrabbedFreezePowerup, GrabbedFreeze);
		Messenger.AddListener(DodgeEventType.GrabbedCoinPowerup, GrabbedCoin);
		Messenger.AddListener(DodgeEventType.GrabbedTreePowerup, GrabbedTree);
		Messenger.AddListener(DodgeEventType.GrabbedShieldPowerup, GrabbedShield);
	}

	private void DoCheck()
	{
		// This is checked after every grab, so the report fires on whichever of the six arrives
		// last, and again on each later grab in the same run.
		if (_boost && _cubezilla && _freeze && _coin && _tree && _shield)
		{
			ReportAchievement(AchievementType.AllPowerupsSingleRun);
		}
	}

	private void ResetFlags()
	{
		_boost = false;
		_cubezilla = false;
		_freeze = false;
		_coin = false;
		_tree = false;
		_shield = false;
	}

	private void GrabbedBoost()
	{
		_boost = true;
		DoCheck();
	}

	private void GrabbedCubezilla()
	{
		_cubezilla = true;
		DoCheck();
	}

	private void GrabbedFreeze()
	{
		_freeze = true;
		DoCheck();
	}

	private void GrabbedCoin()
	{
		_coin = true;
		DoCheck();
	}

	private void GrabbedTree()
	{
		_tree = true;
		DoCheck();
	}


	private void GrabbedShield()
	{
		_shield = true;
		DoCheck();
	}
}
