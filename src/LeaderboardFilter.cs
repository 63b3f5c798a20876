// All is LeaderboardsScreen's default filter.
public enum LeaderboardFilter
{
    All,
    Friends
}
