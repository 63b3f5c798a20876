/*
 * Declares the character filter and appearance enums. The rarity, lock and colour filters each end
 * with an All value one past their last real member. Face gender and expression types are listed
 * with Default last, and screen filters start at None. PrizeType carries the Serializable
 * attribute so serializers accept it.
 */
using System;

namespace Characters {
    public enum TypeFilter {
        Base = 0,
        Common = 1,
        Rare = 2,
        Epic = 3,
        Legendary = 4,
        Master = 5,
        Specials = 6,
        All = 7
    }

    public enum LockFilter {
        Locked = 0,
        Unlocked = 1,
        All = 2
    }

    public enum ColorFilter {
        Red = 0,
        Blue = 1,
        Green = 2,
        All = 3
    }

    public enum FaceGender {
        Male = 0,
        Female = 1
    }

    public enum FaceType {
        Happy = 0,
        Excited = 1,
        HappyTongue = 2,
        Tongue = 3,
        Unexpressive = 4,
        NormalHappy = 5,
        Sad = 6,
        Mad = 7,
        Scared = 8,
        Worried = 9,
        EyesClosed = 10,
        Default = 11
    }

    public enum ScreenFilter {
        None = 0,
        CRT = 1,
        Sunset = 2,
        Instagram = 3
    }

    [Serializable]
    public enum PrizeType {
        CharacteterCommon = 0,
        CharacterRare = 1,
        CharacterEpic = 2,
        Coins = 3,
        Gems = 4
    }
}
