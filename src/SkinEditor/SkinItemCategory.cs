namespace SkinEditor
{
    // Serialized on SkinItem; the code names no value of it.
    public enum SkinItemCategory
    {
    }
}
