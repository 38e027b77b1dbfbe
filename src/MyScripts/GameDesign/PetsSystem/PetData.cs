/*
 * Holds editor-set configuration for one kind of pet as a ScriptableObject asset: its id, prefab,
 * picture, description localization key and the pet it grows from, plus feeding, drinking and
 * growth tuning values. Each value is exposed through a read-only property. PetController keeps a
 * reference to one of these, passed in through SetupPet.
 */
namespace MyScripts.GameDesign.PetsSystem
{
    using GameCore;
    using UnityEngine;

    public class PetData : ScriptableObject
    {
        [Header("======== SETUP")]
        [SerializeField] private PetId _petId;
        [SerializeField] private GameObject _petPrefab;
        [SerializeField] private Sprite _picture;
		[Tooltip("Localization id of the explanation of what is the animal and what it does.")]
		[SerializeField] private string _petDetails;
		[Tooltip("What this animal will grow FROM? Set None in case this animal did not come from grow.")]
		[SerializeField] private PetId _growsFromPet;

        public PetId GetPetId
        {
            get { return _petId; }
        }
        
        public GameObject GetPetPrefab
        {
            get { return _petPrefab; }
        }

        public Sprite GetPicture
        {
            get { return _picture; }
        }

		public string GetPetDetails
		{
			get { return _petDetails; }
        }

        public PetId GetGrowsFromPet
        {
            get { return _growsFromPet; }
        }

        [Header("======== PET DATA")]
        [Tooltip("Time in seconds it needs to eat food.")]
        [SerializeField] private float _foodTimer = 50f;
        [Tooltip("Time in seconds it needs to drink water.")]
        [SerializeField] private float _waterTimer = 40f;
        
        [Tooltip("How much food this animal eats (decrease from food prop supply) after hungry timer expires?")]
        [SerializeField] private float _foodEatPerTimer = .3f;
        [Tooltip("How much water this animal drinks (decrease from water prop supply) after thirsty timer expires?")]
        [SerializeField] private float _waterDrinkPerTimer = .4f;
        
        [Tooltip("Amount that it will growth to adult level per second.")]
        [SerializeField] private float _growthRate = .02f;

        /// <summary>
        /// The getters return the asset's serialized values, so every pet referencing the same
        /// asset reads the same numbers.
        /// </summary>
        public float GetFoodTimer
        {
            get { return _foodTimer; }
        }

        public float GetWaterTimer
        {
            get { return _waterTimer; }
        }

        public float GetFoodEatPerTimer
        {
            get { return _foodEatPerTimer; }
        }

        public float GetWaterDrinkPerTimer
        {
            get { return _waterDrinkPerTimer; }
        }

        /// <summary>
        /// Growth per second; at the default 0.02 a pet gains 1.2 growth each minute.
        /// </summary>
        public float GetGrowthRate
        {
            get { return _growthRate; }
        }
    }
}
