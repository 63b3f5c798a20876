/*
 * Shows its GameObject only when PlayerPrefs holds 1 under a per-type key, such as
 * DIAMOND_COLLECTED_REWARD_RARE for Rare.
 */
using System;
using UnityEngine;
using Characters;

public class ObtainedPelratraBonusRefresher : UIStatusRefresher 
{	

	[SerializeField] private CharacterType _characterType;
	
	public override void RefreshStatus ()
	{
		string id = "DIAMOND_COLLECTED_REWARD_" + _characterType.ToString().ToUpper();
		bool showContainer = PlayerPrefs.GetInt (id, 0) == 1;
		gameObject.SetActive (showContainer);
	}

}
