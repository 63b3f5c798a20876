namespace Rays
{
    // None is 0 (GameData turns None into MissionStarter); the six first values are indexed by int (KeyElement, MissionFillBadge; MissionUnlockedPopup uses value - 1).
    public enum GameMode
    {
        None,
        Endless,
        MissionStarter,
        MissionEasy,
        MissionMedium,
        MissionHard,
        Ingame,
        Boss,
        Classic,
        Normal,
        STATIC
    }
}
