/*
 * Tints a badge for one mission mode, white when the mode is playable and the disable colour when
 * it is not, and tells the caller whether it is playable. A mode qualifies when the balance covers
 * its cost or it is already unlocked, and, except for the starter mode, when GameData reports
 * characters available to fill for its tier. NewMissionLoader calls Init on each badge with a coin
 * balance.
 */
using UnityEngine;
using UnityEngine.UI;
using Rays;

public class MissionLoaderBadge : MonoBehaviour
{
    [SerializeField]
    private GameMode _gameMode;
    [SerializeField]
    private Color _disableColor;
    private Image _image;

    /// <summary>
    /// UpdateImage depends on this lookup, so Init has to run after Awake.
    /// </summary>
    private void Awake()
    {
        _image = GetComponent<Image>();
    }

    /// <summary>
    /// Same mode-to-flag mapping as MissionLoader.IsMissionUnlocked; any other mode is closed.
    /// </summary>
    public bool IsMissionOpen(GameMode pGameMode)
    {
        if (pGameMode == GameMode.MissionStarter)
            return GameData.currentGameData.StarterMissionUnlocked;
        else if (pGameMode == GameMode.MissionEasy)
            return GameData.currentGameData.DesertMissionUnlocked;
        else if (pGameMode == GameMode.MissionMedium)
            return GameData.currentGameData.SnowMissionUnlocked;
        else if (pGameMode == GameMode.MissionHard)
            return GameData.currentGameData.LavaMissionUnlocked;
        else
            return false;
    }

    /// <summary>
    /// Example: with a cost of 500, a balance of 300 and no unlock, the badge turns grey and Init
    /// returns false. With 600 coins on the easy mode and Common characters available to fill, it
    /// turns white and returns true.
    /// </summary>
    public bool Init(int pCurrentBalance)
    {
        var total = Characters.CharacterData.GetMissionCost(_gameMode);
        if (pCurrentBalance >= total || IsMissionOpen(_gameMode))
        {
            if (_gameMode == GameMode.MissionStarter)
            {
                UpdateImage(true);
                return true;
            }
            else if (_gameMode == GameMode.MissionEasy)
            {
                if (GameData.currentGameData.IsGameModeAvailableToFill(Characters.CharacterType.Common))
                {
                    UpdateImage(true);
                    return true;
                }
                else
                {
                    UpdateImage(false);
                }
            }
            else if (_gameMode == GameMode.MissionMedium)
            {
                if (GameData.currentGameData.IsGameModeAvailableToFill(Characters.CharacterType.Rare))
                {
                    UpdateImage(true);
                    return true;
                }
                else
                {
                    UpdateImage(false);
                }
            }
            else if (_gameMode == GameMode.MissionHard)
            {
                // The hard mode accepts any of the three top tiers, matching its lock rule in
                // MissionLoader.
                if (GameData.currentGameData.IsGameModeAvailableToFill(Characters.CharacterType.Epic) || GameData.currentGameData.IsGameModeAvailableToFill(Characters.CharacterType.Legendary) || GameData.currentGameData.IsGameModeAvailableToFill(Characters.CharacterType.Master))
                {
                    UpdateImage(true);
                    return true;
                }
                else
                {
                    UpdateImage(false);
                }
            }
            else
            {
                UpdateImage(false);
            }
        }
        else
        {
            UpdateImage(false);
        }

        return false;
    }

    private void UpdateImage(bool pValue)
    {
        if (pValue)
        {
            _image.color = Color.white;
        }
        else
        {
            _image.color = _disableColor;
        }
    }
}
