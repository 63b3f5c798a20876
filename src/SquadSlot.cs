/*
 * Serializable state of one squad slot: whether it can be used (rented, purchased or
 * force-enabled) and which character, if any, occupies it. An empty slot holds an empty character
 * id with _isBusy false. AssignCharacter and ClearCharacter switch between the two states, and
 * Clear also drops the rental. CurrentCharacterName looks the id up in CharactersDataSet and falls
 * back to "None".
 */
using System;

using UnityEngine;

using Monetization;
using Characters;

[Serializable]
public class SquadSlot
{
    bool _forceEnable = false;

    bool _wasPurchased;
    bool _wasRented;
    
    bool _isBusy;
    string _characterId;

    
    public SquadSlot()
    {
        // Clear sets the empty state and drops the rental; purchase and force-enable are reset
        // separately below.
        Clear();

        _wasPurchased = false;
        _forceEnable = false;
    }

    public bool IsBusy
    {
        get
        {
            return _isBusy;
        }
    }

    public bool WasForceEnabled { get { return _forceEnable; } set { _forceEnable = value; } }

    public bool WasPurchased { get { return _wasPurchased; } set { _wasPurchased = value; } }
    public bool WasRented { get { return _wasRented; } set { _wasRented = value; } }

    public bool IsAvailable
    {
        get
        {
            return this._wasRented || _wasPurchased || _forceEnable;
        }
    }

    public bool IsAvailableForCharacter
    {
        get
        {
            // The slot counts as free only with the empty id that Clear and ClearCharacter set.
            return (this._wasRented || _wasPurchased || _forceEnable) && this._characterId == String.Empty;
        }
    }

    public string CurrentCharacter
    {
        get
        {
            return _characterId;
        }
    }

    public string CurrentCharacterName
    {
        get
        {
            CharacterData character = CharactersDataSet.Instance.GetCharacter(_characterId);
            string value = string.Empty;
            
            if(character == null)
            {
                value = "None";
            }
            else
            {
                value = character.displayName;
            }

            return value;
        }
    }

    public void Clear()
    {
        _isBusy = false;
        _characterId = String.Empty;
        _wasRented = false;
    }

    public void ClearCharacter()
    {
        _isBusy = false;
        _characterId = String.Empty;
    }

    public void AssignCharacter(string pCharacterId)
    {
        _characterId = pCharacterId;
        _isBusy = true;
    }

    public void Rent()
    {
        _wasRented = true;
    }

    
    /// <summary>
    /// Finds this slot in the game data's list by reference; the last match wins, and -1 means it
    /// is not in the list.
    /// </summary>
    Int32 GetSquadSlotId()
    {
        Int32 value = -1;
        for (Int32 i = 0; i < GameData.currentGameData.SquadSlots.Count; i++)
        {
            if(GameData.currentGameData.SquadSlots[i] == this)
            {
                value = i;
            }
        }
        return value;
    }
}
