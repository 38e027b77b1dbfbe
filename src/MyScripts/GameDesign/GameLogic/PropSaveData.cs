/*
 * Holds the saved state of one placed prop: its identity, transform and creation date, plus
 * separate blocks of data for each role a prop can take. The roles are animal or pet home,
 * generator, crafting station, storage, shop, crop, sprinkler, quest object, treasure chest,
 * garage, staff house and vacancy house. Every value sits in a private serialized field and is
 * exposed through read-only properties and small mutators, several of which clamp or floor the
 * value. The constructor fills in the "none" markers (-1) and the empty lists, so the item and
 * staff list methods can run on a fresh instance. Crafting, fuel and crop counters change only
 * when their update methods are called from outside, because the class keeps no time of its own.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;
using UnityEngine.Serialization;

#pragma warning disable CS1591 // Ignore the summary from auto-comments

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// [Serializable] lets Unity serialize the class, and each private field marked
    /// [SerializeField] below is what gets saved and restored.
    /// </summary>
    [Serializable]
    public class PropSaveData
    {
        /// <summary>
        /// alias is only written by SetAlias and never read in this class; [UsedImplicitly] stops
        /// the JetBrains tooling from reporting it as unused.
        /// </summary>
        [Header("======== SETUP")]
        [Tooltip("Just an alias to localize it faster in Editor.")]
        [UsedImplicitly]
        [SerializeField] private string alias;
        [Tooltip("A custom name given by the player.")]
        [SerializeField] private string _customNameByPlayer;
        /// <summary>
        /// ownedPropId stays at the -1 set by the constructor until SetOwnedPropId assigns a real
        /// id.
        /// </summary>
        [Tooltip("Unique PROP id OWNED by player.")]
        [SerializeField] private int ownedPropId;
        [Tooltip("ID to identify which game object to instantiate using Prefabs. Check PropsManager.")]
        [SerializeField] private int prefabId;
        [Tooltip("Date that this PROP data was added to the save list.")]
        [SerializeField] private DateData dateAdded;
        /// <summary>
        /// Position, rotation and size are stored as nine separate floats, and the getters rebuild
        /// them into a Vector3 or a Quaternion; rotation is kept as Euler angles in degrees.
        /// </summary>
        [SerializeField] private float posX;
        [SerializeField] private float posY;
        [SerializeField] private float posZ;
        [SerializeField] private float rotX;
        [SerializeField] private float rotY;
        [SerializeField] private float rotZ;
        [SerializeField] private float sizeX;
        [SerializeField] private float sizeY;
        [SerializeField] private float sizeZ;
        [Tooltip("Does this prop requires energy to work (even disabled)?")]
        [SerializeField] private bool requiresEnergy; // from BaseProp.cs, BaseProp, BaseProp_Interactions.SetRequiresEnergy
        [Tooltip("If it requires energy, is this energized already?")]
        [SerializeField] private bool isEnergized; // from BaseProp.cs, BaseProp, BaseProp_Interactions.SetIsEnergized
        [Tooltip("Is this a bed type?")]
        [SerializeField] private bool isBed;

        [Header("======== ANIMALS (ONLY)")]
        [Tooltip("Is this a home for an animal?")]
        [SerializeField] private bool isAnimalHome;
        /// <summary>
        /// The constructor does not create animalListIds; it is set only by SetAnimalListId, and
        /// GetAnimalFoodType walks whatever array was stored there.
        /// </summary>
        [Tooltip("Type of the animals (creature) IDs to spawn here.")]
        [SerializeField] private AnimalIds[] animalListIds;
        [Tooltip("Amount of items available for this prop to drop. The creation is handled by CreaturesManager.")]
        [SerializeField] private int animalItemsAvailable;
        /// <summary>
        /// [Range] limits only Inspector editing; in code, AnimalFoodQtyChange clamps to 0..100,
        /// but AnimalFoodAndWaterSet stores its arguments unchanged.
        /// </summary>
        [Tooltip("How much food available here? 0 - 100%")] [Range(0, 100)]
        [SerializeField] private float animalFoodQty;
        [Tooltip("How much water available here? 0 - 100%")] [Range(0, 100)]
        [SerializeField] private float animalWaterQty;
        /// <summary>
        /// Sleep spot of the animal home, read and written as one vector through
        /// GetAnimalHomePosition and SetAnimalHomePosition.
        /// </summary>
        [SerializeField] private float animalSleepHomeX;
        [SerializeField] private float animalSleepHomeY;
        [SerializeField] private float animalSleepHomeZ;

        [Header("======== PETS (ONLY)")]
        [Tooltip("Is this a home for a pet?")]
        [SerializeField] private bool _isPetHome;
        [Tooltip("Type of the animals (creature) IDs to spawn here.")]
        [SerializeField] private PetId[] _petListIds;
        [Tooltip("How much food available here? 0 - 100%")] [Range(0, 100)]
        [SerializeField] private float _petFoodQty;
        [Tooltip("How much water available here? 0 - 100%")] [Range(0, 100)]
        [SerializeField] private float _petWaterQty;
        [SerializeField] private float _petSleepHomeX;
        [SerializeField] private float _petSleepHomeY;
        [SerializeField] private float _petSleepHomeZ;

        /// <summary>
        /// energyFuelLeft is shared by generators and solar panels: PowerGeneratorAddFuel caps it
        /// at 100 and PowerGeneratorUpdateTimer reduces it.
        /// </summary>
        [Header("======== POWER GENERATOR / SOLAR PANEL")]
        [Tooltip("How many seconds needed to end the fuel inside?")] // from PropGenerator and just reuse for SolarPanel
        [SerializeField] private float energyFuelLeft;

        [Header("======== CRAFTING (ONLY)")]
        [Tooltip("The ID used for the ItemManager for crafting. The item to craft is in the ItemData.")]
        [SerializeField] private int craftingItemId;
        [Tooltip("Quantity of items being crafted now.")]
        [SerializeField] private int craftingItemQty;
        [Tooltip("How many seconds needed to finish the crafting. Also used for bees for honey.")]
        [SerializeField] private float craftingTimerLeft;
        [Tooltip("How long it will take to craft.")]
        [SerializeField] private float craftingTotalTimer;
        [Tooltip("Real quantity that was asked to craft, since some items can give more than 1 output.")]
        [SerializeField] private int craftingRealQtyForXp;

        [Header("======== STORAGE (ONLY)")]
        [Tooltip("Can we use this prop to storage items?")]
        [SerializeField] private bool isStorage;
        [Tooltip("If it is a storage, is this  refrigerator (items do not spoil)?")]
        [SerializeField] private bool isRefrigerator;
        [Tooltip("If it is a storage, is this  an aquarium (items do not spoil)?")]
        [SerializeField] private bool _isAquarium;
        [Tooltip("Number of max items that can be stored.")]
        [SerializeField] private int storageMaxItems;
        /// <summary>
        /// The constructor creates this list empty, and GetStorageItemList returns the same list
        /// instance, so any change a caller makes to the returned list changes the saved data.
        /// </summary>
        [Tooltip("Items stored in this chest/refrigerator.")]
        [SerializeField] private List<ItemSaveData> storageItemList;
        [Tooltip("If it is a storage, is this  a silo for animal food?")]
        [SerializeField] private bool _isSiloForAnimals;
        [Tooltip("If it is a storage, is this for insects only?")]
        [SerializeField] private bool _isInsectHouse;
        [Tooltip("If it is a storage, is this for worms only?")]
        [SerializeField] private bool _isWormery;

        [Header("======== SHOPS (ONLY)")]
        [Tooltip("Can we use this prop to storage items?")]
        [SerializeField] private bool isShop;
        [Tooltip("Number of max items that can be stored.")]
        [SerializeField] private int shopMaxItems;
        [Tooltip("Items stored in this chest/refrigerator.")]
        [SerializeField] private List<ItemSaveData> shopItemList;
        [Tooltip("Coins available for the player to collect, came from items sold.")]
        [SerializeField] private int shopCoinsToCollect;
        [Tooltip("ID of the 3D icon that will show in the scene.")]
        [SerializeField] private int shopIconId;
        [Tooltip("Color or texture ID to change graphics.")]
        [SerializeField] private int shopColorId;
        [Tooltip("When it is open, the player cannot manage or edit the shop, but customers can come.")]
        [SerializeField] private bool shopIsOpen;
        [Tooltip("Does this shop has a seller inside? -1 for no and more for types.")]
        [SerializeField] private int _shopHasSeller;

        [Header("======== CROP (ONLY)")]
        [Tooltip("Is this a crop prop?")]
        [SerializeField] private bool isCrop;
        [Tooltip("The ID used for the ItemManager for the seeds. THe item to harvest is in the ItemData.")]
        [SerializeField] private int cropItemIdPlanted;
        /// <summary>
        /// Only CropUpdateHarvestDay, on a watered day, and CropSetFertilized lower this counter;
        /// the first floors it at 0 and the second at 1.
        /// </summary>
        [Tooltip("How many days left to harvest? Updates each day.")]
        [SerializeField] private int cropDaysLeftToHarvest;
        [Tooltip("Is crop watered already? If not, it will not grow")]
        [SerializeField] private bool cropWatered;
        [Tooltip("DEPRECATED! If crop is damaged, player will only harvest trash. This can happen if season changes.")]
        [SerializeField] private bool cropDamaged;
        [Tooltip("If crop is fertilized or not.")]
        [SerializeField] private bool cropFertilized;

        [Header("======== SPRINKLERS")]
        [Tooltip("Can this prop water crops?")]
        [SerializeField] private bool canWaterCrops;
        [Tooltip("What is the base distance to water a crop?")]
        [SerializeField] private float waterCropDistance;

        [Header("======== QUESTS ONLY")]
        [Tooltip("If this prop is part of a quest, this is the ID for reference (ID of the quest).")]
        [SerializeField] private int questIdActivatedToThisProp;
        [Tooltip("If this prop is part of a quest, this is the phase for reference.")]
        [SerializeField] private int questPhaseToThisProp;

        [Header("======== TREASURE CHEST (ONLY)")]
        [Tooltip("Is this a treasure chest?")]
        [SerializeField] private bool isTreasureChest;
        [Tooltip("The ID to spawn from GameManager.")]
        [SerializeField] private int _treasureIdToSpawnFrom;
        [Tooltip("Items spawned already? If yes, does not spawn again in a loaded saved game.")]
        [SerializeField] private bool treasureChestSpawnedAlready;
        /// <summary>
        /// The field initializer sets this to -1 and the constructor leaves it alone, so it stays
        /// -1 until SetTreasureChestRequireKeyItemId is called.
        /// </summary>
        [Tooltip("If this treasure chest requires a key, what Item ID is it?")]
        [SerializeField] private int treasureChestRequireKeyItemId = -1;
        [Tooltip("Is this treasure chest already unlocked?")]
        [SerializeField] private bool treasureChestUnlocked;

        [Header("======== GARAGES ONLY")]
        [Tooltip("Is this a small garage?")]
        [SerializeField] private bool isGarageSmall;
        [Tooltip("Is this a big garage?")]
        [SerializeField] private bool isGarageBig;
        [SerializeField] private float vehicleHomeX;
        [SerializeField] private float vehicleHomeY;
        [SerializeField] private float vehicleHomeZ;

        [Header("======== STAFF HOUSE(ONLY)")]
        [Tooltip("Can we use this prop to have staff?")]
        [SerializeField] private bool _isStaffHouse;
        [Tooltip("Number of staff house slots available.")]
        [SerializeField] private int _staffSlots;
        [SerializeField] private float _staffHomePosX;
        [SerializeField] private float _staffHomePosY;
        [SerializeField] private float _staffHomePosZ;
        [Tooltip("IDs of the staff living here.")]
        [SerializeField] private List<int> _staffLivingInside;

        [Header("======== VACANCY HOUSE(ONLY)")]
        [Tooltip("Can we use this prop to rent?")]
        [SerializeField] private bool _isVacancyHouse;
        [SerializeField] private float _vacancyHomePosX;
        [SerializeField] private float _vacancyHomePosY;
        [SerializeField] private float _vacancyHomePosZ;
        [SerializeField] private bool _isGuestInside;

        #region "Setup"

        /// <summary>
        /// Sets the "none" ids to -1, gives storage and shop a limit of 99, and creates all three
        /// lists so the add and remove loops never start on a null list.
        /// </summary>
        public PropSaveData()
        {
            ownedPropId = -1;
            dateAdded = new DateData();

            shopItemList = new List<ItemSaveData>();
            shopMaxItems = 99;

            // Sets craftingItemId to -1 and zeroes the counters, which is the same idle state a
            // finished craft goes back to.
            CraftingReset();

            storageItemList = new List<ItemSaveData>();
            storageMaxItems = 99;

            cropItemIdPlanted = -1;
            questIdActivatedToThisProp = -1;

            _shopHasSeller = -1;

            _staffLivingInside = new List<int>();
        }

        public int GetOwnedId => ownedPropId;
        public int GetPrefabId => prefabId;
        public string GetCustomName => _customNameByPlayer;
        public Vector3 GetPosition()
        {
            return new Vector3(posX, posY, posZ);
        }

        /// <summary>
        /// Rebuilds the rotation from the stored degrees. After SetRotation(Quaternion), the angles
        /// are in the 0..360 range that eulerAngles returns, so a yaw of -90 is stored as 270 and
        /// gives back the same rotation.
        /// </summary>
        public Quaternion GetRotation()
        {
            return Quaternion.Euler(rotX, rotY, rotZ);
        }

        public Vector3 GetSize()
        {
            return new Vector3(sizeX, sizeY, sizeZ);
        }

        public bool GetRequiresEnergy => requiresEnergy;
        public void SetRequiresEnergy(bool setValue)
        {
            requiresEnergy = setValue;
        }

        public bool IsEnergized => isEnergized;
        public void SetIsEnergized(bool setValue)
        {
            isEnergized = setValue;
        }

        public bool IsBed => isBed;

        public void SetIsBed(bool setValue)
        {
            isBed = setValue;
        }

        // Faster name for Editor
        public void SetAlias(string editorName)
        {
            alias = editorName;
        }

        public void SetCustomNameByPlayer(string customName)
        {
            _customNameByPlayer = customName;
        }

        public void SetOwnedPropId(int newId)
        {
            ownedPropId = newId;
        }

        public void SetPrefabId(int newId)
        {
            prefabId = newId;
        }

        /// <summary>
        /// Copies the five date fields into the dateAdded object built by the constructor instead
        /// of storing newDate itself; newDate is dereferenced, so it must not be null.
        /// </summary>
        public void SetDateAdded(DateData newDate)
        {
            dateAdded.year = newDate.year;
            dateAdded.month = newDate.month;
            dateAdded.day = newDate.day;
            dateAdded.hour = newDate.hour;
            dateAdded.minute = newDate.minute;
        }

        public void SetPosition(float x, float y, float z)
        {
            posX = x; posY = y; posZ = z;
        }
        public void SetPosition(Vector3 fullPos) // overload
        {
            posX = fullPos.x; posY = fullPos.y; posZ = fullPos.z;
        }

        public void SetRotation(float x, float y, float z)
        {
            rotX = x; rotY = y; rotZ = z;
        }
        public void SetRotation(Quaternion fullRot) // overload
        {
            // Converts the quaternion to Euler degrees so that it fits the three stored floats,
            // which GetRotation turns back into a quaternion.
            rotX = fullRot.eulerAngles.x; rotY = fullRot.eulerAngles.y; rotZ = fullRot.eulerAngles.z;
        }

        public void SetSize(float x, float y, float z)
        {
            sizeX = x; sizeY = y; sizeZ = z;
        }
        public void SetSize(Vector3 fullSize)
        {
            sizeX = fullSize.x; sizeY = fullSize.y; sizeZ = fullSize.z;
        }
        #endregion "Setup"


        #region "Animals (only)"
        public bool IsAnimalHome => isAnimalHome;

        public AnimalIds[] GetAnimalListIds => animalListIds;

        public int GetAnimalItemsAvailable => animalItemsAvailable;

        public float GetAnimalFoodQty => animalFoodQty;

        public float GetAnimalWaterQty => animalWaterQty;

        public Vector3 GetAnimalHomePosition()
        {
            return new Vector3(animalSleepHomeX, animalSleepHomeY, animalSleepHomeZ);
        }

        /// <summary>
        /// 0 no food needed; 1 eat grass from the ground; 2 verify silo food;
        /// </summary>
        public int GetAnimalFoodType()
        {
            // Returns 1 as soon as any entry is a calf, cow, sheep or lamb, and 0 otherwise; for
            // example, {Cow} gives 1 and an empty array gives 0.
            for (int a = 0; a < animalListIds.Length; a++)
            {
                if (animalListIds[a] == AnimalIds.Calf ||
                    animalListIds[a] == AnimalIds.Cow ||
                    animalListIds[a] == AnimalIds.Sheep ||
                    animalListIds[a] == AnimalIds.Lamb)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Like SetPetHome, SetIsCrop, SetAsTreasureChest, SetIsStaffHouse and SetIsVacancyHouse,
        /// this only turns its role flag on, and nothing in this class turns it back off.
        /// </summary>
        public void SetAnimalHome()
        {
            isAnimalHome = true;
        }

        public void SetAnimalListId(AnimalIds[] animalTypes)
        {
            animalListIds = animalTypes;
        }

        /// <summary>
        /// Adds one item per call with no upper limit; AnimalRemoveAllItems is the only way back to
        /// 0.
        /// </summary>
        public void AnimalAddItemAvailable()
        {
            animalItemsAvailable += 1;
        }

        public void AnimalRemoveAllItems()
        {
            animalItemsAvailable = 0;
        }

        /// <summary>
        /// Adds the signed change and then clamps the result to 0..100: 95 with +10 gives 100, and
        /// 5 with -8 gives 0.
        /// </summary>
        public void AnimalFoodQtyChange(float changeValue)
        {
            animalFoodQty += changeValue;

            if (animalFoodQty <= 0)
            {
                animalFoodQty = 0;
            }
            if (animalFoodQty > 100f)
            {
                animalFoodQty = 100f;
            }
        }

        /// <summary>
        /// Same clamping for water: 50 with -20 gives 30, and 99 with +3 gives 100.
        /// </summary>
        public void AnimalWaterQtyChange(float changeValue)
        {
            animalWaterQty += changeValue;

            if (animalWaterQty <= 0)
            {
                animalWaterQty = 0;
            }
            if (animalWaterQty > 100f)
            {
                animalWaterQty = 100f;
            }
        }

        /// <summary>
        /// Stores both values as given, without the 0..100 clamp that the Change methods apply.
        /// </summary>
        public void AnimalFoodAndWaterSet(float food, float water)
        {
            animalFoodQty = food;
            animalWaterQty = water;
        }

        public void SetAnimalHomePosition(Vector3 fullPos)
        {
            animalSleepHomeX = fullPos.x;
            animalSleepHomeY = fullPos.y;
            animalSleepHomeZ = fullPos.z;
        }
        #endregion


        #region "Pets (only)"
        public bool IsPetHome => _isPetHome;

        public PetId[] GetPetListIds => _petListIds;

        public float GetPetFoodQty => _petFoodQty;

        public float GetPetWaterQty => _petWaterQty;

        public Vector3 GetPetHomePosition()
        {
            return new Vector3(_petSleepHomeX, _petSleepHomeY, _petSleepHomeZ);
        }

        public void SetPetHome()
        {
            _isPetHome = true;
        }

        public void SetPetListId(PetId[] petTypes)
        {
            _petListIds = petTypes;
        }

        /// <summary>
        /// Clamps pet food exactly like the animal version: 40 with -50 ends at 0.
        /// </summary>
        public void PetFoodQtyChange(float changeValue)
        {
            _petFoodQty += changeValue;

            if (_petFoodQty <= 0)
            {
                _petFoodQty = 0;
            }
            if (_petFoodQty > 100f)
            {
                _petFoodQty = 100f;
            }
        }

        public void PetWaterQtyChange(float changeValue)
        {
            _petWaterQty += changeValue;

            if (_petWaterQty <= 0)
            {
                _petWaterQty = 0;
            }
            if (_petWaterQty > 100f)
            {
                _petWaterQty = 100f;
            }
        }

        /// <summary>
        /// Like the animal setter, this stores the values without clamping.
        /// </summary>
        public void PetFoodAndWaterSet(float food, float water)
        {
            _petFoodQty = food;
            _petWaterQty = water;
        }

        public void SetPetHomePosition(Vector3 fullPos)
        {
            _petSleepHomeX = fullPos.x;
            _petSleepHomeY = fullPos.y;
            _petSleepHomeZ = fullPos.z;
        }
        #endregion


        #region "Power Generator / Solar Panel"
        public float GetEnergyFuelLeft => energyFuelLeft;

        /// <summary>
        /// Subtracts only while fuel is above 0, so the last tick can leave it negative: 0.5 left
        /// with an amount of 1 gives -0.5, and every later call then does nothing.
        /// </summary>
        public void PowerGeneratorUpdateTimer(float amount)
        {
            if (energyFuelLeft <= 0)
            {
                return;
            }
            energyFuelLeft -= amount;
        }

        /// <summary>
        /// Adds fuel and caps the result at 100: 80 plus 30 gives 100. A negative amount is not
        /// floored here.
        /// </summary>
        public void PowerGeneratorAddFuel(float amount)
        {
            energyFuelLeft += amount;
            if (energyFuelLeft > 100)
            {
                energyFuelLeft = 100;
            }
        }
        #endregion


        #region "Crafting (only)"
        public int GetCraftingItemId => craftingItemId;

        public int GetCraftingItemQty => craftingItemQty;

        public float GetCraftingTimerLeft => craftingTimerLeft;

        public float GetCraftingTotalTimer => craftingTotalTimer;

        /// <summary>
        /// When crafting, the real quantity is the qty multiplied with the output items for the recipe.
        /// This represents the real numbers to give xp and for the achievements.
        /// </summary>
        public int GetCraftingRealQtyForXp => craftingRealQtyForXp;

        /// <summary>
        /// timerToFinish fills both the remaining time and the total, so total minus remaining
        /// gives the elapsed time. realQty is stored apart from qty for the xp value.
        /// </summary>
        public void CraftingSetItem(int itemId, int qty, float timerToFinish, int realQty)
        {
            craftingItemId = itemId;
            craftingItemQty = qty;
            craftingTimerLeft = timerToFinish;
            craftingTotalTimer = timerToFinish;
            craftingRealQtyForXp = realQty;
        }

        /// <summary>
        /// Removes exactly 1 per call, so the caller's tick rate sets the time unit. It stops at or
        /// below 0 and while no item is set; a timer of 2.5 goes 1.5, 0.5, -0.5 and then stops.
        /// </summary>
        public void CraftingUpdateTimer()
        {
            if (craftingItemId == -1 || craftingTimerLeft <= 0)
            {
                return;
            }

            craftingTimerLeft -= 1;
        }

        public void CraftingReset()
        {
            craftingItemId = -1;
            craftingItemQty = 0;
            craftingTimerLeft = 0;
            craftingTotalTimer = 0;
            craftingRealQtyForXp = 0;
        }
        #endregion

        #region "Storage (only)"
        public bool IsStorage => isStorage;

        public bool IsRefrigerator => isRefrigerator;

        public bool IsAquarium => _isAquarium;

        public int GetStorageMaxItems => storageMaxItems;

        public List<ItemSaveData> GetStorageItemList => storageItemList;

        public bool IsSiloForAnimals => _isSiloForAnimals;

        public bool IsInsectHouse => _isInsectHouse;

        public bool IsWormery => _isWormery;

        public void SetIsStorage(bool toggle)
        {
            isStorage = toggle;
        }

        public void SetIsStorageRefrigerator(bool toggle)
        {
            isRefrigerator = toggle;
        }

        public void SetIsStorageAquarium(bool toggle)
        {
            _isAquarium = toggle;
        }

        public void SetIsSilo(bool toggle)
        {
            _isSiloForAnimals = toggle;
        }

        public void SetIsInsectHouse(bool toggle)
        {
            _isInsectHouse = toggle;
        }

        public void SetIsWormery(bool toggle)
        {
            _isWormery = toggle;
        }

        public void SetStorageMaxItems(int max)
        {
            storageMaxItems = max;
        }

        public void AddNewItemToStorage(ItemData refItem, ItemSaveData item)
        {
            // Verify if this item already exists in here by ID
            for (int a = 0; a < storageItemList.Count; a++)
            {
                // The match uses the data id of refItem, not of item. A stackable match adds
                // item's quantity to the existing entry and does not store item itself. A
                // non-stackable match breaks out of the loop, so item is appended as a separate
                // entry, as it is when the list is empty or nothing matches.
                if (storageItemList[a].GetItemDataId == refItem.GetItemDataId)
                {
                    if (!refItem.IsStackable)
                    {
                        break;
                    }
                    storageItemList[a].AddQuantity(item.GetQuantity);
                    return;
                }
            }

            storageItemList.Add(item);
        }

        /// <summary>
        /// Returns: 1 if removed successfully; 0 if only decrease the qty; -1 if item not found.
        /// </summary>
        public int RemoveItemFromStorage(int uniqueId, bool removeAll, int qty)
        {
            // Looks items up by unique id. qty is negated before it is added, so callers pass a
            // positive count: an entry of 5 with qty 2 leaves 3 and returns 0, and qty 5 or more
            // removes the entry and returns 1. removeAll ignores qty.
            for (int a = 0; a < storageItemList.Count; a++)
            {
                // Find by its unique ID autogenerated when item is created
                if (storageItemList[a].GetUniqueSystemId == uniqueId)
                {
                    if (removeAll)
                    {
                        // Returning right after RemoveAt means the loop never runs on with the
                        // shifted indices.
                        storageItemList.RemoveAt(a);
                        return 1;
                    }

                    storageItemList[a].AddQuantity(-qty);
                    if (storageItemList[a].GetQuantity <= 0)
                    {
                        storageItemList.RemoveAt(a);
                        return 1; // Item was removed from the list as not possible 0 + qty
                    }
                    return 0;
                }
            }
            return -1; // Not found
        }

        public void RemoveAllItemsFromStorage()
        {
            storageItemList.Clear();
        }

        public void RemoveItemFromStorageByOnline(int itemRefId, float resLeft, bool removeAll, int qty)
        {
            // Find by ID in the storage - over equipment doesnt use UniqueID in equipment not in storage when we play online
            for (int b = 0; b < storageItemList.Count; b++)
            {
                // Matches on item-data id plus an exact float comparison of the remaining
                // resistance. Here too qty is negated. If an entry only shrinks, the loop goes on,
                // so later entries with the same id and resistance are reduced as well.
                if (storageItemList[b].GetItemDataId == itemRefId &&
                    storageItemList[b].GetResistanceLeft == resLeft)
                {
                    if (removeAll)
                    {
                        storageItemList.RemoveAt(b);
                        return;
                    }

                    storageItemList[b].AddQuantity(-qty);
                    if (storageItemList[b].GetQuantity <= 0)
                    {
                        storageItemList.RemoveAt(b);
                        return;
                    }
                }
            }
        }
        #endregion

        #region "Shop (only)"
        public bool IsShop => isShop;

        public int GetShopMaxItems => shopMaxItems;

        public List<ItemSaveData> GetShopItemList => shopItemList;

        public int GetShopCoinsToCollect => shopCoinsToCollect;

        public int GetShopIconId => shopIconId;

        public int GetShopColorId => shopColorId;

        public bool GetShopIsOpen => shopIsOpen;

        public int GetShopHasSeller => _shopHasSeller;

        public void SetIsShop(bool toggle)
        {
            isShop = toggle;
        }

        public void SetShopMaxItems(int max)
        {
            shopMaxItems = max;
        }

        public void SetShopIconId(int iconId)
        {
            shopIconId = iconId;
        }

        public void SetShopColorId(int setId)
        {
            shopColorId = setId;
        }

        public void SetShopIsOpen(bool setId)
        {
            shopIsOpen = setId;
        }

        public void SetShopHasSeller(int setValue)
        {
            _shopHasSeller = setValue;
        }

        public void AddNewItemToShop(ItemData refItem, ItemSaveData item)
        {
            // Verify if this item already exists in here by ID
            for (int a = 0; a < shopItemList.Count; a++)
            {
                // Unlike the storage version, the match compares the incoming item's own data id,
                // while stackability is still read from refItem.
                if (shopItemList[a].GetItemDataId == item.GetItemDataId)
                {
                    if (!refItem.IsStackable)
                    {
                        break;
                    }
                    shopItemList[a].AddQuantity(item.GetQuantity);
                    return;
                }
            }

            shopItemList.Add(item);
        }

        /// <summary>
        /// Returns: 1 if removed successfully; 0 if only decrease the qty; -1 if item not found.
        /// </summary>
        public int RemoveItemFromShop(int uniqueId, bool removeAll, int quantity = -1)
        {
            // quantity is added as given, not negated, so a decrease needs a negative value; the
            // default of -1 takes one away. An entry of 3 with -1 leaves 2 and returns 0, and an
            // entry of 1 with -1 removes it and returns 1.
            for (int a = 0; a < shopItemList.Count; a++)
            {
                // Find by its unique ID autogenerated when item is created
                if (shopItemList[a].GetUniqueSystemId == uniqueId)
                {
                    if (removeAll)
                    {
                        shopItemList.RemoveAt(a);
                        return 1;
                    }

                    shopItemList[a].AddQuantity(quantity);
                    if (shopItemList[a].GetQuantity <= 0)
                    {
                        shopItemList.RemoveAt(a);
                        return 1; // Item was removed from the list as not possible 0 + qty
                    }
                    return 0;
                }
            }
            return -1; // Not found
        }

        public void RemoveItemFromShopByOnline(int itemRefId, float resLeft, int qty, bool removeAll)
        {
            // Find by ID in the storage - over equipment doesnt use UniqueID in equipment not in storage when we play online
            for (int b = 0; b < shopItemList.Count; b++)
            {
                if (shopItemList[b].GetItemDataId == itemRefId &&
                    shopItemList[b].GetResistanceLeft == resLeft)
                {
                    if (removeAll)
                    {
                        shopItemList.RemoveAt(b);
                        return;
                    }

                    // Mathf.Abs(qty) * -1 turns either sign into a decrease: qty 2 and qty -2 both
                    // subtract 2. Note that qty comes before removeAll here, the reverse of the
                    // storage version.
                    shopItemList[b].AddQuantity(Mathf.Abs(qty) * -1);
                    if (shopItemList[b].GetQuantity <= 0)
                    {
                        shopItemList.RemoveAt(b);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the coin total without a floor; only ChangeCoinsToCollect keeps the total at
        /// zero or above.
        /// </summary>
        public void SetCoinsToCollect(int setValue)
        {
            shopCoinsToCollect = setValue;
        }

        public void ChangeCoinsToCollect(int addValue)
        {
            // A signed change, floored at 0: 10 with -15 leaves 0.
            shopCoinsToCollect += addValue;

            if (shopCoinsToCollect < 0)
            {
                shopCoinsToCollect = 0;
            }
        }
        #endregion

        #region "Crop (only)"
        public bool IsCrop => isCrop;

        public int GetCropItemIdPlanted => cropItemIdPlanted;

        public int GetCropDaysLeftToHarvest => cropDaysLeftToHarvest;

        public bool IsCropWatered => cropWatered;

        public bool IsCropFertilized => cropFertilized;

        public void SetIsCrop()
        {
            isCrop = true;
        }

        /// <summary>
        /// Resets only the damaged flag; cropWatered and cropFertilized keep their values from
        /// before planting.
        /// </summary>
        public void CropPlantItem(int itemId, int daysToHarvest)
        {
            cropItemIdPlanted = itemId;
            cropDaysLeftToHarvest = daysToHarvest;
            cropDamaged = false;
        }

        public void CropUpdateHarvestDay()
        {
            // Only reduce the timer if the plant was watered, otherwise, it will not grow
            if (cropWatered)
            {
                // Clearing the flag uses up the watering, so each day needs a new CropSetWatered
                // call; 3 days to harvest take three watered updates.
                cropDaysLeftToHarvest -= 1;
                cropWatered = false;
            }

            // Check if the timer is not below zero
            if (cropDaysLeftToHarvest < 0)
            {
                cropDaysLeftToHarvest = 0;
            }
        }

        public void CropSetWatered()
        {
            cropWatered = true;
        }

        /// <summary>
        /// Clears fertilized and damaged, but leaves cropItemIdPlanted and the day counter as they
        /// are.
        /// </summary>
        public void CropHarvest()
        {
            cropFertilized = false;
            cropDamaged = false;
        }

        public void CropSetFertilized(bool upgraded)
        {
            cropFertilized = true;

            // When the crop is already ripe, only the fertilized flag changes.
            if (cropDaysLeftToHarvest == 0)
            {
                return;
            }

            // If upgraded, crop is reduced by 2; otherwise, crop is reduced by 1.5
            var amountReduction = Mathf.RoundToInt(cropDaysLeftToHarvest / (upgraded ? 2 : 1.5f));
            cropDaysLeftToHarvest -= amountReduction;

            // The crop needs at least 1 day to grow
            if (cropDaysLeftToHarvest < 1)
            {
                // Example: 1 day normal gives round(0.67) = 1, which would leave 0, so the count
                // is raised back to 1.
                cropDaysLeftToHarvest = 1;
            }
        }
        #endregion

        #region "Sprinklers"
        public bool CanWaterCrops => canWaterCrops;

        /// <summary>
        /// Base distance from this prop to the CenterOver for a Crop.
        /// This is called "base" because the QSkill can increase this range to water.
        /// </summary>
        public float GetWaterCropDistance => waterCropDistance;

        /// <summary>
        /// If not called, Unity will assume that the component PropSprinkler
        /// does not exist or is deactivated for crops.
        /// </summary>
        public void SetCanWaterCrops()
        {
            // This only ever turns the flag on; GetWaterCropDistance holds the base range stored
            // by SetWaterCropDistance.
            canWaterCrops = true;
        }

        public void SetWaterCropDistance(float setValue)
        {
            waterCropDistance = setValue;
        }
        #endregion

        #region "Quests"
        public int GetQuestIdActivatedToThisProp => questIdActivatedToThisProp;

        public int GetQuestPhaseToThisProp => questPhaseToThisProp;

        public void SetQuestDetailsForProp(int id, int phase)
        {
            // Both quest values are written together; questIdActivatedToThisProp starts at -1 from
            // the constructor.
            questIdActivatedToThisProp = id;
            questPhaseToThisProp = phase;
        }
        #endregion


        #region "Treasure Chest (only)"
        public bool IsTreasureChest => isTreasureChest;

        public int GetTreasureIdToSpawnFrom => _treasureIdToSpawnFrom;

        public bool IsTreasureChestSpawnedAlready => treasureChestSpawnedAlready;

        public int GetTreasureChestRequireKeyItemId => treasureChestRequireKeyItemId;

        public bool IsTreasureChestUnlocked => treasureChestUnlocked;

        public void SetAsTreasureChest()
        {
            isTreasureChest = true;
        }

        public void SetTreasureIdFrom(int tId)
        {
            _treasureIdToSpawnFrom = tId;
        }

        public void SetTreasureSpawnedAlready()
        {
            // Once this is set, nothing here clears it, so IsTreasureChestSpawnedAlready stays
            // true for this saved prop.
            treasureChestSpawnedAlready = true;
        }

        public void SetTreasureChestRequireKeyItemId(int keyId)
        {
            treasureChestRequireKeyItemId = keyId;
        }

        public void SetTreasureChestUnlocked()
        {
            treasureChestUnlocked = true;
        }
        #endregion


        #region "Garages (only)"
        public bool IsGarageSmall => isGarageSmall;

        public bool IsGarageBig => isGarageBig;

        public Vector3 GetVehicleHomePosition()
        {
            return new Vector3(vehicleHomeX, vehicleHomeY, vehicleHomeZ);
        }

        public void SetGarage(bool isBig)
        {
            // Keeps the two garage flags exclusive: true sets only big and false sets only small,
            // so after any call exactly one of them is on.
            isGarageSmall = !isBig;
            isGarageBig = isBig;
        }
        public void SetVehicleHomePosition(Vector3 fullPos)
        {
            vehicleHomeX = fullPos.x;
            vehicleHomeY = fullPos.y;
            vehicleHomeZ = fullPos.z;
        }
        #endregion

        #region "Staff House (only)"
        public bool IsStaffHouse => _isStaffHouse;

        public int GetStaffSlotsAvailable => _staffSlots;

        public List<int> GetStaffLivingInside => _staffLivingInside;

        /// <summary>
        /// True when at least one staff id is in the list.
        /// </summary>
        public bool IsStaffLivingIn => _staffLivingInside.Count > 0;

        public void SetIsStaffHouse()
        {
            _isStaffHouse = true;
        }

        public void SetStaffSlots(int nr)
        {
            _staffSlots = nr;
        }

        public void AddStaffIdLivingIn(int staffId)
        {
            // A linear scan skips ids already in the list, so adding the same staff twice has no
            // effect.
            for (int a = 0; a < _staffLivingInside.Count; a++)
            {
                if (_staffLivingInside[a] == staffId)
                {
                    return;
                }
            }
            _staffLivingInside.Add(staffId);
        }

        public void RemoveStaffIdLivingIn(int staffId)
        {
            // Removes only the first matching id and does nothing if the id is absent.
            for (int a = 0; a < _staffLivingInside.Count; a++)
            {
                if (_staffLivingInside[a] == staffId)
                {
                    _staffLivingInside.RemoveAt(a);
                    return;
                }
            }
        }

        public void CleanStaffLivingInside()
        {
            // Replaces the list instead of clearing it, so a list obtained earlier from
            // GetStaffLivingInside keeps its old ids and is no longer the saved one.
            _staffLivingInside = new List<int>();
        }

        public Vector3 GetStaffHomePosition()
        {
            return new Vector3(_staffHomePosX, _staffHomePosY, _staffHomePosZ);
        }

        public void SetStaffHomePosition(Vector3 fullPos)
        {
            _staffHomePosX = fullPos.x;
            _staffHomePosY = fullPos.y;
            _staffHomePosZ = fullPos.z;
        }
        #endregion


        #region "Vacancy House (only)"
        public bool IsVacancyHouse => _isVacancyHouse;

        public bool IsGuestInside => _isGuestInside;

        public void SetIsVacancyHouse()
        {
            _isVacancyHouse = true;
        }

        public void SetGuestInsideVacancyHouse(bool toggle)
        {
            // Unlike the one-way role setters, this flag can be switched both on and off.
            _isGuestInside = toggle;
        }

        public Vector3 GetVacancyHomePosition()
        {
            return new Vector3(_vacancyHomePosX, _vacancyHomePosY, _vacancyHomePosZ);
        }

        public void SetVacancyHomePosition(Vector3 fullPos)
        {
            // The vacancy home spot is stored as three floats, like every other position in this
            // class.
            _vacancyHomePosX = fullPos.x;
            _vacancyHomePosY = fullPos.y;
            _vacancyHomePosZ = fullPos.z;
        }
        #endregion
    }
}
#pragma warning restore CS1591
