/*
 * Cumulative challenge that adds every TraveledDistance message to the round total, whatever the
 * character type, and evaluates again after each one. Its listener is added only after
 * base.Initialize has run.
 */
using Characters;

public class ChallengeTravelDistanceCumulative : BaseChallengeCumulative
{
    protected override void Initialize()
    {
        _disableRegularEvent = true;
        _useFloatValue = true;
        base.Initialize();
        Messenger.AddListener<float, CharacterType>(DodgeEventType.TraveledDistance, RefreshDistanceEventExecuted);
    }

    protected override DodgeEventType GetTrackedValueEventType()
    {
        return DodgeEventType.GrabbedCoin;
    }

    private void RefreshDistanceEventExecuted(float pDistance, CharacterType pCharacterType)
    {
        _trackedFloatValueRound += pDistance;
        Evaluate();
    }
}
