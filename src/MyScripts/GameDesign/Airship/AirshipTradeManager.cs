/*
 * Decides once per game day where the airship goes and whether its pilot NPC and sail prop are
 * visible. CheckDestination runs on GameManager.OnDayPassed and when SetPilotNpc hands over the
 * pilot; while the required quest is not completed it parks and hides the ship, otherwise it sends
 * the ship to the hill on day multiples of _daysToWait and home on other days. When
 * AirshipController reports an arrival, AirShipArrivedAction shows the pilot only after a hill
 * trip and records that in _pilotLanded, which makes the next check send the ship home. The first
 * instance becomes Instance and later ones destroy their own GameObject.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Airship
{
    /// <summary>
    /// This manager sends the airship to the hill and back home, and shows its pilot when it lands.
    /// </summary>
    public class AirshipTradeManager : JokerBehaviour
    {
        [Header("======== SETUP - Connections")]
        [SerializeField] private GameManager _gameManager;

        [Tooltip("Quest that the player need finished to actually make the airship to work.")]
        [SerializeField] private int _questRequiredId = 1;

        [Tooltip("It will come every X days.")]
        [SerializeField] private int _daysToWait = 4;

        // Management stuff
        public static AirshipTradeManager Instance { get; private set; }

        [Header("======== SETUP - Airship")]
        [SerializeField] private AirshipController _airship;
        /// <summary>
        /// True from a hill departure until the next homeward order, and read on arrival to tell a
        /// hill landing from a return home.
        /// </summary>
        [SerializeField, ReadOnly] private bool _goingToHill;

        [Header("======== SETUP - Pilot")]
        [SerializeField] private GameObject _sailProp;
        [SerializeField, ReadOnly] private NpcController _pilotNpc;
        /// <summary>
        /// True only while the pilot is shown at the hill, and it forces the next destination check
        /// to send the ship home.
        /// </summary>
        [SerializeField, ReadOnly] private bool _pilotLanded;

        /// <summary>
        /// Stays false until the first quest-unlocked day that is not a hill day, which sends the
        /// ship to the end of its home route instead of replaying the whole route.
        /// </summary>
        bool _firstLoad;

        #region MonoBehaviour

        private void OnEnable()
        {
            AirshipController.OnAirShipArrived += AirShipArrivedAction;
            GameManager.OnDayPassed += CheckDestination;
        }

        private void OnDisable()
        {
            AirshipController.OnAirShipArrived -= AirShipArrivedAction;
            GameManager.OnDayPassed -= CheckDestination;
        }

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        private void Start()
        {
            _sailProp.SetActive(false);
        }
        #endregion

        /// <summary>
        /// The pilot must be assigned here before any trip starts, because TogglePilot reaches into
        /// _pilotNpc on every hill or homeward order.
        /// </summary>
        public void SetPilotNpc(NpcController npc)
        {
            _pilotNpc = npc;

            CheckDestination();
        }

        // Decide where the airship should go
        private void CheckDestination()
        {
            // A landed pilot always leaves on the next check, whatever the quest state or day.
            if (_pilotLanded)
            {
                MoveAirshipHome();
                return;
            }

            // Check for unlocking
            if (_gameManager.Quest_CheckIfHasQuestCompleted(_questRequiredId))
            {
                // Only the first five multiples count, so with _daysToWait 4 the ship heads to the
                // hill on days 4, 8, 12, 16 and 20 and on no later day.
                for (int i = 1; i < 6; i++)
                {
                    if (_gameManager.GetCurrentDate.day == _daysToWait * i)
                    {
                        MoveAirshipToHill();
                        return;
                    }
                }

                // If it do not found the day, but already has the quest, go home:
                if (!_firstLoad)
                {
                    // Marks _firstLoad, so this jump to the final home waypoint happens once and
                    // later non-hill days run the full home route.
                    SendFinalHomeDestination();
                    return;
                }

                MoveAirshipHome();
                return;
            }
            else
            {
                DisableAirship();
            }
        }

        // Send the ship to the final home destination, so just disable it.
        void DisableAirship()
        {
            Debug.Log("Disabling airship, but not the NPC!");
            _airship.SetToFinalHome();
            _goingToHill = false;
            _pilotLanded = false;

            _sailProp.SetActive(false);

            _airship.gameObject.SetActive(false);
        }

        void SendFinalHomeDestination()
        {
            _airship.gameObject.SetActive(true);
            Debug.Log("Moving airship to final home destination!");
            _airship.SetToFinalHome();
            _goingToHill = false;
            // Runs before _pilotLanded is cleared, so a pilot still shown at the hill gets its
            // vanish effect.
            TogglePilot(false);
            _pilotLanded = false;
            _firstLoad = true;

            _sailProp.SetActive(false);
        }

        void MoveAirshipHome()
        {
            _airship.gameObject.SetActive(true);
            // Only a ship coming back from a hill trip needs its pilot hidden, and again
            // TogglePilot runs while _pilotLanded still holds its old value.
            if (_goingToHill)
            {
                Debug.Log("Moving airship home!");
                TogglePilot(false);
            }

            _airship.SetToHome();
            _goingToHill = false;
            _pilotLanded = false;

            _sailProp.SetActive(false);
        }

        void MoveAirshipToHill()
        {
            _airship.gameObject.SetActive(true);
            Debug.Log("Moving airship to hill!");
            _airship.SetToHill();
            _goingToHill = true;
            TogglePilot(false);
        }

        /// <summary>
        /// Also receives arrivals at home and at the final home point, where _goingToHill is false,
        /// so the pilot and sail prop are hidden and _pilotLanded is cleared; with the quest not
        /// completed nothing changes beyond reactivating the ship.
        /// </summary>
        void AirShipArrivedAction()
        {
            _airship.gameObject.SetActive(true);
            if (!_gameManager.Quest_CheckIfHasQuestCompleted(_questRequiredId))
                return;

            Debug.Log("Airship arrived at the hill: " + _goingToHill.ToString());
            TogglePilot(_goingToHill);
            _pilotLanded = _goingToHill;
        }

        /// <summary>
        /// Plays the effect when the pilot appears, or when a landed pilot disappears, at the
        /// pilot's position; hiding an absent pilot plays nothing.
        /// </summary>
        void TogglePilot(bool toggle)
        {
            // Cast a vfx, so the player will not see the npc change thing..
            if (toggle || _pilotLanded)
                VfxSystem.Instance.CallVFx(0, _pilotNpc.transform.position, Quaternion.identity, false);

            _pilotNpc.gameObject.SetActive(toggle);
            _sailProp.SetActive(toggle);
        }
    }
}
