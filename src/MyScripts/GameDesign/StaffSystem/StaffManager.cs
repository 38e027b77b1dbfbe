/*
 * Scene singleton holding staff configuration (NPC prefabs, staff limit, salaries) and
 * periodically making housekeepers tend animal homes. After OnGameReadyToPlay,
 * CheckHousekeeperJobs starts 5 seconds later and repeats every _staffCheckInterval seconds. Each
 * run reads created props and hired staff from the GameManager world save. It raises
 * OnStaffAddResources for animal homes low on food or water and removes feed from silo storage.
 * IsThereStaffHouseAvailable compares the total slots of staff houses with the number of staff
 * hired.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace MyScripts.GameDesign.StaffSystem
{
    /// <summary>
    /// The first instance to wake becomes Instance; later copies destroy themselves.
    /// </summary>
    public class StaffManager : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private GameObject[] _staffNpcPrefabs;
        /// <summary>
        /// Cap exposed through GetMaxStaff; it is not enforced in this class.
        /// </summary>
        [Tooltip("Max number of staff the player can have.")]
        [SerializeField] private int _maxStaff = 10;
        /// <summary>
        /// Salary per job type, so index (int)StaffType gives that type's salary.
        /// </summary>
        [Tooltip("Order should be the same from " + nameof(StaffType) + " enum")]
        [SerializeField] private int[] _staffSalaries;

        /// <summary>
        /// Number of animal homes a housekeeper covers per run before the next housekeeper takes
        /// over.
        /// </summary>
        [Tooltip("Number of animal props a single staff member can handle.")]
        [SerializeField] private int _animalPropsPerStaff = 3;
        [SerializeField] private MyScripts.GameDesign.ItemSystem.ItemData _animalFoodGrains;
        [SerializeField] private MyScripts.GameDesign.ItemSystem.ItemData _animalFoodHay;
        /// <summary>
        /// Food and water levels at or below this value count as needing a refill.
        /// </summary>
        [SerializeField] private float _minAnimalFoodToCheck = 45;
        /// <summary>
        /// Seconds between runs, passed as the repeat rate to InvokeRepeating.
        /// </summary>
        [Tooltip("How often staff will check food, etc, per second?")]
        [SerializeField] private float _staffCheckInterval = 30;

        // ------> CACHE
        public delegate void _OnStaffAddResources(int propId, int typeOfResource);
        /// <summary>
        /// Raised per animal home being refilled: resource 0 when food is added, 1 for water only.
        /// </summary>
        public static event _OnStaffAddResources OnStaffAddResources;

        // =======
        public static StaffManager Instance { get; private set; }
        public int GetMaxStaff => _maxStaff;
        public GameObject[] GetStaffNpcPrefabs => _staffNpcPrefabs;
        public int[] GetStaffSalaries => _staffSalaries;
        /// <summary>
        /// Counted live from the saved list of hired staff.
        /// </summary>
        public int TotalStaffHired => _gameManager.GetSavedDataWorld.GetListOfStaffHired.Count;

        // _________________________________
        private void OnEnable()
        {
            // Checks are scheduled only once the world is ready, so the saved prop and staff lists
            // are filled.
            GameManager.OnGameReadyToPlay += PrepareChecks;
        }

        private void OnDisable()
        {
            GameManager.OnGameReadyToPlay -= PrepareChecks;
        }

        /// <summary>
        /// A duplicate destroys its whole GameObject and leaves the existing Instance in place.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        /// <summary>
        /// Call once the world has been loaded, so staff save data array is already filled.
        /// </summary>
        private void PrepareChecks()
        {
            InvokeRepeating(nameof(CheckHousekeeperJobs), 5, _staffCheckInterval);
        }

        /// <summary>
        /// Check how many spaces staff has, and how many are occupied, to know if we can hire more staff.
        /// </summary>
        public bool IsThereStaffHouseAvailable()
        {
            // Example: two staff houses with 3 free slots each give 6, so 5 hired returns true and
            // 6 returns false; with no staff house the result is false.
            var dataSave = _gameManager.GetSavedDataWorld;

            var allStaffSlots = 0;
            for (int i = 0; i < dataSave.GetListOfPropsCreated.Count; i++)
            {
                if (dataSave.GetListOfPropsCreated[i].IsStaffHouse)
                {
                    allStaffSlots += dataSave.GetListOfPropsCreated[i].GetStaffSlotsAvailable;
                }
            }

            var currentStaffAmount = dataSave.GetListOfStaffHired.Count;

            // ---
            return allStaffSlots > currentStaffAmount;
        }

        /// <summary>
        /// Needs at least one silo and at least one housekeeper; animal homes are then visited in
        /// list order while housekeeper capacity lasts.
        /// </summary>
        private void CheckHousekeeperJobs()
        {
            // -> Animal Prop
            var animalProps = _gameManager.GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.IsSiloForAnimals);
            if (animalProps.Count == 0)
            {
                return;
            }

            // -> staff
            var housekeeperList = _gameManager.GetSavedDataWorld.GetListOfStaffHired.FindAll(x => x.GetStaffType == StaffType.Housekeeper);
            if (housekeeperList.Count == 0)
            {
                return;
            }

            // Only animal homes are refilled; silos from animalProps are the feed source.
            var animalPropsList = _gameManager.GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.IsAnimalHome);
            var animalCounter = 0;
            var currentStaffIndex = 0;
            var foundAnimalsNeedingWater = false;

            // Homes skipped by continue do not reach the counter below, so only homes that needed
            // something use up housekeeper capacity.
            for (int i = 0; i < animalPropsList.Count; i++)
            {
                var foodType = animalPropsList[i].GetAnimalFoodType();
                // Converts the home's food type code into an item id: 0 means grains and any other
                // value means hay.
                foodType = foodType == 0 ? _animalFoodGrains.GetItemDataId : _animalFoodHay.GetItemDataId;
                var foodQtyLeft = animalPropsList[i].GetAnimalFoodQty;
                var waterQtyLeft = animalPropsList[i].GetAnimalWaterQty;
                
                // Food above the threshold sends water only, and only when water is at or below
                // the threshold.
                if (foodQtyLeft > _minAnimalFoodToCheck)
                {
                    // ok, we dont need food, just check for water then
                    if (waterQtyLeft > _minAnimalFoodToCheck)
                    {
                        continue; // next animal
                    }
                    else
                    {
                        Debug.Log("Staff manager: adding more water only to prop " + animalPropsList[i].GetOwnedId);
                        OnStaffAddResources?.Invoke(animalPropsList[i].GetOwnedId, 1);
                    }
                }
                else
                {
                    // add food to that prop
                    var foundFood = false;
                    foundAnimalsNeedingWater = true; // since we are adding food, we also gonna add water.
                    // Silos are searched in order, and only the first one holding the matching
                    // item is used; if none has it, no event is raised for this home.
                    for (int j = 0; j < animalProps.Count; j++)
                    {
                        var storageItemList = animalProps[j].GetStorageItemList; // get storage of prop silo
                        for (int k = 0; k < storageItemList.Count; k++)
                        {
                            if (storageItemList[k].GetItemDataId == foodType)
                            {
                                // The event fires before the storage removal, and 100 units of the
                                // item are taken from that silo.
                                OnStaffAddResources?.Invoke(animalPropsList[i].GetOwnedId, 0);

                                // move item from silo
                                _gameManager.StorageJustRemoveFromChest(animalProps[j], foodType, 100);
                                Debug.Log("Staff Manager: food added to animal prop " + animalPropsList[i].GetOwnedId);
                                foundFood = true;
                                break;
                            }
                        }
                        if (foundFood)
                        {
                            break;
                        }
                    }
                }

                // ----
                animalCounter++;
                // Example: with 3 homes per staff and 2 housekeepers, the loop stops after 6 homes
                // that needed food or water; the rest wait for a later run.
                if (animalCounter >= _animalPropsPerStaff)
                {
                    animalCounter = 0;
                    currentStaffIndex++;
                    if (currentStaffIndex >= housekeeperList.Count)
                    {
                        break;
                    }
                }
            }

            // ---
            if (!foundAnimalsNeedingWater)
            {
                // The flag is set only in the food branch, so this message also appears on runs
                // that raised only water events.
                Debug.Log("Staff manager: no animal prop needs food.");
                return;
            }

            Debug.Log("Staff manager: done checking food and water.");
        }
    }
}
