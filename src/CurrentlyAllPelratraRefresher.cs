/*
 * Shows or hides its GameObject when its status is refreshed. The object stays active only when
 * every character of the configured tier is unlocked, as reported by the CharactersDataSet
 * singleton for Common, Rare, Epic, Legendary or Master. Any other configured type, such as Base,
 * always hides it.
 */
using UnityEngine;
using Characters;
public class CurrentlyAllPelratraRefresher : UIStatusRefresher 
{	
	[SerializeField] private CharacterType _characterType;
	
	public override void RefreshStatus ()
	{
		bool showContainer = false;
		if (_characterType == CharacterType.Common && CharactersDataSet.Instance.AllCommonCharactersUnlocked ()) {
			showContainer = true;
		}
		else if (_characterType == CharacterType.Rare && CharactersDataSet.Instance.AllRareCharactersUnlocked ()) {
			showContainer = true;
		}
		else if (_characterType == CharacterType.Epic && CharactersDataSet.Instance.AllEpicCharactersUnlocked ()) {
			showContainer = true;
		}
		else if (_characterType == CharacterType.Legendary && CharactersDataSet.Instance.AllLegendaryCharactersUnlocked ()) {
			showContainer = true;
		}
		else if (_characterType == CharacterType.Master && CharactersDataSet.Instance.AllMasterCharactersUnlocked ()) {
			showContainer = true;
		}
		
		gameObject.SetActive (showContainer);
	}
}
