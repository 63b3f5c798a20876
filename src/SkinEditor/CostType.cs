namespace SkinEditor
{
    // Serialized on Skin; the code names no value of it.
    public enum CostType
    {
    }
}
