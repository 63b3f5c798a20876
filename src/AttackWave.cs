/*
 * Builds one gameplay wave from an XML wave tag. The constructor reads the wave's timing, bomb,
 * hazard-rate, coin, loop, tutorial and analytics attributes into fields, and turns each "attack"
 * child into an Attack entry. The getters expose those values, and some are rescaled on the way
 * out. During play, GetNextAttackType picks an attack type by weighted random choice over the
 * entries' current probabilities, then shifts the weights so that entries of types not picked grow
 * more likely with each draw. ResetProbabilities puts every entry back to the weight read from
 * XML.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

public class AttackWave
{

	#region Attributes
	private float _speed;
	private float _tempo;
	/// <summary>
	/// Interval read from bombs_time; the BombsTime getter scales it by the game speed multiplier.
	/// </summary>
	private float _bombsTime;
	private float _bombsMin;
	private float _bombsMax;
	private float _waveDuration;
	/// <summary>
	/// Rates for holes, walls and safe spaces are stored as read, on a 0 to 100 scale; the getters
	/// divide them by 100.
	/// </summary>
	private float _holesPercentage;
	private float _wallsPercentage;
	private float _safeSpacesPercentage;
	private LoopTag _loopReference = LoopTag.None;
	private Characters.CharacterType _characterType;
	private Rays.CoinValues _coinsType;
	private bool _isTutorial;
	private string _message;
	private bool _disableTutorial;
	private bool _isLoop;
	private bool _showShieldPurchase;
	/// <summary>
	/// Stays -1 when the tag has no analytics_step attribute.
	/// </summary>
	private int _analyticsStep;
	private string _analyticsStepName;

	/// <summary>
	/// Weighted attack entries whose probabilities change as attacks are drawn, so this list
	/// carries state from one GetNextAttackType call to the next.
	/// </summary>
	List<Attack> _attacks = new List<Attack>();

	public enum LoopTag { None, End, Init }

	// COINS VARIABLES
	public enum CoinsStatus
	{
		Forced,
		Random,
		Centered,
		Disabled,
		GemsRain,
		DragTutorial,
        BossReward
	};

    /// <summary>
    /// Used when the coins_status attribute is absent; GetCoinStatus also falls back to Random.
    /// </summary>
    private CoinsStatus _coinsWaveStatus = CoinsStatus.Random;
	#endregion

	#region Creation
	public AttackWave (XMLTag pData)
	{
		#region Reading Values

		_speed = pData.GetFloatAttribute ("speed");
		_tempo = pData.GetFloatAttribute ("tempo");
		_bombsTime = pData.GetFloatAttribute ("bombs_time");
		_bombsMin = pData.GetFloatAttribute ("bomb_min");
		_bombsMax = pData.GetFloatAttribute ("bomb_max");
		_waveDuration = pData.GetFloatAttribute ("wave_duration");
		// Only the exact string "true" sets the flag; any other text, including "True", leaves it
		// false.
		_isTutorial = (pData.GetStringAttribute ("is_tutorial") == "true");
		_holesPercentage = pData.GetFloatAttribute ("holes_rate");
		_wallsPercentage = pData.GetFloatAttribute ("walls_rate");
		_safeSpacesPercentage = pData.GetFloatAttribute("safespaces_rate");
		_disableTutorial = pData.GetStringAttribute ("disable_tutorial", "false") == "true";
		_isLoop = pData.GetStringAttribute ("is_loop", "false") == "true";
		_showShieldPurchase = pData.GetStringAttribute ("shield_purchase", "false") == "true";

		string coinValue = pData.GetStringAttribute ("coins_value", "None");
		_message = pData.GetStringAttribute ("message",string.Empty);
		// Enum-valued attributes are read as text and matched against the enum names by the helper
		// methods below.
		_coinsWaveStatus = GetCoinStatus (pData.GetStringAttribute ("coins_status", CoinsStatus.Random.ToString()));
		_loopReference = GetLoopTag (pData.GetStringAttribute ("loop_tag", LoopTag.None.ToString()));
		_analyticsStep = pData.GetIntAttribute ("analytics_step", -1);
		_analyticsStepName = pData.GetStringAttribute ("analytics_name", "None");

		// A coins_value that matches none of these names leaves _coinsType at its default enum
		// value.
		if( coinValue == Rays.CoinValues.HighValue.ToString() )
		{
			_coinsType = Rays.CoinValues.HighValue;
		}
		else if( coinValue == Rays.CoinValues.LowValue.ToString() )
		{
			_coinsType = Rays.CoinValues.LowValue;
		}
		else if( coinValue == Rays.CoinValues.MidValue.ToString() )
		{
			_coinsType = Rays.CoinValues.MidValue;
		}
		else if( coinValue == Rays.CoinValues.None.ToString() )
		{
			_coinsType = Rays.CoinValues.None;
		}
		else if( coinValue == Rays.CoinValues.VeryHighValue.ToString() )
		{
			_coinsType = Rays.CoinValues.VeryHighValue;
		}
		
		// A wave with no attack children keeps an empty list, so HasAttacks returns false and
		// GetNextAttackType can only return its Circles fallback.
		if (pData.ChildrenList.ContainsKey ("attack")) {
			List<XMLTag> attackList = pData.ChildrenList ["attack"];

			for (int j = 0; j < attackList.Count; j++) {
				_attacks.Add(new Attack(attackList[j]));
			}
		}

		#endregion
	}
	#endregion

	#region Getters
	public float Speed { get{ return _speed; } }
	public bool DisableTutorial { get{ return _disableTutorial; } }
	public Rays.CoinValues CoinsType { get{ return _coinsType; } }
	public bool IsLoop { get{ return _isLoop; } }
	public bool ShowShieldPurchase { get{ return _showShieldPurchase; } }
	public LoopTag LoopReference { get{ return _loopReference; } }
	public CoinsStatus CoinsWaveStatus{ get{ return _coinsWaveStatus; } }
	/// <summary>
	/// Dividing by the speed multiplier shortens the interval as speed rises, and the result never
	/// drops below 1: tempo 3 with a multiplier of 2 gives 1.5, while a multiplier of 4 gives 0.75,
	/// which is clamped to 1.
	/// </summary>
	public float Tempo { get{ return Mathf.Max (1f, _tempo * (1f / GameManager.SPEED_MULTIPLIER)); } }
	public string Message { get{return _message;} }
	/// <summary>
	/// Converts the 0 to 100 rate to a fraction, so a holes_rate of 25 gives 0.25.
	/// </summary>
	public float HolesPercentage { get{ return _holesPercentage / 100f; } }
	public float WallsPercentage { get{ return _wallsPercentage / 100f; } }
	public float SafeSpacesPercentage { get{ return _safeSpacesPercentage / 100f; } }
	/// <summary>
	/// Uses the same speed scaling and the same floor of 1 as Tempo.
	/// </summary>
	public float BombsTime { get{ return Mathf.Max (1f, _bombsTime * (1f / GameManager.SPEED_MULTIPLIER)); } }
	public float BombsMin { get{ return _bombsMin; } }
    public float BombsMax { get{ return _bombsMax; } }
	public float WaveDuration { get{ return _waveDuration; } }
	public bool IsTutorial { get{ return _isTutorial; } }
	public int AnalyticsStep { get{ return _analyticsStep; } }
	public string AnalyticsStepName { get { return _analyticsStepName; } }
	
	#endregion

	#region HelpersFunctions
	/// <summary>
	/// Maps a type name to the enum; an unmatched name, and also the text "Base", returns Base.
	/// </summary>
	Characters.CharacterType GetWaveCharacterType (string srtCharacterType)
	{
		if (srtCharacterType == Characters.CharacterType.Common.ToString ()) {
			return Characters.CharacterType.Common;
		}
		else if (srtCharacterType == Characters.CharacterType.Rare.ToString ()) {
			return Characters.CharacterType.Rare;
		}
		else if (srtCharacterType == Characters.CharacterType.Epic.ToString ()) {
			return Characters.CharacterType.Epic;
		}
		else if (srtCharacterType == Characters.CharacterType.Legendary.ToString ()) {
			return Characters.CharacterType.Legendary;
		}
		else if (srtCharacterType == Characters.CharacterType.Master.ToString ()) {
			return Characters.CharacterType.Master;
		}

	//default one
		return Characters.CharacterType.Base;
	}

	/// <summary>
	/// Matches exact enum names; any other string, including "Random" and "BossReward", yields
	/// Random.
	/// </summary>
	CoinsStatus GetCoinStatus(string pStatus)
	{
		if (pStatus == CoinsStatus.Centered.ToString ()) 
		{
			return CoinsStatus.Centered;
		} 
		else if (pStatus == CoinsStatus.Disabled.ToString ()) 
		{
			return CoinsStatus.Disabled;
		}
		else if (pStatus == CoinsStatus.Forced.ToString ()) 
		{
			return CoinsStatus.Forced;
		}
		else if (pStatus == CoinsStatus.GemsRain.ToString ()) 
		{
			return CoinsStatus.GemsRain;
		}
		else if (pStatus == CoinsStatus.DragTutorial.ToString ())
		{
			return CoinsStatus.DragTutorial;
		}
		//default
		return CoinsStatus.Random;
	}

	/// <summary>
	/// Unknown text maps to None, the same result as an absent loop_tag.
	/// </summary>
	LoopTag GetLoopTag(string pLoopTag)
	{
		if (pLoopTag == LoopTag.None.ToString ()) 
		{
			return LoopTag.None;
		}
		else if (pLoopTag == LoopTag.Init.ToString ()) 
		{
			return LoopTag.Init;
		}
		else if (pLoopTag == LoopTag.End.ToString ()) 
		{
			return LoopTag.End;
		}	

		//default
		return LoopTag.None;
	}

	public bool HasAttacks()
	{
		return _attacks.Count > 0;
	}

	/// <summary>
	/// Roulette-wheel selection: the draw lands in the slot of the first entry whose running total
	/// exceeds it. With weights 10 and 30 the total is 40. A draw of 25 skips the first slot,
	/// because 25 is not below 10, and lands in the second, because 25 is below 40. That entry is
	/// reset to its base weight and the first entry rises from 10 to 15.
	/// </summary>
	public Rays.AttackType GetNextAttackType()
	{
		float maxProbability = 0;
		Rays.AttackType result = Rays.AttackType.Circles;
		
		for(int i = 0; i < _attacks.Count; i++)
		{
			maxProbability += _attacks[i].Probability;
		}
		
		float sum = 0;
		// Unity's float Random.Range can return the maximum itself, and with an empty list or
		// all-zero weights both bounds are 0; in these cases no slot matches.
		float val = Random.Range(sum, maxProbability);
		bool repeated = false;
		
		for(int i = 0; i < _attacks.Count; i++)
		{		
			if(val < sum + _attacks[i].Probability)
			{
				result = _attacks[i].Type;
				_attacks[i].ResetProbability();
				repeated = true;
				break;
			}
			
			sum += _attacks[i].Probability;
		}
		
		// Every entry whose type differs from the result gains 5; other entries sharing the picked
		// type keep their current weight, neither reset nor raised.
		for(int i = 0; i < _attacks.Count; i++)
		{		
			if(_attacks[i].Type != result)
			{
				_attacks[i].IncrementeProbability(5);	
			}		
		}
		
		// No slot matched, so result is still the Circles default and no weight was reset.
		if (!repeated)
		{
			Debug.LogWarning ("Could not find a proper attack");
		}
		
		return result;
	}
	
	/// <summary>
	/// Restores each entry's weight to its XML value, undoing the growth from earlier draws.
	/// </summary>
	public void ResetProbabilities()
	{
		for(int i = 0; i < _attacks.Count; i++)
		{		
			_attacks[i].ResetProbability();
		}
	}
	#endregion

}

/// <summary>
/// One weighted attack option read from an attack tag: its type, plus a probability that
/// GetNextAttackType resets and increments.
/// </summary>
public class Attack
{
	public Attack(XMLTag pData)
	{
		_probability = pData.GetFloatAttribute("probability");
		
		// Kept so that ResetProbability can undo the increments.
		_baseProbability = _probability;
		
		string type = pData.GetStringAttribute("attack_type");
		
		// An unmatched attack_type leaves _type at the enum's default value.
		if(type == Rays.AttackType.Circles.ToString())
		{
			_type = Rays.AttackType.Circles;
		}
		else if(type == Rays.AttackType.Crossed.ToString())
		{
			_type = Rays.AttackType.Crossed;
		}
		else if(type == Rays.AttackType.Horizontals.ToString())
		{
			_type = Rays.AttackType.Horizontals;	
		}
		else if(type == Rays.AttackType.Verticals.ToString())
		{	
			_type = Rays.AttackType.Verticals;
		}
		else if (type == Rays.AttackType.HorizontalEnemy.ToString()) {
			_type = Rays.AttackType.HorizontalEnemy;
		}
		else if (type == Rays.AttackType.VerticalEnemy.ToString()) {
			_type = Rays.AttackType.VerticalEnemy;
		}
		else if (type == Rays.AttackType.CrossedEnemy.ToString()) {
			_type = Rays.AttackType.CrossedEnemy;
		}
		else if (type == Rays.AttackType.CircleEnemy.ToString()) {
			_type = Rays.AttackType.CircleEnemy;
		}
	}
	
	private Rays.AttackType _type;
	private float _probability;
	private float _baseProbability;
	
	public Rays.AttackType Type
	{
		get{ return _type;}
	}
	
	public float Probability
	{
		get{ return _probability;}
	}
	
	public void ResetProbability()
	{
		_probability = _baseProbability;
	}
	
	public void IncrementeProbability(float pIncrement)
	{
		_probability += pIncrement;
	}
	
}
