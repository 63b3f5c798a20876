/*
 * Counts the mission modes that are already unlocked and shows that count on a badge, or a bare
 * badge when no mission is unlocked but one could be bought with coins. UpdateNotification resets
 * the count, runs VerifyMission for each of the four mission modes, and then sets the counter text
 * and the visibility of the badge. VerifyMission uses VerifyOpenMission for the unlocked flags
 * stored in the current game data, and IsGameModeLocked to check whether the player owns a
 * character of the tier that mode needs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionsNotificationIcon : MonoBehaviour
{
    /// <summary>
    /// Static, so one value covers every instance; it only decides whether the bare badge shows
    /// when nothing is unlocked but something is affordable.
    /// </summary>
    public static bool showNotification = true;
    [SerializeField] private Text _counter;
    [SerializeField] private GameObject _parent;
    /// <summary>
    /// Rebuilt from zero on each UpdateNotification call, so repeated calls do not add up.
    /// </summary>
    private int _missionOpen = 0;

    /// <summary>
    /// Returns true for an unlocked mission, and only that case adds to the count, or for a mission
    /// that can be unlocked and whose price the coin balance covers.
    /// </summary>
    private bool VerifyMission(Rays.GameMode pMode, Monetization.SkuItemType pMissionSku)
    {
        if (VerifyOpenMission(pMode))
        {
            _missionOpen++;
            return true;
        }
        else
        {
            // The item cost is looked up from the mission's SKU and checked against coins only, so
            // a mode that is affordable but still locked by character tier stays false.
            if (!IsGameModeLocked(pMode) && Monetization.InventoryController.Instance.CanAfford(Monetization.InventoryController.Instance.GetItemCost(pMissionSku), Monetization.InventoryItemType.Coins))
            {
                return true;
            }
        }

        return false;
    }

    private bool VerifyOpenMission(Rays.GameMode pMode)
    {
        if (pMode == Rays.GameMode.MissionStarter && GameData.currentGameData.StarterMissionUnlocked)
        {
            return true;
        }
        else if (pMode == Rays.GameMode.MissionEasy && GameData.currentGameData.DesertMissionUnlocked)
        {
            return true;
        }
        else if (pMode == Rays.GameMode.MissionMedium && GameData.currentGameData.SnowMissionUnlocked)
        {
            return true;
        }
        else if (pMode == Rays.GameMode.MissionHard && GameData.currentGameData.LavaMissionUnlocked)
        {
            return true;
        }

        return false;
    }

    public void UpdateNotification()
    {
        _missionOpen = 0;

        bool show = VerifyMission(Rays.GameMode.MissionStarter, Monetization.SkuItemType.StarterMission);
        // The call comes before "|| show" so that short-circuiting never skips a mode; each mode
        // must be checked to count its unlocked mission.
        show = VerifyMission(Rays.GameMode.MissionEasy, Monetization.SkuItemType.EasyMission) || show;
        show = VerifyMission(Rays.GameMode.MissionMedium, Monetization.SkuItemType.MidMission) || show;
        show = VerifyMission(Rays.GameMode.MissionHard, Monetization.SkuItemType.HardMission) || show;

        if (show)
        {
            // With the starter and snow missions unlocked, the count is 2, and the badge shows "2"
            // whatever showNotification holds.
            if(_missionOpen > 0)
            {
                _counter.text = _missionOpen.ToString();
                _counter.gameObject.SetActive(true);
                _parent.SetActive(true);
            }
            else
            {
                _counter.gameObject.SetActive(false);
                if (showNotification)
                {
                    _parent.SetActive(true);
                }
                else
                {
                    _parent.SetActive(false);
                }

            }
        }
        else
        {
            _parent.SetActive(false);
        }
    }

    /// <summary>
    /// Starter is never locked here, and any mode outside the four listed returns false. The other
    /// modes are locked while the player has no unlocked character of the matching type.
    /// </summary>
    private bool IsGameModeLocked(Rays.GameMode pData)
    {
        switch (pData)
        {
            case Rays.GameMode.MissionStarter:
                {
                    return false;
                }
            case Rays.GameMode.MissionEasy:
                {
                    return CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Common).Count == 0;
                }
            case Rays.GameMode.MissionMedium:
                {
                    return CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Rare).Count == 0;
                }
            case Rays.GameMode.MissionHard:
                {
                    // Hard counts as locked only when none of the Epic, Legendary or Master types
                    // has an unlocked character; one of any of them is enough to open it.
                    return CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Epic).Count == 0 && CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Legendary).Count == 0 && CharactersDataSet.Instance.GetCharacters(Characters.LockFilter.Unlocked, Characters.CharacterType.Master).Count == 0;
                }
        }

        return false;
    }
}
