// None (0) is CharacterData's default: no banner.
public enum BannerType
{
    None,
    Red,
    Green,
    Blue
}
