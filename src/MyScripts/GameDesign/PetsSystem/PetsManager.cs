/*
 * A singleton that runs the periodic pet simulation over every pet in the world save. A global
 * timer runs down by the game time scale each frame. When it expires, each pet's food and water
 * timers step down, and when one expires the pet eats or drinks from its home prop's stock,
 * gaining or losing happiness. Pets that are happy enough, not adult, and on the master client or
 * offline gain growth. At 100 growth, if GameManager allows it, the pet is deleted and respawned
 * as the pet type that grows from it. Age is raised separately on each OnDayPassed event.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.PetsSystem
{
    public class PetsManager : JokerBehaviour
    {
        public static PetsManager Instance { get; private set; }
        
        [Header("======== DEBUG")]
        [Tooltip("Changed it in GameManager.")]
        [SerializeField] private bool _debugFastPetGrow = false; // this has to be set from the gameManager.
        
        [Header("======== SETUP")]
        [SerializeField] private GameManager gameManager = null;

        [Header("======== PETS DATA")]
        [Tooltip("All creatures data. Check enum PetId. If there is no creature, leave it blank.")]
        [SerializeField] private PetData[] _petDataList = null;
        [Tooltip("Minimal accepting happiness. If they are not happy, it will not produce items.")]
        [Range(0f, 100f)][SerializeField] private float _petMinHappiness = 40f;
        [Tooltip("Amount of happiness to increase or decrease based on factors.")]
        [Range(0f, 100f)][SerializeField] private float _petHappinessFactor = 5f;
        [Tooltip("Timer responsible to check all created pets for food, water, happiness, grow and item.")]
        [ReadOnly][SerializeField] private float _petGlobalTimer = 0;
        
        public PetData[] GetPetDataList => _petDataList;

        public void SetDebugPetGrow(bool setValue)
        {
            _debugFastPetGrow = setValue;
        }
        
        private void OnEnable()
        {
            GameManager.OnDayPassed += AgeAllPets;
        }

        private void OnDisable()
        {
            GameManager.OnDayPassed -= AgeAllPets;
        }
        
        private void Awake()
        {
            // SINGLETON
            if (Instance != null)
            {
                // A second instance destroys its whole GameObject and the first instance stays
                // registered.
                Destroy(gameObject);
                return;
            }
            
            Instance = this;
        }

        private void Start()
        {
            if (gameManager == null)
            {
                Debug.LogError("PetsManager ERROR: no gameManager found");
                return;
            }
            
            // Set to 1 so the first tick comes after a full countdown; this is skipped when
            // gameManager is missing.
            _petGlobalTimer = 1f;
        }

        private void Update()
        {
            HandleGlobalPetTimers();
        }
        
        private void HandleGlobalPetTimers()
        {
            // FOR THE GAME TO BE RUNNING
            if (gameManager.GetGameState == GameState.NotPlaying || gameManager.GetGameState == GameState.Online_PreparingGame)
            {
                return;
            }
            
            if (_petGlobalTimer > 0f)
            {
                // The decrement is per frame and not multiplied by Time.deltaTime, so tick
                // frequency follows frame rate. Example: with a time scale of 0.1, the timer drops
                // from 1 to about 0 after roughly 10 frames.
                _petGlobalTimer -= gameManager.GetGameTimeScale;
                return;
            }

            // Reset timer
            _petGlobalTimer = 1f;
            
            for (int i = 0; i < gameManager.GetSavedDataWorld.GetPetList.Count; i++)
            {
                PetSaveData petSaved = gameManager.GetSavedDataWorld.GetPetList[i];
                PetData petData = _petDataList[(int)petSaved.GetPetTypeId];
                // Looked up once per pet and shared by the food and water steps below.
                PropSaveData propHome = gameManager.GetSavedDataWorld.GetPropByUniqueId(petSaved.GetHomePropId);

                #region FOOD
                // =========== FOOD
                petSaved.DecreaseFoodTimer();

                // Time is good, try to find food. (it uses homePropId)
                if (petSaved.GetFoodTimer <= 0f)
                {
                    bool eatenFood = false;

                    // If prop home has the food qty, reduce the food qty and continue as good.
                    if (propHome.GetPetFoodQty >= petData.GetFoodEatPerTimer)
                    {
                        // Eating only succeeds when the stock covers a full portion. Example:
                        // stock 3 and 2 per timer leaves 1, and the next attempt fails because 1 <
                        // 2.
                        eatenFood = true;
                        propHome.PetFoodQtyChange(-petData.GetFoodEatPerTimer);
                    }

                    // The timer is reset whether or not the pet ate, so a failed meal is not
                    // retried until the next full period.
                    petSaved.SetFoodTimer(petData.GetFoodTimer);
                    // Happiness moves by ±_petHappinessFactor (5 by default), clamped to 0–100 by
                    // ChangeHappiness.
                    petSaved.ChangeHappiness(_petHappinessFactor * (eatenFood ? 1 : -1));
                }
                #endregion
                
                #region WATER
                // =========== WATER
                petSaved.DecreaseWaterTimer();

                // Time is good, try to find water. (it uses homePropId)
                if (petSaved.GetWaterTimer <= 0f)
                {
                    bool drankWater = false;

                    // If prop home has the water qty, reduce the water qty and continue as good.
                    if (propHome.GetPetWaterQty >= petData.GetWaterDrinkPerTimer)
                    {
                        drankWater = true;
                        propHome.PetWaterQtyChange(-petData.GetWaterDrinkPerTimer);
                    }

                    // Like food, the water timer restarts from PetData whether or not the pet
                    // drank.
                    petSaved.SetWaterTimer(petData.GetWaterTimer);
                    petSaved.ChangeHappiness(_petHappinessFactor * (drankWater ? 1 : -1));
                }
                #endregion

                #region PET, IS BABY PHASE?
                // Is the pet happy, so we evaluate another things, if not, skip it.
                if (petSaved.GetHappiness < _petMinHappiness && !_debugFastPetGrow)
                    continue;

                // Adult pets don't grow anymore.
                if (petSaved.IsAdultPet)
                    continue;

                // For Photon -- Only Master Client
                if (IsMultiplayer && !IsMasterClient)
                    continue;
                
                // =========== GROW
                if (!_debugFastPetGrow)
                    petSaved.AddGrowthLevel(petData.GetGrowthRate);
                else // debugging...
                    petSaved.AddGrowthLevel(petData.GetGrowthRate * 1000f);

                // Growth has already been added above, so a pet blocked here keeps accumulating up
                // to the cap of 100 and grows on the first tick the check passes.
                if (!gameManager.Pet_CheckIfItCanGrow(petSaved.GetPetUniqueId))
                    continue;
                
                if (petSaved.GetGrowthLevel >= 100f)
                {
                    // here we send a helper function to be more organized and control growing pet WAY.
                    MakePetGrow(petSaved);
                }
                #endregion
            }
        }

        private void AgeAllPets()
        {
            // Runs for every saved pet, regardless of client role, happiness or game state.
            for (int i = 0; i < gameManager.GetSavedDataWorld.GetPetList.Count; i++)
            {
                PetSaveData petSaved = gameManager.GetSavedDataWorld.GetPetList[i];
                petSaved.AddAge();
            }
        }

        private void MakePetGrow(PetSaveData petSaved)
        {
            // Data we want to maintain
            int propHomeId = petSaved.GetHomePropId;
            // Only the name and the home prop id are passed to the new pet. Happiness, age, timers
            // and position are not passed on by this method.
            string petName = petSaved.GetPetName;

            // search for the ID
            int newPetDataId = -1;
            // Picks the first non-null entry whose GetGrowsFromPet matches the current type; that
            // entry's data is used for the respawn.
            for (int i = 0; i < _petDataList.Length; i++)
            {
                if (_petDataList[i] == null)
                    continue;

                // We make sure to grow the pet from here, the manager.
                bool isIdRight = _petDataList[i].GetGrowsFromPet == petSaved.GetPetTypeId;

                if (!isIdRight)
                    continue;

                newPetDataId = i;                
                break;
            }

            // With no matching entry the pet stays non-adult at 100 growth, so this error repeats
            // on every tick that reaches MakePetGrow.
            if (newPetDataId == -1)
            {
                Debug.LogError("ERROR: no pet prefab found for " + petSaved.GetPetTypeId);
                return;
            }
            
            // DELETE THE OLD PET - FROM JSON
            gameManager.Pet_Delete(petSaved.GetPetUniqueId, true);

            // The old pet has already been deleted from the save by this point, and the new one is
            // spawned by a coroutine started on this manager.
            StartCoroutine(gameManager.CreationSpawnPet(-1, _petDataList[newPetDataId], true, petName, propHomeId, true, -1));

            Debug.Log("A PET HAS GROW!");
        }
    }
}
