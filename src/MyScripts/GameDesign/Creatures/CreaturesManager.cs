/*
 * Runs three creature systems from one component: pooled environment animals spawned around the
 * local player, the timed needs and growth of saved farm animals, and pooled enemy creatures
 * handed out to regions. Static GameManager events drive setup and resets. Entering the Playing
 * state builds the enemy pools once, each passed day ages the farm animals, and loading a sub-map
 * disables enemies (offline only) and environment animals and clears the cached spawn points and
 * destinations. Update advances the farm-animal timer and the environment spawner every frame. The
 * environment pool is built in Start, while enemy pools exist only after Playing begins, and in
 * multiplayer only the master client builds them. Pool rows are indexed by enum values, so
 * inspector list order must follow those enums.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Multiplayer;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.Creatures
{
    public class CreaturesManager : JokerBehaviour
    {
        /// <summary>
        /// Set only through the SetDebug setters below; any one of these flags lets farm animals
        /// grow or produce regardless of happiness.
        /// </summary>
        [Header("======== DEBUG")]
        [Tooltip("Changed it in GameManager.")]
        [SerializeField,ReadOnly] private bool debugFastAnimalGrow;
        [Tooltip("Changed it in GameManager.")]
        [SerializeField,ReadOnly] private bool debugFastItemGrow;
        [Tooltip("Changed it in GameManager.")]
        [SerializeField,ReadOnly] private bool debugMilkFast;

        #region Game Setup
        [Header("======== SETUP")]
        [Tooltip("Manager script.")]
        [SerializeField] private GameManager gameManager;
        /// <summary>
        /// Cached lazily by SearchForPlayer once the local player controller exists; while it is
        /// null, environment spawning does nothing.
        /// </summary>
        private Transform playerTransform;
        #endregion

        #region Multiplayer Setup
        [Header("======== MULTIPLAYER")]
        [Tooltip("Multiplayer script.")]
        [SerializeField] private MultiplayerMatch _multiplayerMatch;
        #endregion

        #region Enemy Creatures
        [Header("======== CREATURES/ENEMIES")]
        [Tooltip("All creatures data. Check enum CreaturesIds. If there is no creature, leave it blank.")]
        [SerializeField] private CreatureEnemyData[] creatureEnemyList;
        [Tooltip("Max number of creatures in the pooling system, by type.")]
        [SerializeField] private int maxCreaturesByType = 6;
        [Tooltip("All regions, for all game scenes, that the game can take.")]
        [SerializeField] private CreatureSpawnData[] creatureSpawnData;
        /// <summary>
        /// Set as soon as pooling starts, even on clients where the coroutine exits at once; it
        /// guards DisableAllCreatures and blocks a second pool build.
        /// </summary>
        private bool creaturesCreated;
        /// <summary>
        /// Read by AreThereEnemiesNearby to see whether any region is tracking the player.
        /// </summary>
        private CreatureRegionHandler[] allCreatureRegions;
        #endregion
        #region Environment Animals
        [Tooltip("Toggle spawning environment animals.")]
        [SerializeField] private bool spawnEnvAnimals;
        [Tooltip("All animals to spawn and create the pooling list.")]
        [SerializeField] private EnvAnimalsVariations[] envAnimalsToSpawn;
        [Tooltip("Max number of environment animals active per point (should be same order as enum EnvAnimalId).")]
        [SerializeField] private int[] maxAnimalsAliveOnScene;
        [Tooltip("Where the environment animals should spawn too.")]
        [SerializeField] private Transform envAnimalsSpawnParent;
        /// <summary>
        /// Emptied on each sub-map load and refilled by tag search in HandleEnvAnimalsSpawning.
        /// </summary>
        [Tooltip("Destinations of animals (loaded per scene).")]
        [SerializeField] private List<Transform> envAnimalsGroundDestList;
        [Tooltip("Destinations of animals (loaded per scene).")]
        [SerializeField] private List<Transform> envAnimalsFlyingDestList;
        [Tooltip("Possible positions where animals can spawn from (loaded per scene).")]
        [SerializeField] private List<EnvAnimalSpawnHold> envAnimalsSpawnPoints;
        [Header("======== ENVIRONMENT")]
        [Tooltip("Time for the system to prepare animals and start checking spawn points.")]
        [SerializeField] private float _prepareEnvAnimalsTimer = 1f;

        [Tooltip("Max number of environment animals per type to spawn and prepare the pooling system.")]
        [SerializeField] private int maxEnvAnimalsPooling = 4;
        [Tooltip("Minimum range to consider the player to be near to spawn animals.")]
        [SerializeField] private float envAnimalGroundSpawnRange = 12f;
        [Tooltip("Minimum range to consider the player to be near to spawn animals.")]
        [SerializeField] private float envAnimalFlyingSpawnRange = 20f;
        /// <summary>
        /// Per type, this is both the next pool slot ActivateEnvAnimal will use and the count
        /// checked against maxAnimalsAliveOnScene; DisableEnvAnimal lowers it.
        /// </summary>
        [SerializeField, ReadOnly] private int[] lastEnvAnimalId;
        /// <summary>
        /// Counts down by frame time; each time it runs out, one spawn check runs and the timer
        /// restarts.
        /// </summary>
        [SerializeField, ReadOnly] private float envAnimalsCheckTimer;
        [SerializeField, ReadOnly] private bool envAnimalsPrepared;
        /// <summary>
        /// Delay before the tag searches for spawn points and destinations; set to 1 on each
        /// sub-map load.
        /// </summary>
        [SerializeField,ReadOnly] private float envAnimalsTimerToSearch;
        /// <summary>
        /// Shared cooldown for the types that ActivateEnvAnimal rate-limits; while it is above
        /// zero, those types are refused.
        /// </summary>
        [SerializeField,ReadOnly] private float insectsTimerToRespawn;
        #endregion
        /// <summary>
        /// ids of POOLING: [env_animal_type][env_animal_id]
        /// </summary>
        private GameObject[,] envAnimalsPoolingList;
        /// <summary>
        /// Parallel to envAnimalsPoolingList, holding each pooled object's EnvAnimalController so
        /// activation needs no component lookup.
        /// </summary>
        private EnvAnimalController[,] envAnimalsControllersPooling;

        #region Farm Animals
        [Header("======== FARM ANIMALS")]
        [Tooltip("All creatures data. Check enum CreaturesIds. If there is no creature, leave it blank.")]
        [SerializeField] private AnimalData[] animalDataList;
        [Tooltip("Timer responsible to check all created animals for food, water, happiness, grow and item.")]
        [SerializeField,ReadOnly] private float animalGlobalTimer;
        [Tooltip("Minimal accepting happiness. If they are not happy, it will not produce items.")]
        [SerializeField,Range(0f,100f)] private float animalMinHappiness = 40f;
        [Tooltip("Amount of happiness to increase or decrease based on factors.")]
        [SerializeField,Range(0f,100f)] private float animalHappinessFactor = 5f;
        [Tooltip("Max number of slots for Chicken coop.")]
        [SerializeField] private int animalMaxSlotsCoop = 4;
        [Tooltip("Max number of slots for barns.")]
        [SerializeField] private int animalMaxSlotsBarn = 4;
        [Tooltip("Max number of slots for Pigsty.")]
        [SerializeField] private int animalMaxSlotsPigsty = 3;

        public AnimalData[] GetAnimalDataList => animalDataList;
        public int GetAnimalMaxSlotsCoop => animalMaxSlotsCoop;
        public int GetAnimalMaxSlotsBarn => animalMaxSlotsBarn;
        public int GetAnimalMaxSlotsPigsty => animalMaxSlotsPigsty;
        #endregion
        public void SetDebugAnimalGrow(bool setValue) => debugFastAnimalGrow = setValue;
        public void SetDebugFastItemGrow(bool setValue) => debugFastItemGrow = setValue;
        public void SetDebugMilkFast(bool setValue) => debugMilkFast = setValue;

        private void OnEnable()
        {
            // GetComponentsInChildren without includeInactive finds only regions on objects that
            // are active when this component is enabled.
            allCreatureRegions = GetComponentsInChildren<CreatureRegionHandler>();

            // These are static events, so every subscription here is undone in OnDisable to stop a
            // disabled manager from being called.
            GameManager.OnGameStateChange += OnGameStateChanged;
            GameManager.OnDayPassed += AgeAllAnimals;
            GameManager.OnSubMapLoaded += OnMapLoadCheckRegions;
        }
        private void OnDisable()
        {
            GameManager.OnGameStateChange -= OnGameStateChanged;
            GameManager.OnDayPassed -= AgeAllAnimals;
            GameManager.OnSubMapLoaded -= OnMapLoadCheckRegions;
        }
        private void Start ()
        {
            // Without a GameManager the environment pool is never built and envAnimalsPrepared
            // stays false, so DisableAllEnvAnimals returns early.
            if (gameManager == null)
            {
                Debug.LogError("CreaturesManager ERROR: no gameManager found");
                return;
            }

            // The first farm-animal pass waits this long.
            animalGlobalTimer = _prepareEnvAnimalsTimer;
            PrepareEnvAnimalsPooling();
        }
        private void Update()
        {
            HandleGlobalAnimalTimers();
            HandleEnvAnimalsSpawning();
        }
        private void OnGameStateChanged()
        {
            // Runs once: the flag and the unsubscribe below stop later state changes from building
            // a second set of pools.
            if (GameManager.Instance.GetGameState == GameState.Playing && !creaturesCreated)
            {
                creaturesCreated = true;
                StartCoroutine(PrepareCreaturesPooling());
                GameManager.OnGameStateChange -= OnGameStateChanged;
            }
        }
        private void OnMapLoadCheckRegions()
        {
            // Drops all cached scene references so the spawner searches the new scene by tag, and
            // hides every pooled environment animal.
            DisableAllCreatures();
            
            envAnimalsSpawnPoints = new List<EnvAnimalSpawnHold>();
            envAnimalsGroundDestList = new List<Transform>();
            envAnimalsFlyingDestList = new List<Transform>();
            envAnimalsTimerToSearch = 1f;
            DisableAllEnvAnimals();
        }

        #region Environment Animals
        private void SearchForPlayer()
        {
            if (playerTransform == null && gameManager.GetLocalPlayerController != null)
            {
                playerTransform = gameManager.GetLocalPlayerController.transform;
            }
        }
        private void PrepareEnvAnimalsPooling()
        {
            // ActivateEnvAnimal indexes rows by (int)EnvAnimalId, so envAnimalsToSpawn must follow
            // that enum's order; each row has maxEnvAnimalsPooling slots.
            envAnimalsPoolingList = new GameObject[envAnimalsToSpawn.Length,maxEnvAnimalsPooling];
            envAnimalsControllersPooling = new EnvAnimalController[envAnimalsToSpawn.Length,maxEnvAnimalsPooling];
            lastEnvAnimalId = new int[envAnimalsToSpawn.Length];

            for (int envType = 0; envType < envAnimalsToSpawn.Length; envType++)
            {
                for (int i = 0; i < maxEnvAnimalsPooling; i++)
                {
                    int max = envAnimalsToSpawn[envType].AnimalPrefabs.Length;
                    // Each slot takes a random prefab variation of its type, so with 4 slots and 2
                    // variations a type can end up with any mix, even a single prefab.
                    GameObject newObj = Instantiate(envAnimalsToSpawn[envType].AnimalPrefabs[UnityEngine.Random.Range(0,max)], envAnimalsSpawnParent);
                    EnvAnimalController controller = newObj.GetComponent<EnvAnimalController>();
                    envAnimalsControllersPooling[envType, i] = controller;
                    // Pooled objects wait inactive at the parent's origin until ActivateEnvAnimal
                    // moves them.
                    newObj.SetActive(false);
                    newObj.transform.localPosition = Vector3.zero;
                    envAnimalsPoolingList[envType, i] = newObj;
                }
            }

            // From here on DisableAllEnvAnimals may touch the pool; before this the arrays are not
            // built.
            envAnimalsPrepared = true;
            // Returns at once unless the enemy pools already exist.
            DisableAllCreatures();
        }
        private void HandleEnvAnimalsSpawning()
        {
            if (!spawnEnvAnimals) return;
            // The cooldown counts down every frame, independent of the check interval below.
            if (insectsTimerToRespawn > 0f)
            {
                insectsTimerToRespawn -= Time.deltaTime;
            }
            // Spawn checks happen once per interval, not every frame.
            envAnimalsCheckTimer -= Time.deltaTime;
            if (envAnimalsCheckTimer > 0f) return;
            if (envAnimalsCheckTimer <= 0f)
            {
                // The integer overload of Random.Range excludes its upper bound, so the next check
                // comes after 1 second.
                envAnimalsCheckTimer = UnityEngine.Random.Range(1, 2);
            }
            SearchForPlayer();
            // With no local player there is nothing to measure spawn distance against.
            if (playerTransform == null) return;           
            //TIMER TO CHECK FOR ENV. ANIMALS
            if (envAnimalsTimerToSearch > 0f)
            {
                envAnimalsTimerToSearch -= Time.deltaTime;
                return;
            }
            //SEARCH FOR SPAWN POINTS
            if (envAnimalsSpawnPoints.Count == 0)
            {
                // Fills the spawn-point cache from tagged objects and then returns, so
                // destinations are looked up on a later check; an empty result leaves the cache
                // empty and the search retries next time.
                GameObject[] spawnPointsObjs = GameObject.FindGameObjectsWithTag("EnvAnimalSpawnPoint");
                if (spawnPointsObjs.Length == 0)
                {
                    return;
                }
                envAnimalsSpawnPoints = new List<EnvAnimalSpawnHold>();
                for (int i = 0; i < spawnPointsObjs.Length; i++)
                {
                    // A tagged object without an EnvAnimalSpawnHold adds null, which the loop
                    // below treats as a stale cache.
                    envAnimalsSpawnPoints.Add(spawnPointsObjs[i].GetComponent<EnvAnimalSpawnHold>());
                }
                return;
            }
            for (int i = 0; i < envAnimalsSpawnPoints.Count; i++)
            {
                // Unity reports destroyed objects as null, so any entry left from an unloaded
                // scene clears the whole cache and forces a new search.
                if(envAnimalsSpawnPoints[i] == null)
                {
                    envAnimalsSpawnPoints = new List<EnvAnimalSpawnHold>();
                    return;
                }
            }
            //SEARCH FOR GROUND DESTINATIONS
            if (envAnimalsGroundDestList.Count == 0)
            {
                // Unlike the spawn-point search, filling this list does not end the check, so the
                // same tick goes on to the flying list.
                GameObject[] destinationObjs = GameObject.FindGameObjectsWithTag("EnvAnimalGroundDestinations");
                if (destinationObjs.Length == 0)
                {
                    return;
                }
                envAnimalsGroundDestList = new List<Transform>();
                for (int i = 0; i < destinationObjs.Length; i++)
                {
                    envAnimalsGroundDestList.Add(destinationObjs[i].transform);
                }
            }
            for (int i = 0; i < envAnimalsGroundDestList.Count; i++)
            {
                // A destroyed destination also forces a fresh search.
                if (envAnimalsGroundDestList[i] == null)
                {
                    envAnimalsGroundDestList = new List<Transform>();
                    return;
                }
            }
            //SEARCH FOR FLYING DESTINATIONS
            if (envAnimalsFlyingDestList.Count == 0)
            {
                // Both destination lists must be non-empty before anything spawns, so an empty
                // flying result stops here even in a scene with only ground animals.
                GameObject[] destinationObjs = GameObject.FindGameObjectsWithTag("EnvAnimalFlyDestinations");
                if (destinationObjs.Length == 0)
                {
                    return;
                }
                envAnimalsFlyingDestList = new List<Transform>();
                for (int i = 0; i < destinationObjs.Length; i++)
                {
                    envAnimalsFlyingDestList.Add(destinationObjs[i].transform);
                }
            }
            for (int i = 0; i < envAnimalsFlyingDestList.Count; i++)
            {
                if (envAnimalsFlyingDestList[i] == null)
                {
                    envAnimalsFlyingDestList = new List<Transform>();
                    return;
                }
            }

           
            // Each eligible spawn point can activate at most one animal per check.
            for (int i = 0; i < envAnimalsSpawnPoints.Count; i++)
            {
                // Points marked for both day and night, or for neither, pass both tests and can
                // spawn at any time.
                if (envAnimalsSpawnPoints[i].DaySpawn && !envAnimalsSpawnPoints[i].NightSpawn && gameManager.GetIfItIsNight)
                {
                    //skip if hold is only at day and its night
                    continue;
                }
                if (!envAnimalsSpawnPoints[i].DaySpawn && envAnimalsSpawnPoints[i].NightSpawn && !gameManager.GetIfItIsNight)
                {
                    //skip if hold is only at night and its day
                    continue;
                }
                // Bird and Seagull use the wider flying range; every other type, butterflies
                // included, uses the ground range.
                float usingDistRange = envAnimalGroundSpawnRange;
                if (envAnimalsSpawnPoints[i].TypeOfEnvAnimalId == EnvAnimalId.Bird || envAnimalsSpawnPoints[i].TypeOfEnvAnimalId == EnvAnimalId.Seagull)
                {
                    usingDistRange = envAnimalFlyingSpawnRange;
                }
                SearchForPlayer();
                if (playerTransform == null) continue;
                
                if (envAnimalsSpawnPoints[i] == null)
                {
                    Debug.Log("WARNING: array of spawn points is null");
                    return;
                }
                float dist = Vector3.Distance(playerTransform.position, envAnimalsSpawnPoints[i].transform.position);

                // Only a ring around the player spawns. With ground range 12, distances above 6
                // and up to 12 qualify, so animals never appear right next to the player.
                if (dist > usingDistRange || dist <= usingDistRange/2)
                {
                    continue;
                }

                int addX, addY, maxEnvCreature;
                // The integer overload excludes its upper bound, giving an offset of -1 or 0 on
                // each axis; birds and seagulls below get -2 to 1.
                addX = UnityEngine.Random.Range(-1, 1);
                addY = UnityEngine.Random.Range(-1, 1);

                // Max amount of animals
                maxEnvCreature = maxAnimalsAliveOnScene[0];
                if (envAnimalsSpawnPoints[i].TypeOfEnvAnimalId == EnvAnimalId.Bird)
                {
                    maxEnvCreature = maxAnimalsAliveOnScene[1];

                    addX = UnityEngine.Random.Range(-2, 2);
                    addY = UnityEngine.Random.Range(-2, 2);
                }
                else if (envAnimalsSpawnPoints[i].TypeOfEnvAnimalId == EnvAnimalId.Seagull)
                {
                    maxEnvCreature = maxAnimalsAliveOnScene[2];
                    addX = UnityEngine.Random.Range(-2, 2);
                    addY = UnityEngine.Random.Range(-2, 2);
                }

                
                // Here lastEnvAnimalId acts as a live count. Example: cap 3 and two birds active
                // (index 2) allows one more.
                if (lastEnvAnimalId[(int)envAnimalsSpawnPoints[i].TypeOfEnvAnimalId] < maxEnvCreature)
                {
                    // Spawns at the point plus the offset and targets a random destination from
                    // the flying or ground list, chosen by the point's IsFlying flag rather than
                    // by the animal type.
                    ActivateEnvAnimal(envAnimalsSpawnPoints[i].transform.position + new Vector3(addX, 0, addY), envAnimalsSpawnPoints[i].IsFlying ? envAnimalsFlyingDestList[UnityEngine.Random.Range(0, envAnimalsFlyingDestList.Count)].position : envAnimalsGroundDestList[UnityEngine.Random.Range(0, envAnimalsGroundDestList.Count)].position, envAnimalsSpawnPoints[i].TypeOfEnvAnimalId, usingDistRange);
                }
            }
        }
        private void DisableAllEnvAnimals()
        {
            // Before the pool is built the arrays are null, so this guard must come first.
            if (!envAnimalsPrepared) return;
            
            for (int envType = 0; envType < envAnimalsToSpawn.Length; envType++)
            {
                for (int i = 0; i < maxEnvAnimalsPooling; i++)
                {
                    envAnimalsPoolingList[envType, i].SetActive(false);
                }
            }
        }
        private void ActivateEnvAnimal(Vector3 posToSpawn, Vector3 finalDest, EnvAnimalId aType, float distRange)
        {
            // Bird, Seagull and Insect_butterfly skip the cooldown. Every other type shares
            // insectsTimerToRespawn, so one spawn blocks all of them for 4 to 7 whole seconds.
            if (aType != EnvAnimalId.Bird && aType != EnvAnimalId.Seagull && aType != EnvAnimalId.Insect_butterfly)
            {
                //NOT A FLYING ANIMAL, IT IS AN INSECT: ADD A TIMER TO RESPAWN IT
                if (insectsTimerToRespawn > 0f)
                {
                    return;
                }
                insectsTimerToRespawn = UnityEngine.Random.Range(4,8);
            }

            int curTypeValue = (int)aType;
            // The slot at lastEnvAnimalId is reused even if it is still active, so an animal there
            // is moved and set up again.
            envAnimalsPoolingList[curTypeValue,lastEnvAnimalId[curTypeValue]].transform.position = posToSpawn;
            envAnimalsPoolingList[curTypeValue,lastEnvAnimalId[curTypeValue]].SetActive(true);
            // Passes the spawn range plus 2, e.g. 14 for the ground range 12, together with the
            // player and this manager.
            envAnimalsControllersPooling[curTypeValue,lastEnvAnimalId[curTypeValue]].SetupEnvAnimal(playerTransform, finalDest, distRange + 2f, this);

            // Round-robin advance: with 4 slots the index runs 0, 1, 2, 3 and then wraps to 0.
            lastEnvAnimalId[curTypeValue]++;
            if (lastEnvAnimalId[curTypeValue] >= maxEnvAnimalsPooling)
            {
                lastEnvAnimalId[curTypeValue] = 0;
            }

            // Deactivates the slot that will be used next, so after a wrap the oldest animal
            // disappears before its slot is reused.
            envAnimalsPoolingList[curTypeValue,lastEnvAnimalId[curTypeValue]].SetActive(false);
        }
        public void DisableEnvAnimal(EnvAnimalId aType)
        {
            int curTypeValue = (int)aType;
            // Lowering the index both frees capacity for the spawn check and moves the next slot
            // back; the clamp keeps extra calls from going below 0.
            lastEnvAnimalId[curTypeValue]--;
            if (lastEnvAnimalId[curTypeValue] < 0) lastEnvAnimalId[curTypeValue] = 0;
        }
        #endregion

        #region Farm Animals
        //========== ANIMAL GLOBALTIMER
        private void HandleGlobalAnimalTimers()
        {
            // Frozen outside gameplay and while an online game is still being prepared.
            if (gameManager.GetGameState == GameState.NotPlaying || gameManager.GetGameState == GameState.Online_PreparingGame) return;
            if (animalGlobalTimer > 0f)
            {
                // Counts down by the game time scale per frame, not by elapsed time. At scale 0.25
                // the timer goes 1, 0.75, 0.5, 0.25, 0, so the pass runs every fifth frame.
                animalGlobalTimer -= gameManager.GetGameTimeScale;
                return;
            }

            animalGlobalTimer = 1f; //Reset Global Timer
            
            // Each saved animal is updated in turn on every pass.
            for (int i = 0; i < gameManager.GetSavedDataWorld.GetAnimalList.Count; i++)
            {
                AnimalSaveData animalSaved = gameManager.GetSavedDataWorld.GetAnimalList[i];
                // animalDataList is indexed by the AnimalIds value, so its order must follow that
                // enum.
                AnimalData animalData = animalDataList[(int)animalSaved.GetAnimalId];
                //Get Animal Prop Home Data
                PropSaveData homeProp = gameManager.GetSavedDataWorld.GetPropByUniqueId(animalSaved.GetAnimalHomePropId);

                //========== ANIMAL TIMERS -> FOOD
                animalSaved.DecreaseAnimalFoodTimer();
                // When the food timer runs out, the animal eats from its home prop. With factor 5,
                // enough food gives +5 happiness; too little gives -5 and takes nothing.
                if (animalSaved.GetAnimalFoodTimer <= 0f)
                {
                    bool foodSuccess = false;
                    if (homeProp.GetAnimalFoodQty >= animalData.GetFoodEatPerTimer)
                    {
                        foodSuccess = true;
                        homeProp.AnimalFoodQtyChange(-animalData.GetFoodEatPerTimer);
                    }
                    //Set New Timer
                    animalSaved.SetAnimalFoodTimer(animalData.GetFoodTimer);
                    //Increase/Decrease Happiness
                    animalSaved.ChangeHappiness(animalHappinessFactor * (foodSuccess?1:-1));
                }
                
                //========== ANIMAL TIMERS -> WATER
                animalSaved.DecreaseAnimalWaterTimer();
                // Water follows the same rule as food, with its own timer and amount.
                if (animalSaved.GetAnimalWaterTimer <= 0f)
                {
                    bool waterSuccess = false;
                    if (homeProp.GetAnimalWaterQty >= animalData.GetWaterDrinkPerTimer)
                    {
                        waterSuccess = true;
                        homeProp.AnimalWaterQtyChange(-animalData.GetWaterDrinkPerTimer);
                    }
                    //Set New Timer
                    animalSaved.SetAnimalWaterTimer(animalData.GetWaterTimer);
                    //Increase/Decrease Happiness
                    animalSaved.ChangeHappiness(animalHappinessFactor * (waterSuccess?1:-1));
                }

                //========== ANIMAL INFO -> GROW | ITEM | MILK
                if (!(animalSaved.GetAnimalHappiness < animalMinHappiness) || debugFastAnimalGrow || debugFastItemGrow || debugMilkFast)
                {
                    // The gate above passes when happiness is at or above animalMinHappiness, or
                    // whenever any debug flag is set; young animals then grow and adults produce.
                    if (!animalSaved.IsAdultAnimal)
                    {
                        // In multiplayer only the master client advances growth; other clients
                        // skip the rest of this animal after food and water are handled.
                        if (IsMultiplayer && !IsMasterClient)
                        {
                            continue;
                        }
                        if (!debugFastAnimalGrow)
                        {
                            animalSaved.AddGrowthLevel(animalData.GetGrowthRate);
                        }
                        else
                        {
                            // With debug growth on, any rate of 0.1 or more reaches 100 in a
                            // single pass.
                            animalSaved.AddGrowthLevel(animalData.GetGrowthRate * 1000f);
                        }
                        
                        // GameManager can veto growth for this animal; the growth level is kept
                        // and checked again on the next pass.
                        if (!gameManager.Animal_CheckIfItCanGrow(animalSaved.GetAnimalUniqueId))
                        {
                            continue;
                        }
                        // At 100 the young animal is replaced by its grown form.
                        if (animalSaved.GetAnimalGrowthLevel >= 100f)
                        {
                            MakeAnimalGrow(animalSaved);
                        }
                    }
                    else
                    {
                        // Debug mode adds 50 per pass, so an item appears every second pass.
                        // Reaching 100 resets progress to exactly 0, so overflow is dropped (130
                        // becomes 0), and one item is added to the home prop.
                        animalSaved.IncreaseAnimalItemProgress(debugFastItemGrow?50f:animalData.GetItemCreationSpeed); //Increase Regular Item
                        if (animalSaved.GetAnimalItemProgress >= 100f) 
                        {
                            animalSaved.SetAnimalItemProgress(0f);
                            homeProp.AnimalAddItemAvailable();
                        }

                        // Only cows also build milk progress, on top of their regular item.
                        if (animalSaved.GetAnimalId == AnimalIds.Cow)
                        {
                            animalSaved.AddMilkProgress(debugMilkFast?50f:animalData.GetMilkCreationSpeed);
                        }
                    }
                }
            }
        }
        private void AgeAllAnimals()
        {
            // Hooked to OnDayPassed, so each saved animal gains age once per passed day.
            for (int i = 0; i < gameManager.GetSavedDataWorld.GetAnimalList.Count; i++)
            {
                gameManager.GetSavedDataWorld.GetAnimalList[i].AddAge();
            }
        }
        private void MakeAnimalGrow(AnimalSaveData animalSaved)
        {
            int animalPropId = animalSaved.GetAnimalHomePropId;
            string animalName = animalSaved.GetAnimalName;

            int animalId = -1;
            // Finds the first data entry whose GetAnimalIdToGrow matches this animal's id; blank
            // entries are skipped.
            for (int i = 0; i < animalDataList.Length; i++)
            {
                if(animalDataList[i] == null) continue;

                if (animalDataList[i].GetAnimalIdToGrow == animalSaved.GetAnimalId)
                {
                    animalId = i;
                    break;
                }
            }
            if (animalId == -1)
            {
                Debug.LogError("ERROR: no animal prefab found for " + animalSaved.GetAnimalId.ToString());
                return; //No Animal Id found, return...
            }

            //Delete Animal
            gameManager.Animal_DeleteAnimal(animalSaved.GetAnimalUniqueId,true);
            // The young animal is deleted first, then a coroutine spawns the matching data entry
            // with the same name and home prop.
            StartCoroutine(gameManager.CreationSpawnAnimal(-1,animalDataList[animalId], true, animalName, animalPropId, true)); //Create animal

            Debug.Log("AN ANIMAL HAS GROW!");
        }
        #endregion

        #region Enemy Creatures
        public bool AreThereEnemiesNearby()
        {
            // Regions on inactive objects are ignored, and a single tracking region is enough to
            // return true.
            for (int i = 0; i < allCreatureRegions.Length; i++)
            {
                if (allCreatureRegions[i].gameObject.activeSelf) // Enemies respawn could not be in a disabled region
                {
                    if (allCreatureRegions[i].IsTrackingPlayer) // Handling if there are any enemies nearby
                        return true;
                }
            }
            return false;
        }
        private IEnumerator PrepareCreaturesPooling() //Called When The Game Is Created
        {

            // On clients that are not the master, no pools are built and creatureSpawnData keeps
            // its serialized contents.
            if (IsMultiplayer && !IsMasterClient)
            {
                yield break;
            }
            // Entries stay in creatureEnemyList order because ActivateCreature indexes them by
            // (int)CreatureEnemyId.
            creatureSpawnData = new CreatureSpawnData[creatureEnemyList.Length];
            for (int i = 0; i < creatureSpawnData.Length; i++)
            {
                creatureSpawnData[i] = new CreatureSpawnData();
                creatureSpawnData[i].CreaturesPooling = new GameObject[maxCreaturesByType];
                creatureSpawnData[i].CreaturesSpawned = new CreatureController[maxCreaturesByType];

                for (int a = 0; a < creatureSpawnData[i].CreaturesPooling.Length; a++)
                {
                    GameObject curCreature;
                    if (IsMultiplayer)
                    {
                        // Online, creation goes through the match by prefab name; offline, the
                        // prefab is instantiated at the origin.
                        curCreature = _multiplayerMatch.Send_CreateEnemy(creatureEnemyList[i].GetCreaturePrefab.name);
                    }
                    else
                    {
                        curCreature = Instantiate(creatureEnemyList[i].GetCreaturePrefab, Vector3.zero, Quaternion.identity);
                    }
                    
                    // Names follow the creature id plus the slot, e.g. the third slot of a type
                    // ends in _2.
                    curCreature.name = creatureEnemyList[i].GetCreatureId.ToString() + "_" + a.ToString();
                    creatureSpawnData[i].CreaturesPooling[a] = curCreature;
                    // The two arrays stay index-aligned; DisableAllCreatures reads both with the
                    // same index.
                    creatureSpawnData[i].CreaturesSpawned[a] = curCreature.GetComponent<CreatureController>();
                }
                // Waits one physics step after each creature type, spreading the instantiation
                // over several frames.
                yield return new WaitForFixedUpdate();
            }
        }
        private void DisableAllCreatures()
        {
            // There is nothing to disable before the pools exist, and online the creatures are
            // left alone.
            if (!creaturesCreated) return;
            if (IsMultiplayer)
            {
                return;
            }
            
            for (int creatureType = 0; creatureType < creatureSpawnData.Length; creatureType++)
            {
                for (int i = 0; i < creatureSpawnData[creatureType].CreaturesPooling.Length; i++)
                {
                    if (creatureSpawnData[creatureType].CreaturesPooling[i].activeSelf)
                    {
                        // Only active creatures get the death effect and are disabled.
                        VfxSystem.Instance.CallVFx(VfxId.CreatureDeath, creatureSpawnData[creatureType].CreaturesPooling[i].transform.position, Quaternion.identity, false);
                        creatureSpawnData[creatureType].CreaturesSpawned[i].DisableCreature(true);
                    }
                }
            }
        }
        public CreatureController ActivateCreature(Vector3 posToSpawn, CreatureEnemyId creatureType, CreatureRegionHandler region, CreatureLevel creatureLevel)
        {
            Debug.Log("Activating creature: " + creatureType);
            // Returns null when every pooled creature of this type is already active.
            return creatureSpawnData[(int)creatureType].ActivateNextCreature(region, posToSpawn, creatureLevel);
        }
        #endregion

    }
}
