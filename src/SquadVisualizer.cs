/*
 * Scene singleton that mirrors the saved squad slots onto the slot widgets and moves the selection
 * along as characters fall. InitialSetup reads each slot from GameData and shows it empty unless
 * it is unlocked, busy and holds a character id. It selects the first alive character and stores
 * that slot's index. UpdateSquadStatus then moves the index forward by one and marks every
 * occupied slot before it as dead.
 */
using Characters;
using UnityEngine;

public class SquadVisualizer : MonoBehaviour {

    private static SquadVisualizer _instance;

    public static SquadVisualizer Instance { get { return _instance; } }

    [SerializeField]
    private SingleSquadMemberVisualization[] squadMembers;

    [SerializeField]
    private GameObject _parentContainer;

    private int _currentCharacter;

    void Awake ()
    {
        if(_instance != null && _instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        _instance = this;

        _parentContainer.SetActive(true);
	}

    public void InitialSetup ()
    {
        bool hasFoundFirstAlive = false;

        // If no character is alive, the index stays 0 and no slot is shown as selected.
        _currentCharacter = 0;

        for (int i = 0; i < squadMembers.Length; i++)
        {
            // SquadSlots needs at least as many entries as squadMembers, and each CurrentCharacter
            // id used here must be a key in CharacterAliveDatas, or the lookup throws.
            var squadSlot = GameData.currentGameData.SquadSlots[i];
            // A slot counts as filled when it was purchased, rented or force-enabled and is also
            // busy.
            var _hasCharacter = (squadSlot.WasPurchased || squadSlot.WasRented || squadSlot.WasForceEnabled) && squadSlot.IsBusy;
            if (_hasCharacter && squadSlot.CurrentCharacter != string.Empty)
            {
                var character = GameData.currentGameData.CharacterAliveDatas[squadSlot.CurrentCharacter];

                if (character.IsAlive && !hasFoundFirstAlive)
                {
                    squadMembers[i].UpdateSquadMemberVisualization(squadSlot.CurrentCharacter, character.IsAlive, true);
                    hasFoundFirstAlive = true;
                    _currentCharacter = i;
                }
                else
                {
                    squadMembers[i].UpdateSquadMemberVisualization(squadSlot.CurrentCharacter, character.IsAlive, false);
                }

            }
            else
            {
                squadMembers[i].SetInactive();
            }
        }
    }

    private void RefreshSquadStatus()
    {
        // Example: with slots 0 to 2 filled and 0 selected, one call selects slot 1 and marks slot
        // 0 dead. Slots past the index are left as they are, and empty slots are skipped even at
        // the index.
        _currentCharacter++;
           
        for (int i = 0; i < squadMembers.Length; i++)
        {
            if(squadMembers[i].HasACharacter)
            {
                // Assumes the selected slot matches the index; InitialSetup sets _currentCharacter
                // to the first-alive slot it selects.
                if (_currentCharacter == i)
                {
                    squadMembers[i].SelectCharacter();
                }
                else if(i < _currentCharacter)
                {
                    squadMembers[i].KillCharacter();
                }
            }
        }
    }

    public void UpdateSquadStatus()
    {
        RefreshSquadStatus();
    }
}
