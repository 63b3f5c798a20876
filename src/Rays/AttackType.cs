namespace Rays
{
    // Wave XML attack_type names, in the order Attack parses them; Circles (0) is the fallback.
    public enum AttackType
    {
        Circles,
        Crossed,
        Horizontals,
        Verticals,
        HorizontalEnemy,
        VerticalEnemy,
        CrossedEnemy,
        CircleEnemy
    }
}
