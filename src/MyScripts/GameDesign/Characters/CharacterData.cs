/*
 * Holds a character's saved state: appearance, level and XP, health and stamina, coins, per-skill
 * levels and XP, buff values and the item inventory. All changes to that state go through its
 * methods. The constructor sizes the skill and buff arrays and stores the two XP-per-level
 * multipliers. The XP methods use those multipliers: AddXpPoint first feeds skill XP through
 * AddSkillXp and then character XP. AddNewItem stacks, auto-equips, picks a quick slot and
 * re-sorts. RemoveItem and the lookup methods search the same inventory list, which holds both
 * worn items and bag items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;

namespace MyScripts.GameDesign.Characters
{
    /*
     * Every interaction with the character (collect, cook, equip, etc) must be done here, and the character system will know what to do.
     * 
     * For example: to add an item to the character inventory, you will do here using AddNewItem() method.
     */
    [Serializable]
    public class CharacterData
    {
        [Header("======== MAIN DATA")]
        [SerializeField] private string characterName;
        [SerializeField] private int level;
        [SerializeField] private int levelXpPoints;
        [SerializeField] private int gender; //0 male, 1 female
        [SerializeField] private ColorTypes hairColor;
        [SerializeField] private int hairType;
        [SerializeField] private ColorTypes skinColor;
        [SerializeField] private int faceType;
        [SerializeField] private int infancy;

        [SerializeField] private float maxStamina;

        [SerializeField] private float currentHealth;
        [SerializeField] private float currentStamina;

        [SerializeField] private int coins;
        /// <summary>
        /// Indexed by (int)SkillType and sized by nrSkills. AddSkillXp keeps each level within
        /// 0..5.
        /// </summary>
        [SerializeField] private int[] skillListLevel;
        /// <summary>
        /// Holds each skill's XP progress inside its current level, not a lifetime total, because a
        /// level-up subtracts that level's threshold.
        /// </summary>
        [SerializeField] private int[] skillListXp;
        /// <summary>
        /// When set, GetMaxHealth grows by 60 per level instead of 50.
        /// </summary>
        [SerializeField] private bool _isUsingAccessoryForHealth;
        [SerializeField] private bool _isUsingAccessoryForDamage;

        [Header("======== SURVIVAL STATS")]
        [Tooltip("Check enum PlayerBuffs for the order.")]
        [SerializeField] private float[] buffersList;

        [Header("======== INVENTORY")]
        [SerializeField] private List<ItemSaveData> itemsInventory;

        [Tooltip("Item equipped on hands - Usually used for weapons or tools.")]
        [SerializeField] private int itemUniqIdEquippedOnHands;

        [Tooltip("Amount of items the equipped bag can hold.")]
        [SerializeField] private int itemSlotsByBag;

        /// <summary>
        /// Neither multiplier carries SerializeField. They only get values from
        /// SetLevelXpPerLevelRequired, which the constructor calls.
        /// </summary>
        private int levelXpPerLevelRequired;
        private int skillXpPerLevelRequired;
        /// <summary>
        /// Once level reaches this cap, AddXpPoint stops adding character XP but still feeds skill
        /// XP.
        /// </summary>
        private const int _maxLevelCap = 99;

        /// <summary>
        /// Builds a fresh character at level 1 with 100 health and stamina, every skill at level 0
        /// with no XP, and every buff at 0.
        /// </summary>
        public CharacterData(int nrSkills, int nrBuffers, int xpCharRequired, int xpSkillRequired)
        {
            characterName = "New Character";
            level = 1;
            levelXpPoints = 0;
            gender = 1;
            hairColor = ColorTypes.White;
            hairType = 0;
            skinColor = ColorTypes.White;
            faceType = 0;
            maxStamina = 100;
            currentHealth = 100;
            currentStamina = maxStamina;
            coins = 0;

            skillListLevel = new int[nrSkills];
            skillListXp = new int[nrSkills];
            for (int i = 0; i < nrSkills; i++)
            {
                skillListLevel[i] = 0;
                skillListXp[i] = 0;
            }

            buffersList = new float[nrBuffers];
            for (int i = 0; i < nrBuffers; i++)
            {
                buffersList[i] = 0;
            }

            itemsInventory = new List<ItemSaveData>();
            // Stores the multipliers read by GetLevelXpPointsToNextLevel,
            // GetSkillXpPointsToNextLevel, AddSkillXp and SetSkillPoints.
            SetLevelXpPerLevelRequired(xpCharRequired, xpSkillRequired);
        }

        public void SetCharacterName(string option)
        {
            characterName = option;
        }

        public void SetLevel(int option)
        {
            level = option;
        }

        public void SetLevelXpPoints(int option)
        {
            levelXpPoints = option;
        }
        
        public void SetLevelXpPerLevelRequired(int xpChar, int xpSkill)
        {
            levelXpPerLevelRequired = xpChar;
            skillXpPerLevelRequired = xpSkill;
        }

        public void SetGender(int option)
        {
            gender = option;
        }

        /// <summary>
        /// The color int is cast to ColorTypes as given; no range check is made.
        /// </summary>
        public void SetHairDetails(int type, int color)
        {
            hairType = type;
            hairColor = (ColorTypes)color;
        }
        
        public void SetFaceType(int option)
        {
            faceType = option;
        }

        public void SetSkinColor(int option)
        {
            skinColor = (ColorTypes)option;
        }

        public int SetInfancy
        {
            set => infancy = value;
        }

        public int SetCoins
        {
            set => coins = value;
        }

        #region Getters
        public string GetCharacterName => characterName;

        public int GetLevel => level;

        public int GetLevelXpPoints => levelXpPoints;

        /// <summary>
        /// The threshold grows linearly with level. With 100 per level, a level 3 character needs
        /// 300 XP. AddXpPoint subtracts the threshold on level-up, so this is measured from the
        /// leftover.
        /// </summary>
        public int GetLevelXpPointsToNextLevel => level * levelXpPerLevelRequired;

        public int GetGender => gender;

        public ColorTypes GetHairColor => hairColor;

        public int GetHairType => hairType;

        public ColorTypes GetSkinColor => skinColor;

        public int GetFaceType => faceType;

        public int GetInfancy => infancy;

        /// <summary>
        /// Computed from level rather than stored, so it rises as soon as level changes. Current
        /// health is only clamped to it inside UpdateHealth.
        /// </summary>
        public float GetMaxHealth
        {
            get
            {
                // At level 10 the result is 550, or 650 with the health accessory. At level 99, 50
                // + 50 * 99 is exactly 5000, while 50 + 60 * 99 = 5990 is capped to 5000.
                const float maxHealthCap = 5000;
                return _isUsingAccessoryForHealth
                    ? Mathf.Min(maxHealthCap, 50 + 60 * level)
                    : Mathf.Min(maxHealthCap, 50 + 50 * level);
            }
        }

        public float GetCurrentHealth => currentHealth;

        public float GetMaxStamina => maxStamina;

        public float GetCurrentStamina => currentStamina;

        public int GetCoins => coins;

        public int[] GetSkillListLevel => skillListLevel;

        public int[] GetSkillListXp => skillListXp;

        /// <summary>
        /// Computed as (current skill level + 1) times the skill multiplier. For example, level 2
        /// with 100 per level gives 300.
        /// </summary>
        public int GetSkillXpPointsToNextLevel(SkillType skill) => ((int)skillListLevel.GetValue((int)skill) + 1) * skillXpPerLevelRequired;

        public float[] GetBuffersList => buffersList;

        public List<ItemSaveData> GetItemsInventory => itemsInventory;

        public int GetItemUniqIdEquippedOnHands => itemUniqIdEquippedOnHands;

        public int GetItemSlotsByBag => itemSlotsByBag;

        /// <summary>
        /// Returns the first entry whose quick slot matches, or null when the slot is empty.
        /// </summary>
        public ItemSaveData GetItemOnQuickSlot(int slotNr)
        {
            return itemsInventory.Find(t => t.GetQuickSlot == slotNr);
        }

        /// <summary>
        /// Walks itemsToCheck in order, so earlier entries take priority. For each one, it scans
        /// inventory items with the same item data id and returns the first that is not the
        /// excluded unique id and still has resistance left. Worn items are included. It returns
        /// null when nothing qualifies.
        /// </summary>
        public ItemSaveData GetItemThatCanRepair(List<ItemData> itemsToCheck, int itemUniqueIdToExclude)
        {
            for (int i = 0; i < itemsToCheck.Count; i++)
            {
                List<ItemSaveData> sameTypeItems = itemsInventory.FindAll(t => t.GetItemDataId == itemsToCheck[i].GetItemDataId);
                for (int j = 0; j < sameTypeItems.Count; j++)
                {
                    if (sameTypeItems[j].GetUniqueSystemId!= itemUniqueIdToExclude && sameTypeItems[j].GetResistanceLeft > 0)
                    {
                        return sameTypeItems[j];
                    }
                }
            }

            return null;
        }

        public ItemSaveData GetWearingItemByType(ItemType iType)
        {
            return itemsInventory.Find(t => t.GetItemType == iType && t.IsEquippedInBody);
        }

        /// <summary>
        /// Worn items are matched only by type and IsEquippedInBody. The auto-equip check in
        /// AddNewItem relies on this.
        /// </summary>
        public bool IsItemOfTypeEquipped(ItemType iType)
        {
            return itemsInventory.Find(t => t.GetItemType == iType && t.IsEquippedInBody) != null;
        }

        public ItemSaveData GetSavedItemByUniqueId(int id)
        {
            return itemsInventory.Find(x => x.GetUniqueSystemId == id);
        }

        public ItemSaveData GetSavedItemByItemId(int id)
        {
            return itemsInventory.Find(x => x.GetItemDataId == id);
        }

        /// <summary>
        /// Returns the first entry of that item data id that is not worn, skipping a worn copy.
        /// </summary>
        public ItemSaveData GetSavedItemByItemIdNotWearing(int id)
        {
            return itemsInventory.Find(x => x.GetItemDataId == id && !x.IsEquippedInBody);
        }
        
        /// <summary>
        /// Counts inventory entries, not quantities, so a stack of 20 counts as one.
        /// </summary>
        public int GetNumberOfItemsInsideBag => itemsInventory.FindAll(x=>!x.IsEquippedInBody).Count;

        /// <summary>
        /// Adds the quantity of every entry with that item data id, worn ones included.
        /// </summary>
        public int GetSavedItemQuantityByItemId(int id)
        {
            return itemsInventory.FindAll(x => x.GetItemDataId == id).Sum(x => x.GetQuantity);
        }

        /// <summary>
        /// A quick slot of -1 means the item sits in no slot.
        /// </summary>
        public bool GetIfThereIsAnyQuickSlots()
        {
            return itemsInventory.Find(x => x.GetQuickSlot != -1) != null;
        }

        public ItemSaveData GetFirstQuickSlotItem()
        {
            return itemsInventory.Find(x => x.GetQuickSlot != -1);
        }

        public bool GetSpoiledItem()
        {
            return itemsInventory.Any(x => x.GetItemDataId == 14);
        }
        #endregion

        #region Updater
        /// <summary>
        /// Clamps the result to GetMaxHealth. Any value below 1 becomes 0, so 0.5 left after damage
        /// reads as 0.
        /// </summary>
        public void UpdateHealth(float amount)
        {
            currentHealth += amount;

            if (currentHealth > GetMaxHealth)
            {
                currentHealth = GetMaxHealth;
            }

            if (currentHealth < 1)
            {
                currentHealth = 0;
            }
        }

        /// <summary>
        /// Clamps stamina to 0..100 using the literal 100.
        /// </summary>
        public void UpdateStamina(float amount)
        {
            currentStamina += amount;
            if (currentStamina > 100)
            {
                currentStamina = 100;
            }

            if (currentStamina < 0)
            {
                currentStamina = 0;
            }
        }

        /// <summary>
        /// Adds a signed amount to one buff and clamps it to 0..100. The enum value must be inside
        /// buffersList, or the index throws.
        /// </summary>
        public void UpdateBufferStat(PlayerBuffs stat, float amount)
        {
            buffersList[(int)stat] += amount;
            if (buffersList[(int)stat] > 100)
            {
                buffersList[(int)stat] = 100;
            }

            if (buffersList[(int)stat] < 0)
            {
                buffersList[(int)stat] = 0;
            }
        }

        /// <summary>
        /// Subtracting 100 from each entry sends every buff to the lower clamp of 0, whatever its
        /// value was.
        /// </summary>
        public void UpdateBufferStatToAllGood()
        {
            for (int i = 0; i < buffersList.Length; i++)
            {
                UpdateBufferStat((PlayerBuffs)i, -100);
            }
        }

        /// <summary>
        /// Applies the signed amount with no bounds.
        /// </summary>
        public void AddOrRemoveCoins(int amount)
        {
            coins += amount;
        }

        /// <summary>
        /// Returns 0 for no level-up, 1 when the character levels, 2 when the skill levels and 3
        /// when both do. Only one character level is gained per call. For example, with 100 per
        /// level, at level 1 with 0 XP, adding 250 leaves 150 XP at level 2, and the next threshold
        /// is 200.
        /// </summary>
        public int AddXpPoint(int point, SkillType skill)
        {
            int gainType = 0;
            if (AddSkillXp(skill, point))
            {
                gainType = 2;
            }

            // Skill XP has already been applied above, so skills keep growing after the character
            // cap.
            if (level >= _maxLevelCap)
            {
                return gainType;
            }

            levelXpPoints += point;
            if (levelXpPoints >= GetLevelXpPointsToNextLevel)
            {
                levelXpPoints -= GetLevelXpPointsToNextLevel;
                if (levelXpPoints < 0)
                {
                    Debug.LogError("ERROR: character LEVEL gained too MUCH XP");
                }

                level++;
                gainType = gainType == 2 ? 3 : 1;
            }

            return gainType;
        }

        //[B] to skills only, but it's called from character AddXpPoint()
        private bool AddSkillXp(SkillType skillId, int skillXp)
        {
            if (skillId == SkillType.NoSkill)
            {
                return false;
            }

            int skillIdInt = (int)skillId;
            skillListXp[skillIdInt] += skillXp;
            // From level 5 up, the XP is pinned at (level + 1) times the multiplier (600 with 100)
            // and no more levels are gained.
            if (skillListLevel[skillIdInt] >= 5)
            {
                skillListXp[skillIdInt] = (skillListLevel[skillIdInt] + 1) * skillXpPerLevelRequired;
                return false;
            }

            int xpToCheck = skillXpPerLevelRequired;
            if (skillListLevel[skillIdInt] == 0)
            {
                xpToCheck /= 2;
            }

            if (skillListXp[skillIdInt] >= (skillListLevel[skillIdInt] + 1) * xpToCheck)
            {
                skillListXp[skillIdInt] -= (skillListLevel[skillIdInt] + 1) * xpToCheck;
                if (skillListXp[skillIdInt] < 0)
                {
                    Debug.LogError("ERROR: character SKILL gained too MUCH XP");
                }

                skillListLevel[skillIdInt]++;
                if (skillListLevel[skillIdInt] < 0)
                {
                    skillListLevel[skillIdInt] = 0;
                }

                // Caps the skill level at 5 and clears its XP.
                if (skillListLevel[skillIdInt] > 5)
                {
                    skillListLevel[skillIdInt] = 5;
                    skillListXp[skillIdInt] = 0;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds a skill from a total XP amount. It resets the level to 0, then feeds AddSkillXp
        /// chunks equal to each level's threshold so every call levels up once. The remainder below
        /// the next threshold is passed as plain XP. With 100 per level, a total of 300 goes in as
        /// 50 (level 1), then 200 (level 2), then 50 left over.
        /// </summary>
        public void SetSkillPoints(SkillType skillId, int skillXp)
        {
            int skillIdInt = (int)skillId;
            skillListLevel[skillIdInt] = 0;
            int xpToCheck = skillXp;
            do
            {
                int finalXpLevel = skillXpPerLevelRequired;
                if (skillListLevel[skillIdInt] == 0)
                {
                    finalXpLevel /= 2;
                }

                int xpToAdd = (skillListLevel[skillIdInt] + 1) * finalXpLevel;
                if (xpToCheck >= xpToAdd)
                {
                    xpToCheck -= xpToAdd;
                    AddSkillXp(skillId, xpToAdd);
                }
                else
                {
                    AddSkillXp(skillId, xpToCheck);
                    break;
                }
            } while (xpToCheck > 0);
        }

        #region Items
        /// <summary>
        /// If a stackable item of the same data id is in the bag, its quantity grows and the method
        /// returns early, skipping equip, quick slot and sort. Otherwise itemSavedCopied itself is
        /// stored as a new entry. Before that, it may be worn if no item of its type is worn, and
        /// it may get the first free quick slot.
        /// </summary>
        public void AddNewItem(ItemData refItem, int amount, ItemSaveData itemSavedCopied)
        {
            for (int i = 0; i < itemsInventory.Count; i++)
            {
                if (itemsInventory[i].GetItemDataId == refItem.GetItemDataId)
                {
                    // A stackable match that is being worn is passed over, so the search continues
                    // for a bag copy.
                    if (refItem.IsStackable && !itemsInventory[i].IsEquippedInBody)
                    {
                        itemsInventory[i].AddQuantity(amount);
                        return;
                    }
                    // Any non-stackable match ends the search at once, and a new entry is always
                    // added.
                    if (!refItem.IsStackable)
                    {
                        break;
                    }
                }
            }

            // Auto-equips only when nothing of this type is already worn. A bag also sets the slot
            // count from its base power, rounded to the nearest int.
            if (refItem.IsEquippableOnBody && !IsItemOfTypeEquipped(refItem.GetItemType))
            {
                itemSavedCopied.SetEquippedBody = true;
                if (refItem.GetItemType == ItemType.Bag)
                {
                    itemSlotsByBag = (int)Mathf.Round(refItem.GetBasePower);
                }
            }

            // Only these item types can receive a quick slot when they are picked up.
            if (refItem.GetItemType == ItemType.Drink || refItem.GetItemType == ItemType.Food ||
                refItem.GetItemType == ItemType.Weapon || refItem.GetItemType == ItemType.Tool ||
                refItem.GetItemType == ItemType.Medicine || refItem.GetItemType == ItemType.Material)
            {
                // Slots 1 through 9 are tried in order, and the first unused one is taken. If all
                // are used, the item keeps its own quick slot value.
                for (int i = 1; i < 10; i++) //[C] change these numbers if we add more quick slots
                {
                    // A plain material without any of these uses breaks out on the first pass and
                    // gets no quick slot.
                    if (refItem.GetItemType == ItemType.Material && 
                        !refItem.IsAnimalFood && 
                        !refItem.IsAnimalWater &&
                        !refItem.CanCollectMilk &&
                        !refItem.IsFertilizer &&
                        !refItem.CanStoreWaterToDrink &&
                        !refItem.CanBePlanted)
                    {
                        break;
                    }
                    if (itemsInventory.Find(x => x.GetQuickSlot == i) == null)
                    {
                        itemSavedCopied.SetQuickSlot = i;
                        break;
                    }
                }
            }


            itemsInventory.Add(itemSavedCopied);
            SortInventoryItems();
        }

        //return: 
        //1 = all items were removed, so you can equip another item or do other stuffs related to 1 quantity remained
        //0 = quantity was reduced, but there are items left
        //-1 = item not found
        public int RemoveItem(int uniqueId, bool removeAll = false, int qtyToRemove = 1)
        {
            Debug.Log($"Trying to remove item unique ID {uniqueId}, removeAll: {removeAll}");
            for (int i = 0; i < itemsInventory.Count; i++)
            {
                // Worn entries never match, so removing a worn item returns -1.
                if (itemsInventory[i].GetUniqueSystemId == uniqueId && !itemsInventory[i].IsEquippedInBody)
                {
                    if (removeAll)
                    {
                        Debug.Log($"Removed all, return 1");
                        itemsInventory.RemoveAt(i);
                        return 1;
                    }
                    // qtyToRemove is subtracted by adding its negative through AddQuantity.
                    itemsInventory[i].AddQuantity(qtyToRemove * -1);
                    if (itemsInventory[i].GetQuantity <= 0)
                    {
                        Debug.Log($"Removed enough to become empty, return 1");
                        itemsInventory.RemoveAt(i);
                        return 1;
                    }
                    Debug.Log($"Removed all possible, but there is more left, return 0");
                    return 0;
                }
            }

            return -1;
        }

        /// <summary>
        /// Orders by item type, highest first, and within a type by subtype, lowest first.
        /// </summary>
        public void SortInventoryItems()
        {
            itemsInventory.Sort((x, y) =>
            {
                int num = y.GetItemType.CompareTo(x.GetItemType);
                return num == 0 ? x.GetSubType.CompareTo(y.GetSubType) : num;
            });
        }

        /// <summary>
        /// Clears only the first entry already holding slotNr, then gives that slot to itemSaved.
        /// It does not check that itemSaved is in the inventory, and it always returns true.
        /// </summary>
        public bool AssignQuickSlot(ItemSaveData itemSaved, int slotNr)
        {
            for (int i = 0; i < itemsInventory.Count; i++)
            {
                if (itemsInventory[i].GetQuickSlot == slotNr)
                {
                    itemsInventory[i].SetQuickSlot = -1;
                    break;
                }
            }

            itemSaved.SetQuickSlot = slotNr;

            return true;
        }

        /// <summary>
        /// Flips the worn flag on the entry with that unique id and returns false when there is
        /// none. The caller supplies isBag and bagPower, and taking a bag off sets the slot count
        /// to 0.
        /// </summary>
        public bool SetWearingItem(int itemUniqueId, bool equip, bool isBag, int bagPower)
        {
            ItemSaveData saveItem = itemsInventory.Find(t => t.GetUniqueSystemId == itemUniqueId);
            if (saveItem == null)
            {
                return false;
            }
            saveItem.SetEquippedBody = equip;
            if (isBag)
            {
                itemSlotsByBag = equip ? bagPower : 0;
            }

            return true;
        }

        public void SetItemEquippedOnHands(int uniqId)
        {
            itemUniqIdEquippedOnHands = uniqId;
        }

        /// <summary>
        /// Current health is not re-clamped here. A lower maximum only takes effect at the next
        /// UpdateHealth.
        /// </summary>
        public void SetUsingAccessoryForHealth(bool toggle)
        {
            _isUsingAccessoryForHealth = toggle;
        }
        #endregion
        #endregion
    }
}
