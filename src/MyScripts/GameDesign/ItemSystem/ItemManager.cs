using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.ItemSystem
{
    public class ItemManager : JokerBehaviour
    {
        public static ItemManager Instance { get; private set; }

        [Tooltip("Do not edit this manually, it should be auto populated when you create a new item (check ItemData).")]
        [SerializeField] [ReadOnly] private List<ItemData> listOfItems;

        [Tooltip("This should be filled by the button. It tells how many items can be crafted in game.")]
        [SerializeField] [ReadOnly] private int _qtyCraftableItems;


        public int GetQtyOfItems
        {
            get { return listOfItems.Count; }
        }

        public List<ItemData> GetListOfItems
        {
            get { return listOfItems; }
        }

        public int GetQtyCraftableItems
        {
            get { return _qtyCraftableItems; }
        }

        public void SetQtyCraftableItems(int qty)
        {
            this._qtyCraftableItems = qty;
        }

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject); // already in use? destroy duplicate.
                return;
            }

            Instance = this;
        }
        #region ADD ITEM AND MANIPULATE

        public bool AddItemToList(ItemData itemToAdd)
        {
            // check any item with the same id, if so, my item cannot be added
            if (listOfItems.Any(t => t.GetItemDataId == itemToAdd.GetItemDataId)) return false;

            listOfItems.Add(itemToAdd);
            return true;
        }


        /// <summary>
        /// Remove all missing items from the list. The element known as null.
        /// </summary>
        public void CleanListForMissingItems()
        {
            for (int i = 0; i < listOfItems.Count; i++)
            {
                if (listOfItems[i] != null) continue;

                Debug.Log("Found missing item, removing from list.");
                listOfItems.RemoveAt(i);
                i--;
            }
        }


        /// <summary>
        /// Remember to recreate prefabs.
        /// Fix any prefab inside Resources/PrefabItems.
        /// Delete items you don't use anymore to reset your unique IDs.
        /// </summary>
        public int ResetAllItemIds()
        {
            int lastId = 0;

            for (int i = 0; i < listOfItems.Count; i++)
            {
                listOfItems[i].SetItemId(lastId);
                Debug.LogWarning("UN-COMMENT THIS TO RENAME the assets. COMMENT TO BUILD the game!");
                lastId++;
            }
            Debug.Log("Items unique IDs were reset! If you forgot to add an item to ItemManager, it will not count as an unique ID.");
            return lastId;
        }
        #endregion

        #region FIND ITEMS
        public ItemData GetItemDataById(int itemId)
        {
            return listOfItems.Find(x => x.GetItemDataId == itemId);
        }


        /// <summary>
        /// Iterates for fuel powered items like firewood in the far list.
        /// </summary>
        public List<ItemData> GetAllItemsAsFuel()
        {
            return listOfItems.FindAll(x => x.GetCanBeFuel == true);
        }

        /// <summary>
        /// Get milk from solo list available.
        /// </summary>
        public List<ItemData> GetAllItemsAsCollectMilk()
        {
            return listOfItems.FindAll(x => x.CanCollectMilk == true);
        }


        /// <summary>
        /// Get all items for a given animal id.
        /// </summary>
        /// <param name="searchOption">
        /// 0. food only.
        /// 1: water only.
        /// 2: both food and water purposes.
        /// </param>
        /// <param name="animalId">Chicken, Cow, etc.</param>
        public List<ItemData> GetAllItemsForAnimals(int searchOption, AnimalIds animalId)
        {
            // firstly, mark all items as valid for food or water as given by the animal id requirements
            List<ItemData> itemsToRemove = new List<ItemData>();

            // check_1: get all items who are valid as food or water for the animal
            for (int i = 0; i < listOfItems.Count; i++)
            {
                for (int u = 0; u < listOfItems[i].GetAnimalsFoodOrWater.Length; u++)
                {
                    if (listOfItems[i].GetAnimalsFoodOrWater[u] == animalId)
                    {
                        itemsToRemove.Add(listOfItems[i]);
                    }
                }
            }

            // check_2: remove from the list the items that are wrong to the instructed requirements
            switch (searchOption)
            {
                // food only.
                case 0:
                    return itemsToRemove.FindAll(x => x.IsAnimalFood == true);

                // water only.
                case 1:
                    return itemsToRemove.FindAll(x => x.IsAnimalWater == true);

                // all food and water purposes.
                default:
                    return itemsToRemove.FindAll(x => (x.IsAnimalFood == true || x.IsAnimalWater == true));
            }
        }

        /// <summary>
        /// Get all items for a given pet id.
        /// </summary>
        /// <param name="searchOption">
        /// 0. food only.
        /// 1: water only.
        /// 2: both food and water purposes.
        /// </param>
        /// <param name="petId">HighDog, SmallDog, etc.</param>
        public List<ItemData> GetAllItemsForPets(int searchOption, PetId petId)
        {
            // firstly, mark all items as valid for food or water as given by the animal id requirements
            List<ItemData> itemsToRemove = new List<ItemData>();

            // check_1: get all items who are valid as food or water for the animal
            for (int i = 0; i < listOfItems.Count; i++)
            {
                for (int u = 0; u < listOfItems[i].GetPetsFoodOrWater.Length; u++)
                {
                    if (listOfItems[i].GetPetsFoodOrWater[u] == petId)
                    {
                        itemsToRemove.Add(listOfItems[i]);
                    }
                }
            }

            // check_2: remove from the list the items that are wrong to the instructed requirements
            switch (searchOption)
            {
                // food only.
                case 0:
                    return itemsToRemove.FindAll(x => x.IsPetFood == true);

                // water only.
                case 1:
                    return itemsToRemove.FindAll(x => x.IsAnimalWater == true);

                // all food and water purposes.
                default:
                    return itemsToRemove.FindAll(x => (x.IsPetFood == true || x.IsAnimalWater == true));
            }
        }

        /// <summary>
        /// Items that can be used as a hammer to fix.
        /// </summary>
        public List<ItemData> GetAllItemsAsRepairable()
        {
            return listOfItems.FindAll(x => x.CanHammerFix == true);
        }

        /// <summary>
        /// Plants that count towards achievement.
        /// </summary>
        public List<ItemData> GetAllItemsAsPlants()
        {
            return listOfItems.FindAll(x => x.IsAchievePlant == true);
        }

        /// <summary>
        /// Insects that count towards achievement.
        /// </summary>
        public List<ItemData> GetAllItemsAsInsect()
        {
            return listOfItems.FindAll(x => x.IsInsect == true);
        }

        /// <summary>
        /// Get all items that are fish.
        /// </summary>
        public List<ItemData> GetAllItemsAsFish()
        {
            return listOfItems.FindAll(x => x.GetFishDifficulty > 0);
        }


        /// <summary>
        /// Seeds that can be planted (not super seeds).
        /// </summary>
        public List<ItemData> GetAllItemsAsSeeds()
        {
            return listOfItems.FindAll(x => x.CanBePlanted == true && x.IsSuperSeed == false);
        }
        #endregion

        #region OTHER VARS AND FUNCTIONS
        public int GetRewardValueOfGivenItems(ItemDataQuantity[] items)
        {
            if (items == null)
            {
                Debug.LogError("ERROR ItemManager: wrong item data quantity");
                return 0;
            }

            float reward = 0f;

            for (int i = 0; i < items.Length; i++)
            {
                reward += (items[i].Quantity * items[i].TheItem.GetWorthValue);
            }

            // apply 20% more by default
            reward *= 1.2f;

            return (int)Mathf.Round(reward);
        }

        public bool IsSeedValidForTheSeason(int seedItemId, Season seasonType)
        {
            ItemData item = listOfItems.Find(x => x.GetItemDataId == seedItemId);

            return (item != null && item.IsValidSeason(seasonType));
        }
        #endregion
    }
}
