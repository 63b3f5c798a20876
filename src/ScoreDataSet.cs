using UnityEngine;
using Rays;

/// <summary>
/// Per-type score tables. Every array is indexed by (int)ScoreType, so entries must stay in enum
/// order and each must hold Count items.
/// </summary>
public class ScoreDataSet : ScriptableObject
{
	public enum ScoreType
	{
		//Passive
		MeterTravelled,
		/// <summary>
		/// Milestone1..Milestone5 must stay consecutive, starting at value 1. GetMilestoneDistance
		/// and ScoreManager both step through them by adding an offset to Milestone1.
		/// </summary>
		Milestone1,
		Milestone2,
		Milestone3,
		Milestone4, 
		Milestone5,
		CoinType1,
		CoinType2,
		CoinType3,
		CoinType4,

		//Complex
		CloseOne,
		CubitizillaSmash,
		Singed1,
		Singed2,
		Singed3,
		Singed4,
		RiskyMove,
		Powerup,

		/// <summary>
		/// Count sizes every per-type array, so it must remain the last member.
		/// </summary>
		Count
	}

	[SerializeField]
	public int[] scoreAmounts = new int[(int)ScoreType.Count] 
	{
		100,	//MeterTravelled, 
		1000,	//Meter 100, 
		2000,	//Meter 200, 	
		3000,	//Meter 300, 
		4000,	//Meter 400, 
		5000,	//Meter 500, 	
		100,	//CoinType1, 
		200,	//CoinType2, 
		300,	//CoinType3, 
		400,	//CoinType4,
		2500,	//CloseOne,		
		500,	//CubitizillaSmash,	
		250,	//Singed1,
		500,	//Singed2,
		750,	//Singed3,
		1000,	//Singed4,
		50,		//RiskyMove,
		0,		//Powerup
	};
	
	/// <summary>
	/// Amount added to the running multiplier for each event. Zero leaves it alone. For example,
	/// CloseOne at 1.0 gives 1.8.
	/// </summary>
	[SerializeField]
	public float[] scoreMultipliers = new float[(int)ScoreType.Count] 
	{
		0f, 	//MeterTravelled
		0f, 	//Milestone1,
		0f, 	//Milestone2,
		0f, 	//Milestone3,
		0f, 	//Milestone4, 
		0f, 	//Milestone5,
		0f, 	//Coin1
		0f, 	//Coin2
		0f, 	//Coin3
		0f, 	//Coin4,
		0.8f, 	//CloseOne	
		0f, 	//CubitizillaSmash
		0.1f, 	//Singed1
		0.1f, 	//Singed2
		0.1f, 	//Singed3
		0.1f, 	//Singed4
		0.1f, 	//RiskyMove
		0f,	//Power
	
	};
	
	/// <summary>
	/// true re-arms the multiplier decay timer, but only while the multiplier is above 1.
	/// </summary>
	[SerializeField]
	public bool[] resetsTime = new bool[(int)ScoreType.Count] 
	{
		false, 		//MeterTravelled
		false, 		//Milestone1,
		false, 		//Milestone2,
		false, 		//Milestone3,
		false, 		//Milestone4, 
		false, 		//Milestone5,
		false, 		//Coin1
		false, 		//Coin2
		false, 		//Coin3
		false, 		//Coin4,
		true, 		//CloseOne	
		false, 		//CubitizillaSmash
		true,		//Singed1
		true,		//Singed2
		true,		//Singed3
		true,		//Singed4
		true,		//RiskyMove
		false,		//Power
	
	};
	
	/// <summary>
	/// Seconds the decay countdown is held. Overlapping holds keep the longer one, not the sum.
	/// </summary>
	[SerializeField]
	public float[] pauseTime = new float[(int)ScoreType.Count] 
	{
		0f, 	//MeterTravelled
		2f, 	//Milestone1,
		2f, 	//Milestone2,
		2f, 	//Milestone3,
		2f, 	//Milestone4, 
		2f, 	//Milestone5,
		0f, 	//Coin1
		0f, 	//Coin2
		0f, 	//Coin3
		0f, 	//Coin4,
		2f, 	//CloseOne	
		2f, 	//CubitizillaSmash
		2f, 	//Singed1
		2f, 	//Singed2
		2f, 	//Singed3
		2f, 	//Singed4
		0f, 	//RiskyMove
		2f,		//Power
	
	};
	
	/// <summary>
	/// Seconds added back to the remaining decay time.
	/// </summary>
	[SerializeField]
	public float[] cooldownRecovery = new float[(int)ScoreType.Count] 
	{
		0f, 	//MeterTravelled
		0f, 	//Milestone1,
		0f, 	//Milestone2,
		0f, 	//Milestone3,
		0f, 	//Milestone4, 
		0f, 	//Milestone5,
		0f, 	//Coin1
		0f, 	//Coin2
		0f, 	//Coin3
		0f, 	//Coin4,
		0f, 	//CloseOne	
		0f, 	//CubitizillaSmash
		0f, 	//Singed1
		0f, 	//Singed2
		0f, 	//Singed3
		0f, 	//Singed4
		0.2f, 	//RiskyMove
		0f,		//Power
	
	};
	
	[SerializeField]
	public int[] milestoneDistances = new int[5] 
	{
		100,
		200,
		300,
		400,
		500
	};
	
	public int GetScoreAmount(ScoreType pScoreType)
	{
		return scoreAmounts[(int)pScoreType];
	}
	
	public float GetScoreMultiplier(ScoreType pScoreType)
	{
		return scoreMultipliers[(int)pScoreType];
	}
	
	public bool GetResetsTime(ScoreType pScoreType)
	{
		return resetsTime[(int)pScoreType];
	}
	
	public float GetPauseTime(ScoreType pScoreType)
	{
		return pauseTime[(int)pScoreType];
	}
	
	
	public float GetCooldownRecoveryTime(ScoreType pScoreType)
	{
		return cooldownRecovery[(int)pScoreType];
	}
	
	/// <summary>
	/// Returns -1 for any type that is not a milestone. Milestone3 (value 3) reads index 2, which
	/// is 300.
	/// </summary>
	public int GetMilestoneDistance(ScoreType pMilestoneType)
	{
		if ((int)pMilestoneType < 1 || (int)pMilestoneType > 5)
		{
			return -1;
		}
		int milestoneIndex = (int)pMilestoneType - 1;
		return milestoneDistances[milestoneIndex];
	}
}
