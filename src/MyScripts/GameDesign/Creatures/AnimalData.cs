/*
 * Holds the fixed settings of one animal kind as a Unity ScriptableObject asset: its id, prefab,
 * picture, localization key, the kind it grows from, sell value, eating and drinking timings,
 * growth and production rates, and the item it produces. The fields are set in the Inspector and
 * read through read-only getters. AnimalController keeps a reference to one such asset, received
 * in SetupAnimal.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;

namespace MyScripts.GameDesign.Creatures
{
    public class AnimalData : ScriptableObject
    {
        #region Variables
        
        [Header("======== SETUP")]
        [SerializeField] private AnimalIds animalId;
        [SerializeField] private GameObject animalPrefab;
        [SerializeField] private Sprite picture;
        [Tooltip("Localization id of the explanation of what is the animal and what it does.")] [SerializeField] 
        private string animalDetails;
        [Tooltip("What this animal will grow FROM? Set None in case this animal did not come from grow.")] [SerializeField]
        private AnimalIds growsFromAnimal;
        [Tooltip("How much this animal worth if player sells it?")] [SerializeField]
        private int _sellValue;
        
        [Header("======== ANIMALS DATA")]
        [Tooltip("Time in seconds it needs to eat food.")]
        [SerializeField] private float foodTimer = 30.0f;
        [Tooltip("Time in seconds it needs to drink water.")]
        [SerializeField] private float waterTimer= 20.0f;
        [Tooltip("How much food this animal eats (decrease from food prop supply) after hungry timer expires?")]
        [SerializeField] private float foodEatPerTimer = 0.5f;
        [Tooltip("How much water this animal drinks (decrease from water prop supply) after thirsty timer expires?")]
        [SerializeField] private float waterDrinkPerTimer = 0.8f;
        [Tooltip("Amount that it will growth to adult level per second.")]
        [SerializeField] private float growthRate = 0.05f;
        [Tooltip("Amount that it will create an item per second")] [SerializeField]
        private float itemCreationSpeed = 0.1f;

        [Header("======== ITEMS TO GENERATE")] [Tooltip("What items does this animal prop creates? Progress comes from the animals in CreaturesManager.")][SerializeField]
        private ItemData _itemToCreateWhenReady;

        [Header("======== COWS ONLY")][Tooltip("Amount that it will create an item per second")]
        [SerializeField]
        private float milkCreationSpeed = 0.15f;
        
        #endregion

        #region Getters
        public AnimalIds GetAnimalId => animalId;
        public GameObject GetAnimalPrefab => animalPrefab;
        public Sprite GetPicture => picture;
        public string GetAnimalDetails => animalDetails;
        /// <summary>
        /// The getter name differs from the field: it returns growsFromAnimal, the kind this animal
        /// grows from, where None means it did not grow from another.
        /// </summary>
        public AnimalIds GetAnimalIdToGrow => growsFromAnimal;
        public int GetSellValue => _sellValue;
        public float GetFoodTimer => foodTimer;
        public float GetWaterTimer => waterTimer;
        public float GetFoodEatPerTimer => foodEatPerTimer;
        public float GetWaterDrinkPerTimer => waterDrinkPerTimer;
        public float GetGrowthRate => growthRate;

        public float GetItemCreationSpeed => itemCreationSpeed;
        public ItemData GetItemToCreateWhenReady => _itemToCreateWhenReady;
        public float GetMilkCreationSpeed => milkCreationSpeed;

        #endregion
    }
}
