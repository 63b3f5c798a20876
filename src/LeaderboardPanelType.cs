// Global is LeaderboardsScreen's default panel.
public enum LeaderboardPanelType
{
    Global,
    Regional
}
