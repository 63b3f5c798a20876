// None (0) is CharacterData's default: no pitch mixer.
public enum PitchType
{
    None,
    Faster,
    Amp
}
