namespace Rays
{
    // The main mode (compared elsewhere as Normal and Ingame) is Endless. None is 0 (GameData turns None into MissionStarter); the six first values are indexed by int (KeyElement, MissionFillBadge; MissionUnlockedPopup uses value - 1).
    public enum GameMode
    {
        None,
        Endless,
        MissionStarter,
        MissionEasy,
        MissionMedium,
        MissionHard,
        Boss,
        Classic,
        STATIC
    }
}
