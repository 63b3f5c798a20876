/*
 * Character tiers numbered 0 to 5; Disintegrated implicitly takes 6.
 */
namespace Characters {

    public enum CharacterType {
        Base = 0,
        Common = 1,
        Rare = 2,
        Epic = 3,
        Legendary = 4,
        Master = 5,
        Disintegrated
    }
}
