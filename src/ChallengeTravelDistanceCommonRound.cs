/*
 * Round challenge that counts only distance traveled by Common characters. Each TraveledDistance
 * message with CharacterType.Common adds its float to _trackedFloatValueSoFar and runs Evaluate
 * again, and messages for any other character type are ignored.
 */
using Characters;

public class ChallengeTravelDistanceCommonRound : BaseChallengeRound
{
    protected override void Initialize()
    {
        _disableRegularEvent = true;
        _usefloatValue = true;
        Messenger.AddListener<float, CharacterType>(DodgeEventType.TraveledDistance, TrackedValueEventExecuted);
        base.Initialize();
    }

    protected override DodgeEventType GetTrackedValueEventType()
    {
        return DodgeEventType.TraveledDistance;
    }

    private void TrackedValueEventExecuted(float pDistance, CharacterType pCharacterType)
    {
        if (pCharacterType == CharacterType.Common)
        {
            _trackedFloatValueSoFar += pDistance;
            Evaluate();
        }
    }
}
