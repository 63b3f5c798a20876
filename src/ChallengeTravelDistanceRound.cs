/*
 * Round challenge that counts distance from every character type. Each TraveledDistance message
 * adds to _trackedFloatValueSoFar and triggers Evaluate, and the listener is registered before
 * base.Initialize runs.
 */
using Characters;

public class ChallengeTravelDistanceRound : BaseChallengeRound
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
        _trackedFloatValueSoFar += pDistance;
        Evaluate();
    }
}
