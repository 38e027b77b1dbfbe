/*
 * Singleton that pools tourists and runs their daily visit to the player island. Start
 * instantiates maxNumberOfTourists inactive tourists, cycling through the prefabs, and builds one
 * random name per pool slot. It schedules an arrival check 8 seconds later, and the check runs
 * again on every GameManager.OnDayPassed. The check sets how many tourists come from the player
 * level and arms touristsWillSpawn. Update then moves boats to the beach and back around the visit
 * window and activates the first touristsToArrive pool slots. In multiplayer, the per-frame
 * handlers and the check return early on non-master clients, and the master broadcasts boat and
 * arrival changes through GameManager when castOnline is true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MyScripts.GameDesign.Tourists
{
    public class TouristManager : JokerBehaviour
    {
        /// <summary>
        /// Assigned in Awake. A later duplicate destroys its own GameObject and leaves this
        /// reference unchanged.
        /// </summary>
        public static TouristManager Instance { get; private set; }

        [Header("======== SETUP")]
        [Tooltip("Tells if this day, at a given time, the tourists will come (spawn).")]
        [SerializeField]
        private bool touristsWillSpawn;
        [Tooltip("Quest required to get tourism started.")]
        [SerializeField]
        private int questIdToEnableTourism = 2;
        [Tooltip("This will be the time that tourists will spawn from the ship. 24h format")]
        [Range(0f, 23f)][SerializeField] private float timeForTouristsToCome = 6;
        [Tooltip("This will be the time that tourists will go back to the ship. 24h format")]
        [Range(0f, 23f)][
         SerializeField] private float timeForTouristsToLeave = 17;
        [Tooltip("Minimum player level to trigger tourists to spawn.")][SerializeField]
        private int minPlayerLevel = 1;
        [Tooltip("Minimum of tourists that can come, it will be multiplied by the player level.")]
        [SerializeField] private int touristsMinFactor = 2;
        [Tooltip("Maximum of tourists that can come, it will be multiplied by the player level.")]
        [SerializeField] private int touristsMaxFactor = 4;
        [Tooltip("Minimum of tourists that can stay at the island.")]
        [SerializeField] private int minNumberOfTourists = 4;
        [Tooltip("Maximum of tourists that can stay at the island.")]
        [SerializeField] private int maxNumberOfTourists = 40;
        [Tooltip("Prefabs to create tourists in the game.")]
        [SerializeField] private GameObject[] touristsPrefabs;
        
        [Header("======== NAMES")]
        [SerializeField]
        private string[] _touristsFirstName;
        [SerializeField]private string[] _touristsSurname;
        [SerializeField][ReadOnly]
        private string[] _touristNamesAvailable;
        [Tooltip("To send over network.")]
        [SerializeField][ReadOnly]
        private string _touristNamesIdsList;
        
        [Header("======== BOATS DATA")]
        [SerializeField] private TouristBoat[] touristBoats;

        [Header("======== TOURISTS DATA")]
        [Tooltip("Place where tourists consider as home to go back to, at player island.")]
        [SerializeField]
        private Transform playerIslandHomePosition;
        [Tooltip("First place that tourists will go to player island.")]
        [SerializeField]
        private Transform playerIslandFirstDestination;
        [Tooltip("Places on the beach that tourists can go (they will search for these places).")]
        [SerializeField]
        private TouristBeachPlace[] beachPlacesAtPlayerHome;
        [Tooltip("How many tourists will arrive at the day, based on player fame?")]
        [SerializeField][ReadOnly]
        private int touristsToArrive;
        [Tooltip("The game will change where tourists should spawn, based on player position.")]
        [SerializeField][ReadOnly]
        private Transform temporaryPlaceToSpawn;
        [Tooltip("Tourists that will be spawned according to player location (home or town).")]
        [SerializeField][ReadOnly]
        private GameObject[] touristsPooling;
        [SerializeField][ReadOnly]
        private TouristController[] touristsList;
        [Tooltip("It tells when boats should go to the beach (graphics and animation only, tourists do not depends on this).")]
        [SerializeField][ReadOnly]
        private bool boatsSetToBeach;
        [Tooltip("It will tell when tourists should spawn to the beach")]
        [SerializeField][ReadOnly]
        private bool touristsSetToBeach;

        
        [Header("======== DEBUG")]
        [Tooltip("Spawn the max number of tourists possible.")]
        [SerializeField]
        private bool debugSpawnMaxTourists;
        [Tooltip("Force tourists to come even if you don't have the quest ready.")]
        [SerializeField]
        private bool debugForceTouristsCome;
        [Tooltip("Disable tourists for demo.")]
        [SerializeField]
        private bool debugDisableTouristsForDemo;
        
        private GameManager gameManager;
        public  TouristController[] GetTouristsList=>touristsList;
        public TouristBeachPlace[] GetBeachPlacesAtPlayerHome=>beachPlacesAtPlayerHome;


        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        private void OnEnable()
        {
            // Subscribes to a static event, so OnDisable must unsubscribe or the event would keep
            // calling a disabled manager.
            GameManager.OnDayPassed += OnDayPass;
        }

        private void OnDisable()
        {
            GameManager.OnDayPassed -= OnDayPass;
        }

        // Start is called before the first frame update
        void Start()
        {
            // The pool and the names are both sized by maxNumberOfTourists here. gameManager is
            // assigned before the delayed check runs, which needs it.
            PrepareTouristsPooling();
            gameManager = GameManager.Instance;
            PrepareTouristsNames();
            
            // The first arrival check runs 8 s after Start. Later checks come from OnDayPassed.
            Invoke(nameof(TouristArrivalCheck), 8f);
        }

        // Update is called once per frame
        void Update()
        {
            HandleBoats();
            HandleTourists();
        }

        private void OnDayPass()
        {
            TouristArrivalCheck();
        }

        private void PrepareTouristsPooling()
        {
            touristsPooling = new GameObject[maxNumberOfTourists];
            touristsList = new TouristController[maxNumberOfTourists];

            // Prefabs are assigned round-robin. For example, with 3 prefabs, slots 0, 1, 2, 3 use
            // prefabs 0, 1, 2, 0.
            int prefabIndex = 0;
            for (int i = 0; i < maxNumberOfTourists; i++)
            {
                Vector3 spawnPosition = playerIslandHomePosition.position;
                GameObject touristAux = Instantiate(touristsPrefabs[prefabIndex], spawnPosition, Quaternion.identity);
                touristAux.name = "Tourist_ID_" + i;

                touristsPooling[i] = touristAux;
                touristsList[i] = touristAux.GetComponent<TouristController>();
                // The tourist id is its pool index, which GetTouristNameById also uses.
                touristsList[i].PrepareAndSetup(i, spawnPosition);
                
                // Pooled tourists stay inactive until TouristsSetToIsland switches them on.
                touristsPooling[i].SetActive(false);
                
                prefabIndex++;
                if (prefabIndex >= touristsPrefabs.Length)
                {
                    prefabIndex = 0;
                }
            }

            temporaryPlaceToSpawn = playerIslandFirstDestination;
        }

        public void DebugToggleMaxTourists(bool on)
        {
            debugSpawnMaxTourists = on;
        }

        private void HandleBoats()
        {
            // ============ Multiplayer area
            if (IsMultiplayer)
            {
                if (!IsMasterClient)
                {
                    return;
                }
            }
            
            if(!touristsWillSpawn) return;

            // With arrival at 6 and departure at 17, boats head to the beach at any time from 5 to
            // 18 inclusive and return once the time passes 18. Before 5 neither branch fires.
            if (gameManager.GetCurrentTime >= timeForTouristsToCome - 1 && gameManager.GetCurrentTime <= timeForTouristsToLeave + 1 && !boatsSetToBeach)
            {
                BoatsSetToBeach(true);
            }
            else if (gameManager.GetCurrentTime > timeForTouristsToLeave + 1 && boatsSetToBeach)
            {
                BoatsSetToHome(true);
            }
        }

        private void HandleTourists()
        {
            // ============ Multiplayer area
            if (IsMultiplayer)
            {
                if (!IsMasterClient)
                {
                    return;
                }
            }
            
            if(!touristsWillSpawn) return;

            // Go to Island
            if (gameManager.GetCurrentTime >= timeForTouristsToCome && gameManager.GetCurrentTime <= timeForTouristsToLeave)
            {
                if(!touristsSetToBeach)
                    StartCoroutine(TouristsSetToIsland(touristsToArrive, true));
            }
        }

        

        private void TouristArrivalCheck()
        {
            // The quest requirement is skipped in debug-force mode, in the demo and in
            // multiplayer.
            if(!debugForceTouristsCome && !IsGameDemo && !IsMultiplayer)
            {
                if (!gameManager.Quest_CheckIfHasQuestCompleted(questIdToEnableTourism))
                {
                    Debug.Log("No tourists today, the player did not solve the Pier quest yet.");
                    return;
                }
            }
            
            // ============ Multiplayer area
            if (IsMultiplayer)
            {
                if (!IsMasterClient)
                {
                    return;
                }
            }
            
            // ============ Game Demo area
            if (IsGameDemo)
            {
                if (debugDisableTouristsForDemo)
                {
                    return;
                }
            }
            
            // ================ Set how many tourists will spawn, based on player level
            int playerLevel = gameManager.GetPlayerCharacterData.GetLevel;

            // A level of 0 or below counts as 1 for the minimum only.
            int minFactor = touristsMinFactor * (playerLevel > 0 ? playerLevel : 1); 
            
            // Example: level 3 with factors 2 and 4 gives Random.Range(6, 12), that is 6 to 11.
            // The result is then clamped to [minNumberOfTourists, maxNumberOfTourists]. The
            // minimum clamp comes last, so it wins if the two limits cross.
            touristsToArrive = Random.Range(minFactor, touristsMaxFactor * playerLevel);
            if (touristsToArrive > maxNumberOfTourists)
            {
                touristsToArrive = maxNumberOfTourists;
            }

            if (touristsToArrive < minNumberOfTourists)
            {
                touristsToArrive = minNumberOfTourists;
            }

            // DEBUG spawn max tourists
            if (debugSpawnMaxTourists)
            {
                touristsToArrive = maxNumberOfTourists;
            }
            else
            {
                // Player best tourists record stats
                if (gameManager.GetSavedDataPlayer.GetGeneralStats[7] < touristsToArrive)
                {
                    gameManager.PlayerSetStats(PlayerStat.TouristsRecord, touristsToArrive);
                }
            }

            // Re-arms arrival for the new day. If the clock is already inside the window,
            // HandleTourists starts the coroutine on the next frame.
            touristsSetToBeach = false;
            touristsWillSpawn = true;
        }

        /// <summary>
        /// Activates pool slots 0 to touristsQty - 1, one per CoroutineShortWait. Each slot is sent
        /// to temporaryPlaceToSpawn with the visit times. touristsQty must not exceed the pool
        /// length, which the arrival check's clamp ensures.
        /// </summary>
        public IEnumerator TouristsSetToIsland(int touristsQty, bool castOnline)
        {
            // Only the master passes castOnline true, so that the received count is replayed
            // locally without being echoed back.
            if(IsMultiplayer & castOnline)
                gameManager.Online_Tourist_SetToIsland(touristsQty);
            
            touristsSetToBeach = true;
            for (int i = 0; i < touristsQty; i++)
            {
                touristsPooling[i].SetActive(true);

                // VFX spawn
                Vector3 spawnPosition = playerIslandHomePosition.position;
                
                touristsList[i].SetTouristToIsland(temporaryPlaceToSpawn.position, timeForTouristsToLeave, timeForTouristsToCome);
                
                VfxSystem.Instance.CallVFx(3, spawnPosition, Quaternion.identity, false);
                
                yield return gameManager.CoroutineShortWait;
            }
            
            yield return new WaitForFixedUpdate();
        }

        /// <summary>
        /// Sends every boat to the beach. The online code 0 means beach and 1 means home in
        /// BoatsSetToHome.
        /// </summary>
        public void BoatsSetToBeach(bool castOnline)
        {
            var i = 0;
            for (; i < touristBoats.Length; i++)
            {
                touristBoats[i].SetToBeach();
            }

            boatsSetToBeach = true;
            
            if(IsMultiplayer & castOnline)
                gameManager.Online_Tourist_BoatDestiny(0);
        }
        /// <summary>
        /// Besides moving the boats, this clears both spawn flags, which stops Update from doing
        /// anything until the next arrival check.
        /// </summary>
        public void BoatsSetToHome(bool castOnline)
        {
            var i = 0;
            for (; i < touristBoats.Length; i++)
            {
                touristBoats[i].SetToHome();
            }
            
            boatsSetToBeach = false;
            touristsSetToBeach = false;
            touristsWillSpawn = false;
            
            if(IsMultiplayer & castOnline)
                gameManager.Online_Tourist_BoatDestiny(1);
        }


        /// <summary>
        /// Single-player only. Only active tourists are disabled. Sending the boats home then also
        /// cancels any further arrival that day.
        /// </summary>
        public void DisableAllTourists()
        {
            if (IsMultiplayer)
            {
                return;
            }
            
            for (int i = 0; i < maxNumberOfTourists; i++)
            {
                if (touristsPooling[i].activeSelf)
                {
                    touristsList[i].DisableTourist(false);
                }
            }
            
            BoatsSetToHome(false);
        }
        
        // ============ Names Logic ============================
        private string GetRandomTouristName()
        {
            // First name and surname are drawn independently, so two tourists can share a name.
            return _touristsFirstName[Random.Range(0, _touristsFirstName.Length)] + " " +
                   _touristsSurname[Random.Range(0, _touristsSurname.Length)];
        }

        /// <summary>
        /// Builds one name per pool slot and joins them with commas. For example, names N0 and N1
        /// give "N0,N1".
        /// </summary>
        private void PrepareTouristsNames()
        {
            _touristNamesAvailable = new string[maxNumberOfTourists];
            for (int i = 0; i < _touristNamesAvailable.Length; i++)
            {
                _touristNamesAvailable[i] = GetRandomTouristName();
                if (i == 0)
                {
                    _touristNamesIdsList = _touristNamesAvailable[i];
                }
                else
                {
                    _touristNamesIdsList += "," + _touristNamesAvailable[i];
                }
            }
        }

        /// <summary>
        /// Rebuilds the name table from a received comma list. A list with more entries than
        /// maxNumberOfTourists throws in the loop, and the catch logs and rethrows. A shorter list
        /// leaves the trailing slots null.
        /// </summary>
        public void SetTouristNamesOverNetwork(string list)
        {
            _touristNamesIdsList = list;
            try
            {
                string[] newList = _touristNamesIdsList.Split(',');
                _touristNamesAvailable = new string[maxNumberOfTourists];
                for (int i = 0; i < newList.Length; i++)
                {
                    _touristNamesAvailable[i] = newList[i];
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Can't finish creating tourist names over network...");
                System.Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// An id at or beyond the table length logs a warning and returns an empty string instead
        /// of throwing.
        /// </summary>
        public string GetTouristNameById(int id)
        {
            if (_touristNamesAvailable.Length > id)
            {
                return _touristNamesAvailable[id];
            }
            else
            {
                Debug.LogWarning("Tourist name is null!");
                return "";
            }
        }
    }
}
