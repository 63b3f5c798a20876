// How a run ended, passed to GameManager's analytics.
public enum EndingType
{
    NormalEndlessDeath,
    ExitToMainMenu,
    MissionSuccess
}
