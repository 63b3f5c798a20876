/// <summary>
/// Values start at 1, so default of this enum (0) names no member.
/// </summary>
public enum IronSourceBannerSize
{
    BANNER = 1, // 320 x 50 
    LARGE_BANNER = 2, //320 x 90 
    RECTANGLE_BANNER = 3,  // 300 x 250 
    TABLET_BANNER = 4  // 728 x 90 
}
