/*
 * Holds one playable character's catalogue data and gameplay tuning. The constructor parses the
 * type and colour text into enums, and Init then stores the fields and works out a display tint.
 * When data is missing, lookups return defaults: empty sound lists give fixed tracks, empty prefab
 * references give a default resource path, and missing banner text falls back to the localized
 * name. Prize entries load lazily through the Prizes property, from CharactersDataSet by id.
 * Static helpers map prize types, rarity tiers, filters and mission modes, and read mission costs
 * from InventoryController's item prices.
 */
using System.Collections.Generic;
using UnityEngine;
using Rays;
using Monetization;

namespace Characters
{
    /// <summary>
    /// Lets Unity serialize the public fields, so values stored on a serialized instance can take
    /// the place of the initializers below.
    /// </summary>
    [System.Serializable]
    public class CharacterData
    {
        /// <summary>
        /// Resource path that GetMenuPrefabReference and GetIngamePrefabReference return when the
        /// matching reference is exactly an empty string.
        /// </summary>
        private const string DEFAULT_CHARACTER_PATH = "Characters/character_default";

        public string id = default;
        public int numericalId = 0;
        public string displayName;

        public string menuImage = default;
        public Sprite menuSprite = default;
        public Sprite menuSpriteRevive = default;
        public CharacterType characterType;
        public string prefabReference = default;
        public string ingamePrefabReference = default;
        public string bannerTitleKey = default;
        public string bannerDescriptionKey = default;

        //Gameplay Fields
        public Color color = Color.white;
        public CharacterColor colorType = CharacterColor.None;

        public bool canStumpBombs = false;
        public bool canDestroyBushes = false;
        public bool alterSpeed = false;
        public bool alterMultiplierDecay = false;
        public float speedMultiplier = 1f;
        public PoolableObjectType preTeleportEffect = PoolableObjectType.None;
        public PoolableObjectType teleportEffect = PoolableObjectType.TeleportVFX;
        public PoolableObjectType trailEffect = PoolableObjectType.None;
        public PoolableObjectType idleEffect = PoolableObjectType.None;
        public PoolableObjectType singedEffect = PoolableObjectType.None;
        public PoolableObjectType closeOneEffect = PoolableObjectType.CloseOneEffect;
        public BannerType bannerType = BannerType.None;
        public ScreenFilter screenFilter = ScreenFilter.None;
        public bool alterAudioPitch = false;
        public PitchType pitchType = PitchType.None;
        public bool alterCoinMultiplier = false;
        public PowerupType multipliedPowerUp = PowerupType.None;
        public float coinsMultiplier = 1f;
        public bool desaturatesFloor = false;
        public bool actionOnCoinCollectionEnable = false;
        public BannerType actionOnCoinCollectionBanner = BannerType.None;
        public bool coinMagnetActive = false;
        public float multiplierDecay = 1f;
        public int actionCoinsRequirement = 100;
        public float magnetDistance = 1f;
        public bool multiplierTriggerEnabled = false;
        public BannerType multiplierTriggerBannerType = BannerType.None;
        public float multiplierTriggerThreshold = 10f;
        public bool randomAction = false;
        public BannerType randomActionBannerType = BannerType.None;
        public float minActionTime = 1f;
        public float maxActionTime = 10f;
        public bool hasGuardian = false;
        public string guardianId = string.Empty;
        //Teleporting Sounds
        public List<AudioTracks> teleportSounds = new List<AudioTracks>();
        public List<AudioTracks> singedSounds = new List<AudioTracks>();
        public List<AudioTracks> closeOneSounds = new List<AudioTracks>();

        public bool changeAmbientLight = false;
        public Color ambientLightColor = Color.black;


        //Character constructor
        public CharacterData(string pId, string pType, string pColorType, string pPrefabReference, string pIngamePrefabReference, string pMenuImage, string pDisplayuName)
        {
            // The type and colour strings are parsed before Init runs, so an unrecognized type
            // becomes Base and an unrecognized colour becomes None before the tint is derived from
            // them.
            Init(pId, FromStringToCharacterType(pType), FromStringToColor(pColorType), pPrefabReference, pIngamePrefabReference, pMenuImage, pDisplayuName);
        }

        public float GetCoinsMultiplier
        {
            get
            {
                // Clamps the multiplier from below at 1: a configured 0.5 yields 1 and 2.5 yields
                // 2.5. Through this property a character can raise coin gains but never lower
                // them.
                return Mathf.Max(1, coinsMultiplier);
            }
        }

        /// <summary>
        /// Filled on the first read of Prizes or by an explicit LoadPrizes call; later reloads
        /// reuse and clear this same list instance.
        /// </summary>
        private List<Prize> _prizes = default;
        public List<Prize> Prizes
        {
            get
            {
                // An empty list counts as not loaded, so a character whose data set entry has no
                // prizes calls LoadPrizes again on every read.
                if (_prizes == null || _prizes.Count == 0)
                {
                    LoadPrizes();
                }
                return _prizes;
            }
        }

        public string LocalizedDisplayName
        {
            get
            {
                // Without a localization manager, the raw display name is returned as is.
                if (LocalizationManager.Instance != null)
                {
                    // The translation key is the display name plus the suffix "Key", so a name
                    // "Foo" is looked up as "FooKey".
                    return LocalizationManager.Instance.GetTranslation(displayName + "Key");
                }
                return displayName;
            }
        }



        /// <summary>
        /// Picks uniformly among the configured tracks. The int overload of Random.Range excludes
        /// its upper bound, so with three entries the index is 0, 1 or 2.
        /// </summary>
        public AudioTracks GetTeleportSound()
        {
            // An empty list falls back to the generic movement track.
            if (teleportSounds.Count == 0)
            {
                return AudioTracks.CharacterMoved;
            }

            return teleportSounds[Random.Range(0, teleportSounds.Count)];
        }

        /// <summary>
        /// Uses the same selection as GetTeleportSound, drawing from singedSounds with CloseOne as
        /// the fallback track.
        /// </summary>
        public AudioTracks GetSignedSound()
        {
            if (singedSounds.Count == 0)
            {
                return AudioTracks.CloseOne;
            }

            return singedSounds[Random.Range(0, singedSounds.Count)];
        }

        /// <summary>
        /// Shares the CloseOne fallback with GetSignedSound when its own list is empty.
        /// </summary>
        public AudioTracks GetCloseOneSound()
        {
            if (closeOneSounds.Count == 0)
            {
                return AudioTracks.CloseOne;
            }

            return closeOneSounds[Random.Range(0, closeOneSounds.Count)];
        }

        public string GetBannerTitle()
        {
            string result = string.Empty;
            // A translation is only attempted for a non-empty key.
            if (bannerTitleKey != string.Empty)
            {
                result = LocalizationManager.Instance.GetTranslation(bannerTitleKey);
            }
            // Covers both an empty key and a translation that came back empty; either way the
            // banner title falls back to the localized character name.
            if (result == string.Empty)
            {
                result = LocalizedDisplayName;
            }
            return result;
        }

        public string GetBannerDescription()
        {
            // Unlike the title, the description has no fallback and stays empty when the key is
            // empty.
            string result = string.Empty;
            if (bannerDescriptionKey != string.Empty)
            {
                result = LocalizationManager.Instance.GetTranslation(bannerDescriptionKey);
            }
            return result;
        }


        /// <summary>
        /// Stores the identity fields, then chooses color. Only prefab references containing
        /// "default" get a computed tint; any other reference ends up white.
        /// </summary>
        private void Init(string pId, CharacterType pType, CharacterColor pColorType, string pPrefabReference, string pIngamePrefabReference, string pMenuImage, string pDisplayuName)
        {
            
            displayName = pDisplayuName;
            ingamePrefabReference = pIngamePrefabReference;
            prefabReference = pPrefabReference;
            id = pId;
            characterType = pType;
            menuImage = pMenuImage;
            colorType = pColorType;


            if (prefabReference.Contains("default"))
            {
                // Base, Master and the three coloured Legendary cases get fixed colours; every
                // other combination goes to the randomized branch below.
                if (pType == CharacterType.Base)
                {
                    color = Color.white;
                }
                else if (pType == CharacterType.Master)
                {
                    color = Color.black;
                }
                else if (pType == CharacterType.Legendary && colorType == CharacterColor.Blue)
                {
                    color = Color.blue;
                }
                else if (pType == CharacterType.Legendary && colorType == CharacterColor.Red)
                {
                    color = Color.red;
                }
                else if (pType == CharacterType.Legendary && colorType == CharacterColor.Green)
                {
                    color = Color.green;
                }
                else
                {
                    // For Common, Rare and Epic, the random value sets how far the two
                    // non-dominant channels rise toward 1, so higher values give paler tints.
                    float bValue = Random.Range(0.25f, 0.4f);
                    // Float Random.Range includes both ends. Example: a Rare red character might
                    // draw 0.6, giving color (1, 0.6, 0.6, 1), a pale red. Common draws 0.85–0.95,
                    // close to white, and Epic draws 0.25–0.35, a strong hue.
                    if (characterType == CharacterType.Common) bValue = Random.Range(0.85f, 0.95f);
                    else if (characterType == CharacterType.Rare) bValue = Random.Range(0.55f, 0.65f);
                    else if (characterType == CharacterType.Epic) bValue = Random.Range(0.25f, 0.35f);

                    if (colorType == CharacterColor.Red)
                    {
                        color = new Color(1f, bValue, bValue, 1f);
                    }
                    else if (colorType == CharacterColor.Green)
                    {
                        color = new Color(bValue, 1f, bValue, 1f);
                    }
                    else if (colorType == CharacterColor.Blue)
                    {
                        color = new Color(bValue, bValue, 1f, 1f);
                    }
                    else
                    {
                        // A character that reaches this branch with colour None, including a
                        // Legendary without one of the three colours, is shown cyan.
                        color = Color.cyan;
                    }
                }
            }
            else
            {
                color = Color.white;
            }

        }

        /// <summary>
        /// Reloads from the data set entries registered for this id, replacing any prizes loaded
        /// earlier.
        /// </summary>
        public void LoadPrizes()
        {
            LoadPrizes(CharactersDataSet.GetPrizesForId(id));
        }

        public void LoadPrizes(List<XMLTag> pPrizes)
        {
            if (_prizes == null)
            {
                _prizes = new List<Prize>();
            }
            // Clearing before adding makes repeated loads replace the prizes rather than append to
            // them.
            _prizes.Clear();
            for (int i = 0; i != pPrizes.Count; ++i)
            {
                // Each tag gives one prize from its "name" and "probability" attributes. Tags are
                // read in order, so the list keeps the data set's order.
                _prizes.Add(new Prize(pPrizes[i].GetStringAttribute("name"), pPrizes[i].GetFloatAttribute("probability")));
            }
        }


        /// <summary>
        /// Matching is exact and case-sensitive on lowercase names, so "Red" or an empty string
        /// gives None.
        /// </summary>
        private CharacterColor FromStringToColor(string pValue)
        {
            if (pValue == "red") return CharacterColor.Red;
            else if (pValue == "blue") return CharacterColor.Blue;
            else if (pValue == "green") return CharacterColor.Green;

            return CharacterColor.None;
        }

        /// <summary>
        /// Uses the same exact lowercase matching; any other text, including null, defaults to
        /// Base.
        /// </summary>
        private CharacterType FromStringToCharacterType(string pValue)
        {
            if (pValue == "base") return CharacterType.Base;
            else if (pValue == "common") return CharacterType.Common;
            else if (pValue == "rare") return CharacterType.Rare;
            else if (pValue == "epic") return CharacterType.Epic;
            else if (pValue == "legendary") return CharacterType.Legendary;
            else if (pValue == "master") return CharacterType.Master;

            return CharacterType.Base;
        }

        public string GetMenuPrefabReference()
        {
            if (prefabReference == string.Empty)
            {
                return DEFAULT_CHARACTER_PATH;
            }
            return prefabReference;
        }

        public string GetIngamePrefabReference()
        {
            if (ingamePrefabReference == string.Empty)
            {
                return DEFAULT_CHARACTER_PATH;
            }
            return ingamePrefabReference;
        }

        /// <summary>
        /// Each filter other than All and Specials matches exactly its own tier. Specials groups
        /// Base, Legendary and Master, so Common, Rare and Epic pass only All or their own filter.
        /// </summary>
        public bool IsFilterCompatible(TypeFilter pType)
        {
            if (pType == TypeFilter.All)
            {
                return true;
            }
            else if (pType == TypeFilter.Specials)
            {
                if (characterType == CharacterType.Base || characterType == CharacterType.Legendary || characterType == CharacterType.Master)
                {
                    return true;
                }
            }
            else if (pType == TypeFilter.Common)
            {
                if (characterType == CharacterType.Common)
                {
                    return true;
                }
            }
            else if (pType == TypeFilter.Epic)
            {
                if (characterType == CharacterType.Epic)
                {
                    return true;
                }
            }
            else if (pType == TypeFilter.Rare)
            {
                if (characterType == CharacterType.Rare)
                {
                    return true;
                }
            }
            else if (pType == TypeFilter.Base)
            {
                if (characterType == CharacterType.Base)
                {
                    return true;
                }
            }
            else if (pType == TypeFilter.Legendary)
            {
                if (characterType == CharacterType.Legendary)
                {
                    return true;
                }
            }
            else if (pType == TypeFilter.Master)
            {
                if (characterType == CharacterType.Master)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A character with colour None passes only the All filter.
        /// </summary>
        public bool IsFilterCompatible(ColorFilter pType)
        {
            if (pType == ColorFilter.All)
            {
                return true;
            }
            else if (pType == ColorFilter.Red && colorType == CharacterColor.Red)
            {
                return true;
            }
            else if (pType == ColorFilter.Blue && colorType == CharacterColor.Blue)
            {
                return true;
            }
            else if (pType == ColorFilter.Green && colorType == CharacterColor.Green)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the three character prize types map to a tier. Any other prize type, for which
        /// IsPrizeACharacter returns false, yields Base.
        /// </summary>
        public static CharacterType FromPrizeTypeToCharacterType(PrizeType pPrizeType)
        {
            if (pPrizeType == PrizeType.CharacteterCommon) return CharacterType.Common;
            else if (pPrizeType == PrizeType.CharacterRare) return CharacterType.Rare;
            else if (pPrizeType == PrizeType.CharacterEpic) return CharacterType.Epic;

            return CharacterType.Base;
        }

        public static bool IsPrizeACharacter(PrizeType pPrizeType)
        {
            // Accepts exactly the same three prize types that FromPrizeTypeToCharacterType maps to
            // a tier.
            if (pPrizeType == PrizeType.CharacteterCommon || pPrizeType == PrizeType.CharacterRare || pPrizeType == PrizeType.CharacterEpic)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Goes through the enum member's name, so it depends on the names Green, Red and Blue
        /// matching the capitalized strings below; None maps to white.
        /// </summary>
        public static Color GetColorOfCharacter(CharacterColor pColor)
        {
            return GetColorOfCharacter(pColor.ToString());
        }

        /// <summary>
        /// Matching is case-sensitive on capitalized names, unlike the lowercase parsing in
        /// FromStringToColor, so "red" gives white here.
        /// </summary>
        public static Color GetColorOfCharacter(string pColor)
        {
            if (pColor == "Green")
            {
                return Color.green;
            }
            else if (pColor == "Red")
            {
                return Color.red;
            }
            else if (pColor == "Blue")
            {
                return Color.blue;
            }
            return Color.white;
        }

        //changes the type of the character to the next category
        public static CharacterType UpgradeType(CharacterType pType)
        {
            // Each tier steps up one level, from Base to Common through to Legendary to Master.
            // Master is the ceiling and stays Master, and an unlisted value returns Common.
            if (pType == CharacterType.Base)
            {
                return CharacterType.Common;
            }
            else if (pType == CharacterType.Common)
            {
                return CharacterType.Rare;
            }
            else if (pType == CharacterType.Rare)
            {
                return CharacterType.Epic;
            }
            else if (pType == CharacterType.Epic)
            {
                return CharacterType.Legendary;
            }
            else if (pType == CharacterType.Legendary)
            {
                return CharacterType.Master;
            }
            else if (pType == CharacterType.Master)
            {
                return CharacterType.Master;
            }
            return CharacterType.Common;
        }

        public static GameMode GetMissionType(CharacterType pType)
        {
            // Base, Common and Rare each get their own mission mode. Epic, Legendary, Master and
            // any unlisted value share MissionHard.
            if (pType == CharacterType.Base)
            {
                return GameMode.MissionStarter;
            }
            else if (pType == CharacterType.Common)
            {
                return GameMode.MissionEasy;
            }
            else if (pType == CharacterType.Rare)
            {
                return GameMode.MissionMedium;
            }
            else if (pType == CharacterType.Epic)
            {
                return GameMode.MissionHard;
            }
            else if (pType == CharacterType.Legendary)
            {
                return GameMode.MissionHard;
            }
            else if (pType == CharacterType.Master)
            {
                return GameMode.MissionHard;
            }
            return GameMode.MissionHard;
        }

        public static int GetMissionCost(CharacterType pType)
        {
            // Follows GetMissionType's tiers in SKU terms: Epic, Legendary and Master all use the
            // HardMission price. An unlisted value falls back to the EasyMission price. Each call
            // reads the current cost from InventoryController.Instance.
            if (pType == CharacterType.Base)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.StarterMission);
            }
            else if (pType == CharacterType.Common)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.EasyMission);
            }
            else if (pType == CharacterType.Rare)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.MidMission);
            }
            else if (pType == CharacterType.Epic)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.HardMission);
            }
            else if (pType == CharacterType.Legendary)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.HardMission);
            }
            else if (pType == CharacterType.Master)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.HardMission);
            }
            return InventoryController.Instance.GetItemCost(SkuItemType.EasyMission);
        }

        public static int GetMissionCost(GameMode pType)
        {
            // Only the four mission modes have a price; any other game mode costs 0.
            if (pType == GameMode.MissionStarter)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.StarterMission);
            }
            else if (pType == GameMode.MissionEasy)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.EasyMission);
            }
            else if (pType == GameMode.MissionMedium)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.MidMission);
            }
            else if (pType == GameMode.MissionHard)
            {
                return InventoryController.Instance.GetItemCost(SkuItemType.HardMission);
            }
            return 0;
        }

    }
}
