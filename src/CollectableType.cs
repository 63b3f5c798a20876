// Serialized on Collectable; the code names no value of it.
public enum CollectableType
{
}
