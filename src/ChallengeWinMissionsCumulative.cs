/// <summary>
/// Cumulative challenge that counts WonMission events, with a period added to the end of the base
/// simple description.
/// </summary>
public class ChallengeWinMissionsCumulative : BaseChallengeCumulative
{
    protected override DodgeEventType GetTrackedValueEventType()
    {
        return DodgeEventType.WonMission;
    }

    protected override string GetSimpleDescriptionString()
    {
        return base.GetSimpleDescriptionString() + ".";
    }
}
