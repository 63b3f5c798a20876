namespace Rays
{
    // Only Border is named by the code.
    public enum GapType
    {
        Border
    }
}
