// None (0) is CharacterData's default: no banner. Guards is the banner that starts the guard roulette.
public enum BannerType
{
    None,
    Red,
    Green,
    Blue,
    Guards
}
