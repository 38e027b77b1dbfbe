/*
 * Holds the Inspector-edited configuration of one item as a ScriptableObject asset: identity,
 * type, power values, pictures, crop, fishing, animal, throw and tool flags. All data lives in
 * private serialized fields and is read through get-only properties, while only id, type, sub
 * type, elemental type, picture and worth value can be changed from code. ItemManager keeps these
 * assets in its list, looks them up by the id read from GetItemDataId, filters them by the flags
 * exposed here and prices rewards from the worth value. A few properties derive values instead of
 * returning a field: damage bounds and a random damage roll from the base power, throw kinds from
 * one id, season checks on seeds and whether a localization key is set.
 */
using UnityEngine;
using MyScripts.GameCore;

namespace MyScripts.GameDesign.ItemSystem
{
    /// <summary>
    /// Base of an item. Third step: connecting to the ItemManager.cs and creating new items.
    /// Creating an item should require:
    /// 1. Apply the correct itemId number.
    /// 2. Check item type.
    /// 3. Any custom power values?
    /// 4. Can I spoil?
    /// 5. Worth value.
    /// 6. Item prefab.
    /// 7. Item picture, if custom.
    /// 8. Object character custom id, if any.
    /// </summary>
    [System.Serializable]
    public class ItemData : ScriptableObject
    {
        #region STRUCTURE - First step: create an item. Second step: add to ItemManager.cs

        /// <summary>
        /// Read only through GetDemoUnavailable; this class does not check whether a demo is
        /// running.
        /// </summary>
        [Header("======== DEMO")]
        [Tooltip("Remove this item from demo? If demo is not activated, all will work.")]
        [SerializeField] private bool demoUnavailable = false;

        [Header("======== KICKSTARTER")]
        [Tooltip("Pledge level.")]
        [SerializeField] private KickStarterPledge _kickStarterPledge = KickStarterPledge.None;

        [Header("======== BASE DATA")]
        [Tooltip("Array ID. You are not supposed to change this manually, it will auto fill in GameCustomMenus.")]
        [SerializeField] private int itemId = -1;
        [Tooltip("ID name to be used to translate this item's name.")]
        [SerializeField] private string localizationNameId;
        [Tooltip("Type of item to be compared when creating in Editor or in-game.")]
        [SerializeField] private ItemType itemType = ItemType.None;
        [Tooltip("Type of item to be compared when creating in Editor or in-game.")]
        [SerializeField] private ItemSubType _subType = ItemSubType.Default;
        [Tooltip("Elemental type of an item, default is always normal.")]
        [SerializeField] private ElementalType _elementalType = ElementalType.Normal;
        
        /// <summary>
        /// The only input of the damage properties: GetDamageMin and GetDamageMax spread it by ten
        /// percent each way, and GetDamageRange picks a random value between them.
        /// </summary>
        [Tooltip("Base power can be how much damage it has, or how much energy, food to restore, etc.")]
        [SerializeField] private float basePower = 0f;
        [Tooltip("Same as base power, in case the item needs to have 2 different values. For food, it is used to restore Health. Negative values will damage health.")]
        [SerializeField] private float basePowerExtra = 0f;
        /// <summary>
        /// Only stored and returned by GetBaseResistance; this class keeps no current resistance
        /// that could count down from it.
        /// </summary>
        [Tooltip("How much you can use before it breaks or spoils. Base resistance is the maximum resistance.")]
        [SerializeField] private float baseResistance = 100f;
        /// <summary>
        /// ItemManager.GetRewardValueOfGivenItems multiplies this by each quantity, adds the
        /// products, raises the sum by twenty percent and rounds it. For example, 3 items worth 5
        /// and 2 items worth 10 give 35, then 42.
        /// </summary>
        [Tooltip("Value in-game, for trading.")]
        [SerializeField] private float worthValue = 0f;
        [Tooltip("Prefab to be instantiated in case the character drops this item.")]
        [SerializeField] private GameObject prefab;
        [Tooltip("Picture to be used in-game, for buying, selling, visualization.")]
        [SerializeField] private Sprite picture = default;
        [Tooltip("Optional picture to be custom used by items, for buying, selling, visualization.")]
        [SerializeField] private Sprite picture2 = default;
        [Tooltip("Audio to use when equip, use or drop.")]
        [SerializeField] private AudioClip audioClip = default;

        [Header("======== WEDDING RING")]
        [Tooltip("Ring for wedding event.")]
        [SerializeField] private bool _isWeddingRing = false;

        [Header("======== WORK CONTRACT")]
        [Tooltip("Used to hire staff.")]
        [SerializeField] private bool _isWorkContract = false;

        [Header("======== MAP TREASURE")]
        [SerializeField] private bool _isMapTreasure = false;
        
        [Header("======== CROPS")]
        [Tooltip("Can I plant this on a crop, like a seed?")]
        [SerializeField] private bool canBePlanted = false;
        /// <summary>
        /// ItemManager.GetAllItemsAsSeeds returns only plantable items that have this flag off, so
        /// a super seed never shows up in that list even when canBePlanted is set.
        /// </summary>
        [Tooltip("If I am a seed, is this a super seed? Super seeds make things get different.")]
        [SerializeField] private bool _isSuperSeed = false;
        [Tooltip("If I planted this, what item will this item spawn?")]
        [SerializeField] private ItemData cropItemToHarvest = default;
        [Tooltip("How many days we need to wait to harvest (in total)?")]
        [SerializeField] private int cropDaysToHarvest = 0;
        [Tooltip("Maximum quantity of items to harvest")]
        [SerializeField] private int cropQtyToHarvest = 0;
        [Tooltip("Can I use this on crops that has a seed?")]
        [SerializeField] private bool isFertilizer = false;
        [Tooltip("High quality one?")]
        [SerializeField] private bool upgradedFertilizer = false;
        /// <summary>
        /// Searched by IsValidSeason. A seed whose list has no entries matches no season.
        /// </summary>
        [Tooltip("SEED only: What seasons does this seed works?")]
        [SerializeField] private Season[] _seasonTypes;

        [Header("======== CRAFTING")]
        [Tooltip("In case this item can be crafted, what do you need to make it happen?")]
        [SerializeField] private ItemDataCrafting requirementsToCraft;


        [Header("======== SETUP")]
        [Tooltip("Should the player hold this item with 2 hands?")]
        [SerializeField] private bool twoHandsHold = false;
        [Tooltip("Is this item wear-able? You can only wear items that can equip on body, not weapons.")]
        [SerializeField] private bool canWear = false;
        [Tooltip("Is this item possible to give defense? It will take from Power variable.")]
        [SerializeField] private bool _canGiveDefense = false;
        [Tooltip("Can you use this item inside your inventory? Like food or drink?")]
        [SerializeField] private bool consumable = false;
        [Tooltip("Can you stack up this item, so it counts as one space only?")]
        [SerializeField] private bool stackable = false;
        [Tooltip("Can this item be dropped by the character? If it is a key (mission) item, it shouldn't.")]
        [SerializeField] private bool dropLocked = false;
        [Tooltip("Can this item Spoil? Like food or plants that can die.")]
        [SerializeField] private bool canSpoil = false;
        [Tooltip("Can this item chop wood?")]
        [SerializeField] private bool canChopWood = false;
        [Tooltip("Can this item mine stones?")]
        [SerializeField] private bool canMineStones = false;
        [Tooltip("Can this item interact with crops and ground while shoveling?")]
        [SerializeField] private bool canShovelGround = false;
        [Tooltip("Can this item be used as a hammer to fix?")]
        [SerializeField] private bool canHammerFix = false;
        [Tooltip("Item used to manually watering plants.")]
        [SerializeField] private bool canWaterPlants = false;
        [Tooltip("Can this item be fuel to power generators and vehicles? If yes, the Power will serve as value.")]
        [SerializeField] private bool canBeFuel = false;
        [Tooltip("Can this item cure sickness and malaise?")]
        [SerializeField] private bool canCureSickness = false;
        [Tooltip("Meals can give good buffs to the player, if the player consumes and reaches 90%+ less hungry.")]
        [SerializeField] private bool mealTrigger = false;
        [Tooltip("Can this item collect milk?")]
        [SerializeField] private bool canCollectMilk = false;
        [Tooltip("Can this item store water to drink?")]
        [SerializeField] private bool canStoreWaterToDrink = false;
        [Tooltip("Can this be used to build buildings?")]
        [SerializeField] private bool canUseToBuild = false;
        [Tooltip("Can unlock chests?")]
        [SerializeField] private bool canUnlockChests = false;
        [Tooltip("Can repair vehicles (and hold items on hand)?")]
        [SerializeField] private bool canRepairVehicles = false;
        [Tooltip("Can restore energy (avoid being tired)?")]
        [SerializeField] private bool canRestoreEnergy = false;
        [Tooltip("If this item should appear in player's hands, head, back or body. Check CharacterHandler.")]
        [SerializeField] private int characterGraphicId;

        [Header("======== FISHING - RODS")]
        [Tooltip("Can do fishing?")]
        [SerializeField] private bool canDoFishing = false;
        [Tooltip("What is the bait for this fishing rod, in case it is a fishing rod?")]
        [SerializeField] private ItemData _fishingRequiredBait = default;
        [Tooltip("Array Id to be used in FishingPlayerHandler.")]
        [SerializeField] private int _fishingBaitId;

        [Header("======== FISHING - THE FISH")]
        [Tooltip("It is used to identify this item as a fish. And how hard will be to get this fish? The amount of push force required.")]
        [SerializeField] private float _fishDifficulty;

        [Header("======== FISHING - WORMS")]
        [SerializeField] private bool _isWorm = false;

        [Header("======== INSECT ONLY")]
        [SerializeField] private bool _isInsect = false;

        [Header("======== SPECIAL - GIFT PACKAGE")]
        [Tooltip("In case this is a gift package, mark it here.")]
        [SerializeField] private GiftPackageType _giftPackageType = GiftPackageType.None;

        [Header("======== SPECIAL - COINS")]
        [Tooltip("It will give coins to the player and auto destroy on collecting.")]
        [SerializeField] private bool giveCoinsAndConsume = false;

        [Header("======== ANIMAL FOOD and WATER")]
        [Tooltip("Can I add this to animal buildings so they can eat?")]
        [SerializeField] private bool isAnimalFood = false;
        /// <summary>
        /// Pets have no water flag of their own. ItemManager's pet lookup reads this same flag for
        /// its water search (option 1) and its combined search.
        /// </summary>
        [Tooltip("Can I add this to animal buildings so they can drink? WORKS FOR PETS TOO")]
        [SerializeField] private bool isAnimalWater = false;
        /// <summary>
        /// Each entry that matches the requested animal adds the item once more to ItemManager's
        /// lookup results, so an animal listed twice makes the item appear twice in them.
        /// </summary>
        [Tooltip("List of the animals for food or water")]
        [SerializeField] private AnimalIds[] animalsFoodOrWater;

        [Header("======== PET FOOD and WATER")]
        [Tooltip("Can I add this to pet buildings so they can eat? Water is the same as animal")]
        [SerializeField] private bool _isPetFood = false;
        [Tooltip("List of the animals for food or water")]
        [SerializeField] private PetId[] petsFoodOrWater = default;

        [Header("======== INSIDE TYPE")]
        [Tooltip("In case it can retrieve another item when the player uses or consumes this item, set here.")]
        [SerializeField] private ItemData itemToRetrieve = default;
        [Tooltip("In case it can generate another item after interacting with something.")]
        [SerializeField] private ItemData itemToGenerate = default;

        [Header("======== ACHIEVEMENT SUPPORT")]
        [Tooltip("Is this a plant to add as achievement?")]
        [SerializeField] private bool _isAchievePlant = false;

        /// <summary>
        /// The id is read in three ways: IsWeaponThrowable is true only for 0, IsThrowableItem only
        /// for 1, and GetThrowableId returns the raw value. Any other value, such as 2, makes both
        /// flags false but is still returned.
        /// </summary>
        [Tooltip("If this is a weapon or item to throw, what is the ID? If -1, means not throwable, 0 = dynamite or explosive, 1 = ball for pets")]
        [SerializeField] private int throwAsWeaponId = -1;

        [Tooltip("How long it takes to use this item (ex: to drink a soda?).For weapons, how long it takes the entire cycle to shoot or attack. In seconds.")]
        [SerializeField] private float useTime = 1f;
        #endregion

        #region GET AND SET
        /// <summary>
        /// Gives the same defaults as the field initializers. For an asset, Unity loads the
        /// serialized values after construction, so anything saved in the asset replaces these.
        /// </summary>
        public ItemData()
        {
            itemId = -1;
            itemType = ItemType.None;
            _subType = ItemSubType.Default;
            _elementalType = ElementalType.Normal;
            basePower = 0f;
            basePowerExtra = 0f;
            baseResistance = 100f;
            worthValue = 0f;
        }
        
        /// <summary>
        /// The only way code can change the id, which is the key every ItemManager lookup compares,
        /// so changing it on a listed item also changes which id finds it.
        /// </summary>
        public void SetItemId(int newId)
        {
            itemId = newId;
        }

        public void SetItemType(ItemType myType)
        {
            itemType = myType;
        }

        public void SetSubType(ItemSubType myType)
        {
            _subType = myType;
        }

        public void SetItemElemental(ElementalType myType)
        {
            _elementalType = myType;
        }

        /// <summary>
        /// A set-only property, so code can replace the main picture but must read it back through
        /// GetPicture.
        /// </summary>
        public Sprite SetPicture
        {
            set { this.picture = value; }
        }

        public void SetWorthValue(float newCosts)
        {
            worthValue = newCosts;
        }

        // Getters - read only

        public bool IsKickStarterPledge
        {
            // True for every pledge level except None.
            get { return _kickStarterPledge != KickStarterPledge.None; }
        }

        public KickStarterPledge GetKickStarterPledge
        {
            get { return _kickStarterPledge; }
        }

        public bool GetDemoUnavailable
        {
            get { return demoUnavailable; }
        }

        public int GetItemDataId
        {
            get { return itemId; }
        }

        public string GetLocalizationNameId
        {
            get { return localizationNameId; }
        }

        public ItemType GetItemType
        {
            get { return itemType; }
        }

        public ItemSubType GetItemSubType
        {
            get { return _subType; }
        }

        public ElementalType GetElementalType
        {
            get { return _elementalType; }
        }

        public ItemDataCrafting GetRequirementsToCraft
        {
            get { return requirementsToCraft; }
        }

        public float GetBasePower
        {
            get { return basePower; }
        }

        public float GetDamageMin
        {
            get
            {
                // Rounded with Mathf.Round, which sends an exact half to the even integer. Base
                // power 25 gives 25 - 2.5 = 22.5, which rounds to 22.
                return Mathf.Round(basePower - basePower * 0.1f);
            }
        }

        public float GetDamageMax
        {
            get
            {
                // For the same base power of 25 this is 27.5, which rounds to 28, so the minimum
                // and maximum are not always equally far from the base.
                return Mathf.Round(basePower + basePower * 0.1f);
            }
        }

        public float GetDamageRange
        {
            // Uses the float overload of Random.Range, which can return either bound, so for base
            // power 25 the result is any value from 22 to 28, including fractions. A base power of
            // 0 always yields 0.
            get { return UnityEngine.Random.Range(this.GetDamageMin, this.GetDamageMax); }
        }

        public float GetBasePowerExtra
        {
            get { return basePowerExtra; }
        }

        public float GetBaseResistance
        {
            get { return baseResistance; }
        }

        public float GetWorthValue
        {
            get { return worthValue; }
        }

        public GameObject GetPrefab
        {
            get { return prefab; }
        }

        public Sprite GetPicture
        {
            get { return picture; }
        }

        public Sprite GetPicture2
        {
            get { return picture2; }
        }

        public AudioClip GetAudioClip
        {
            get { return audioClip; }
        }

        public float GetUseTime
        {
            get { return useTime; }
        }

        public int GetCharacterGraphicId
        {
            get { return characterGraphicId; }
        }

        public bool GetCanBeFuel
        {
            get { return canBeFuel; }
        }

        public bool GetCanCureSickness
        {
            get { return canCureSickness; }
        }

        public bool IsAnimalFood
        {
            get { return isAnimalFood; }
        }

        public bool IsAnimalWater
        {
            get { return isAnimalWater; }
        }

        public AnimalIds[] GetAnimalsFoodOrWater
        {
            get { return animalsFoodOrWater; }
        }

        public bool IsPetFood
        {
            get { return _isPetFood; }
        }

        public PetId[] GetPetsFoodOrWater
        {
            get { return petsFoodOrWater; }
        }

        public ItemData GetItemToRetrieve
        {
            get { return itemToRetrieve; }
        }

        public ItemData GetItemToGenerate
        {
            get { return itemToGenerate; }
        }

        public bool GiveCoinsAndConsume
        {
            get { return giveCoinsAndConsume; }
        }

        public GiftPackageType GetGiftPackageType
        {
            get { return _giftPackageType; }
        }
        
        public bool IsAchievePlant
        {
            get { return _isAchievePlant; }
        }

        public bool CanDoFishing
        {
            get { return canDoFishing; }
        }

        public ItemData GetFishingRequiredBait
        {
            get { return _fishingRequiredBait; }
        }

        public int GetFishingBaitId
        {
            get { return _fishingBaitId; }
        }


        public float GetFishDifficulty
        {
            get { return _fishDifficulty; }
        }

        public bool IsInsect
        {
            get { return _isInsect; }
        }

        public bool IsWorm
        {
            get { return _isWorm; }
        }

        public bool GetTwoHandsHold
        {
            get { return twoHandsHold; }
        }

        public bool IsEquippableOnBody
        {
            get { return canWear; }
        }

        public bool CanGiveDefense
        {
            get { return _canGiveDefense; }
        }

        public bool IsConsumable
        {
            get { return consumable; }
        }

        public bool IsStackable
        {
            get { return stackable; }
        }

        public bool IsDropLocked
        {
            get { return dropLocked; }
        }

        public bool CanSpoil
        {
            get { return canSpoil; }
        }

        public bool CanChopWood
        {
            get { return canChopWood; }
        }

        public bool CanMineStones
        {
            get { return canMineStones; }
        }

        public bool CanShovelGround
        {
            get { return canShovelGround; }
        }

        public bool CanHammerFix
        {
            get { return canHammerFix; }
        }

        public bool CanWaterPlants
        {
            get { return canWaterPlants; }
        }

        public bool IsMealTrigger
        {
            get { return mealTrigger; }
        }

        public bool CanCollectMilk
        {
            get { return canCollectMilk; }
        }

        public bool CanStoreWaterToDrink
        {
            get { return canStoreWaterToDrink; }
        }

        public bool CanUseToBuild
        {
            get { return canUseToBuild; }
        }

        public bool CanUnlockChests
        {
            get { return canUnlockChests; }
        }

        public bool CanRepairVehicles
        {
            get { return canRepairVehicles; }
        }

        public bool CanRestoreEnergy
        {
            get { return canRestoreEnergy; }
        }

        public bool IsWeaponThrowable
        {
            // A throw id of 0 marks the item as a thrown weapon.
            get { return (throwAsWeaponId == 0); }
        }

        public bool IsThrowableItem
        {
            // A throw id of 1 marks the item as a thrown item for pets, kept separate from the
            // weapon case above.
            get { return (throwAsWeaponId == 1); }
        }

        public int GetThrowableId
        {
            get { return throwAsWeaponId; }
        }

        public bool IsWeddingRing
        {
            get { return _isWeddingRing; }
        }

        public bool IsWorkContract
        {
            get { return _isWorkContract; }
        }

        public bool IsMapTreasure
        {
            get { return _isMapTreasure; }
        }

        public bool CanBePlanted
        {
            get { return canBePlanted; }
        }

        public bool IsSuperSeed
        {
            get { return _isSuperSeed; }
        }

        public ItemData CropItemToHarvest
        {
            get { return cropItemToHarvest; }
        }

        public int CropDaysToHarvest
        {
            get { return cropDaysToHarvest; }
        }

        public int CropQtyToHarvest
        {
            get { return cropQtyToHarvest; }
        }

        public bool IsFertilizer
        {
            get { return isFertilizer; }
        }

        public bool IsUpgradedFertilizer
        {
            get { return upgradedFertilizer; }
        }

        public Season[] GetSeasonsTypes
        {
            get { return _seasonTypes; }
        }

        public bool IsValidSeason(Season seasonToCheck)
        {
            // A linear search that returns true at the first match.
            // ItemManager.IsSeedValidForTheSeason calls it after looking up the seed by id and
            // returns false when no item has that id.
            for (int i = 0; i < _seasonTypes.Length; i++)
            {
                if (_seasonTypes[i] == seasonToCheck) return true;
            }

            return false;
        }

        public bool HasLocalizationName
        {
            get
            {
                // An empty key counts the same as an unset one, so false here tells callers to
                // skip translating the name.
                return !string.IsNullOrEmpty(localizationNameId);
            }
        }

        #endregion
    }
}
