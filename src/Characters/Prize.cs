/*
 * Holds one prize entry, a PrizeType with a probability weight, built either from the enum or from
 * a lowercase name. GetPrizeFromString maps "common", "rare", "epic", "coins" and "gems"; matching
 * is exact and case-sensitive, so any other text, such as "Epic", falls back to Coins.
 */
using System;
using UnityEngine;

namespace Characters
{	
	[Serializable]
	public class Prize 
	{
		
		//	CONSTRUCTOR
		public Prize(PrizeType pType, float pProbability)
		{
			_type = pType;
			_probability = pProbability;
		}
		
		public Prize(string pType, float pProbability)
		{
			_type = GetPrizeFromString(pType);	
			_probability = pProbability;
		}

		//	MEMBERS
		private PrizeType _type;
		private float _probability;
		
		//	GETTERS	
		public float Probability { get { return _probability; } }	
		public PrizeType Type { get { return _type; } }	
		
		public static PrizeType GetPrizeFromString(string pStringPrize)
		{
			if( pStringPrize == "common" )
			{
				return PrizeType.CharacteterCommon;
			}
			else if( pStringPrize == "rare" )
			{
				return PrizeType.CharacterRare;
			}
			else if( pStringPrize == "epic" )
			{
				return PrizeType.CharacterEpic;
			}
			else if( pStringPrize == "coins" )
			{
				return PrizeType.Coins;
			}
			else if( pStringPrize == "gems" )
			{
				return PrizeType.Gems;
			}
			
			return PrizeType.Coins;
		}
	}
}
