/*
 * Cumulative challenge that counts only distance traveled by Epic characters. The TraveledDistance
 * listener, added after base.Initialize, adds each matching distance to _trackedFloatValueRound
 * and calls Evaluate, and messages for other character types are dropped.
 */
using Characters;

public class ChallengeTravelDistanceEpicCumulative : BaseChallengeCumulative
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
        if (pCharacterType == CharacterType.Epic)
        {
            _trackedFloatValueRound += pDistance;
            Evaluate();
        }
    }
}
