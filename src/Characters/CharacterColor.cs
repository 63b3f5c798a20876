/*
 * Character colours, with None as the zero default ahead of Red, Blue and Green.
 */
namespace Characters {

    public enum CharacterColor {
        None = 0,
        Red,
        Blue,
        Green
    }
}
