/// <summary>
/// Banner placement, top or bottom, numbered from 1 rather than 0.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
