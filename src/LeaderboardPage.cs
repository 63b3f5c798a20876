/*
 * Holds references to two leaderboard components and a container, with a LoadLeaderboards entry
 * taking an id, panel type and filter.
 */
using UnityEngine;
using Rays;


public class LeaderboardPage : MonoBehaviour
{
    [SerializeField]
    private LeaderboardComponent _allComponent;

    [SerializeField]
    private LeaderboardComponent _meComponent;

    [SerializeField]
    private GameObject _meContainer;

    public void LoadLeaderboards(string pLeaderboardId, LeaderboardPanelType pPanelType, LeaderboardFilter pFilter)
    {
    }
}
