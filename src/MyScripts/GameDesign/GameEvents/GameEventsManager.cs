/*
 * Works as a singleton that, on each GameManager.OnDayPassed, picks which authored event is
 * available that day and spawns any letters due. StartGameEvent either calls PrepareEvent directly
 * in single player or, on the host, sends the event id to all players. PrepareEvent pauses time
 * and instantiates the event prefab. Its GameEventHandler then calls back into SetEventTimer,
 * MovePlayerToNewPosition, FinishPreparation, MovePlayersBack and FinishEvent in that order.
 * _eventStarting and _eventRunning track the phase in between, and the world save records offered
 * events and delivered letters so they are not repeated.
 */
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Messages;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameEvents
{
    public class GameEventsManager : JokerBehaviour
    {
        public static GameEventsManager Instance { get; private set; }

        [Header("======== REFERENCES")]
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private PlayerManager _playerManager;
        [SerializeField] private MultiplayerMatch _multiplayerMatch;
        
        [Header("======== GAME EVENTS")]
        [Tooltip("Players cannot start any event before this time. The end time is set per event, check the data.")]
        [SerializeField] private int _minimumTimeToStart = 8;
        [SerializeField] private GameEventDataList _gameEventsList;

        [Header("======== IN-GAME RUN")]
        [Tooltip("Prop where players have to interact to start an event, if they want too.")]
        [SerializeField] private GameObject _propForPlayerInteraction;
        
        /// <summary>
        /// Set by CheckGameEvents to the event matched for today, or null when there is none.
        /// PrepareEvent replaces it with the list entry for the id it receives.
        /// </summary>
        [SerializeField, ReadOnly] private GameEventData _gameEventOfTheDay;
        /// <summary>
        /// Index into _gameEventsList.EventsList, where -1 means no event. This index is the id
        /// sent to other players and stored in the save.
        /// </summary>
        [SerializeField, ReadOnly] private int _gameEventIdToRun;
        [SerializeField, ReadOnly] private bool _eventStarting;
        [SerializeField, ReadOnly] private bool _eventRunning;

        [Header("======== LETTERS / MESSAGES")]
        [Tooltip("All saved messages data for the game.")]
        [SerializeField] private MessageData[] _listOfMessageData;
        [SerializeField] private Transform _messageSpawnPosition;

        /// <summary>
        /// Handler of the instantiated event prefab. PrepareEvent sets it and FinishEvent clears
        /// it, and PrepareToFinishEvent needs it to be set.
        /// </summary>
        private GameEventHandler _gameEventRunning;

        public GameEventDataList GetGameEventsList => _gameEventsList;
        public int GetMinimumTimeToStart => _minimumTimeToStart;
        /// <summary>
        /// Formats the minimum hour for display. With the 24h setting, 8 becomes "8h". Otherwise 8
        /// becomes "8am" and 15 becomes "3pm".
        /// </summary>
        public string GetMinimumTimeToStartStr
        {
            get
            {
                if (GetHourFormat24hSettings)
                {
                    return _minimumTimeToStart + "h";
                }

                if (_minimumTimeToStart < 13)
                {
                    return _minimumTimeToStart + "am";
                }
                else
                {
                    return (_minimumTimeToStart - 12) + "pm";
                }
            }
        }
        public GameEventData GetGameEventOfTheDay => _gameEventOfTheDay;
        public bool IsEventStarting => _eventStarting;
        public bool IsEventRunning => _eventRunning;
        /// <summary>
        /// Latest hour at which the day's event can still be started, one hour before it begins, so
        /// a start hour of 18 gives 17. It requires an event of the day.
        /// </summary>
        public int GetMaxHourToStart => _gameEventOfTheDay.HourToStart - 1;
        public NpcInteractionResult GetNpcInteractionForCurrentEvent => _gameEventOfTheDay.NpcInteraction;
        public int GetQuantityOfLetters => _listOfMessageData.Length;
        
        public static System.Action OnWeddingEventStarted;
        public static System.Action OnWeddingEventFinished;

        private void Awake()
        {
            // A second manager destroys its own object and leaves the first one as Instance.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            // The interaction prop stays hidden until CheckGameEvents selects an event for the
            // day.
            _propForPlayerInteraction.SetActive(false);
        }

        private void OnEnable()
        {
            GameManager.OnDayPassed += OnNewDay;
        }

        private void OnDisable()
        {
            GameManager.OnDayPassed -= OnNewDay;
        }

        #region DATE AND TIME FUNCTIONS

        private void OnNewDay() // OBS.: Custom method assigned to the event OnDayPassed.
        {
            DateData date = _gameManager.GetCurrentDate;

            // Every instance checks events, so each client knows the day's event. Only the host or
            // single player spawns the letters below.
            CheckGameEvents();

            // On day 1 of month 1 the saved event history is cleared, after today's event check
            // has already run.
            if (date.day == 1 && date.month == 1) // new year, reset all events!
            {
                Debug.Log("All in game events were reset, because of new year!");
                _playerManager.GetSavedDataWorld.GameEvent_ResetAll();
            }
            
            if (IsMultiplayer)
            {
                if (!IsMasterClient)
                {
                    return;
                }
            }
            
            CheckGameLetters();
        }
        
        #endregion

        #region LETTERS BY DAYS FUNCTIONS

        /// <summary>
        /// Linear search by message id, not by array index. It returns null when no message has
        /// that id.
        /// </summary>
        public MessageData GetMessageDataById(int id)
        {
            for (int i = 0; i < _listOfMessageData.Length; i++)
            {
                if (_listOfMessageData[i].GetMessageId == id)
                {
                    return _listOfMessageData[i];
                }
            }

            return null;
        }
        
        public void CheckGameLetters()
        {
            DateData date = _gameManager.GetCurrentDate;

            for (int i = 0; i < _listOfMessageData.Length; i++)
            {
                MessageData messageTemp = _listOfMessageData[i];

                // While a saved game is loading on year 1, month 1, day 1, no letters are spawned
                // for that date.
                if (_playerManager.IsLoadingSavedGame)
                {
                    if (date.day == 1 && date.month == 1 && date.year == 1)
                    {
                        continue;
                    }
                }
                
                if (messageTemp.YearToHappen == date.year && messageTemp.MonthToHappen == date.month && messageTemp.DayToHappen == date.day)
                {
                    // A letter already logged in the world save, or whose prop already exists in
                    // the world, is skipped so each letter spawns only once.
                    if (_playerManager.GetSavedDataWorld.LetterCheckIfExist(messageTemp.GetMessageId))
                    {
                        continue;
                    }

                    if (_playerManager.GetSavedDataWorld.GetPropByPrefabId(messageTemp.PropIdReference) != null)
                    {
                        continue;
                    }
                    
                    // The letter is logged before its spawn coroutine starts, so a later check on
                    // the same day skips it.
                    _playerManager.GetSavedDataWorld.LetterAddInListAsProp(messageTemp.GetMessageId, date);
                    StartCoroutine(_gameManager.CreationSpawnProp(messageTemp.PropIdReference, _messageSpawnPosition.position, _messageSpawnPosition.rotation, -1, true, true));
                }
            }
        }
        
        #endregion

        #region IN-GAME EVENTS RUNNING

        public void CheckGameEvents()
        {
            // Clears the previous day's selection first, so a day with no match leaves no event
            // and keeps the prop hidden.
            _gameEventOfTheDay = null;
            _gameEventIdToRun = -1;
            _propForPlayerInteraction.SetActive(false);

            DateData date = _gameManager.GetCurrentDate;

            for (int i = 0; i < _gameEventsList.EventsList.Length; i++)
            {
                GameEventData eventData = _gameEventsList.EventsList[i];

                int month = eventData.MonthToHappen;
                int day = eventData.DayToHappen;

                if (eventData.EventType == GameEventType.None)
                {
                    continue;
                }
                
                if (eventData.EventType == GameEventType.Event_Wedding)
                {
                    // The wedding entry counts only while the player waits for a wedding and is
                    // not yet married. Its date comes from the player save, not from the asset.
                    if (GameManager.Instance.GetSavedDataPlayer.IsMarried || !GameManager.Instance.GetSavedDataPlayer.IsWaitingWedding)
                    {
                        continue;
                    }

                    Debug.Log("Checking wedding...");
                    
                    month = GameManager.Instance.GetSavedDataPlayer.GetWeddingMonth;
                    day = GameManager.Instance.GetSavedDataPlayer.GetWeddingDay;
                }

                if (month != date.month || day != date.day)
                {
                    continue;
                }

                // The first event that matches today's date decides the day. If it was already
                // recorded or has no prefab, the search stops without selecting any event.
                if (_playerManager.GetSavedDataWorld.GameEvent_CheckIfExist(i))
                {
                    break;
                }
                
                if (eventData.PrefabToCreate == null) // do nothing if no prefab exists
                {
                    break;
                }
               
                Debug.Log($"A new in-game event is available to run: {eventData.EventType.ToString()}");
                
                _gameEventOfTheDay = eventData;
                _gameEventIdToRun = i;

                // Only the host or single player shows the prop, and only while the player is not
                // married.
                if (!IsMultiplayer || IsMasterClient)
                {
                    if (!GameManager.Instance.GetSavedDataPlayer.IsMarried)
                    {
                        _propForPlayerInteraction.SetActive(true);
                    }
                }

                // Recorded in the world save as soon as it is offered, so the same index is not
                // offered again until the new-year reset.
                _playerManager.GetSavedDataWorld.GameEvent_AddNew(i, _gameManager.GetCurrentDate);
                break;
            }
        }

        public void StartGameEvent()
        {
            // A second call is ignored while a start is already under way.
            if (_eventStarting)
            {
                Debug.Log("GameEventsManager: WARNING Event is already starting...");
                return;
            }
            
            if (_gameEventOfTheDay == null || _gameEventIdToRun == -1)
            {
                Debug.LogError("ERROR GameEventsManager: NO EVENT SELECTED to start");
                return;
            }

            _eventStarting = true;
            
            _propForPlayerInteraction.SetActive(false);

            if (IsMultiplayer)
            {
                if (!IsMasterClient)
                {
                    Debug.Log("Only master client can start events!");
                    return;
                }
                
                // On the host, the id is sent to all players instead of the event being prepared
                // locally here.
                _multiplayerMatch.Send_GameEvent_StartEventToAll(_gameEventIdToRun);
            }
            else
            {
                PrepareEvent(_gameEventIdToRun);
            }
        }

        /// <summary>
        /// Rebuilds the event from its list index, so it depends only on the id received. It pauses
        /// time simulation, passes on the event music and instantiates the prefab, whose
        /// GameEventHandler drives the rest.
        /// </summary>
        public void PrepareEvent(int eventId)
        {
            _gameEventOfTheDay = _gameEventsList.EventsList[eventId];
            
            _eventStarting = true;
            
            _propForPlayerInteraction.SetActive(false);
            
            _gameManager.GameEventSetPrepare();

            _gameManager.GameEventPauseTimeSimulation(true);
            _gameManager.GameEventFinishedPreparation(_gameEventOfTheDay.EventMusic);
            
            GameObject gameEventStart = Instantiate(_gameEventOfTheDay.PrefabToCreate);
            _gameEventRunning = gameEventStart.GetComponent<GameEventHandler>();

            // OnWeddingEventStarted is raised for every event type, not only weddings.
            OnWeddingEventStarted?.Invoke();
            
            // Reports the visited event type and also passes its enum value as an int.
            AchievementsManager.Instance.AddEventVisited(_gameEventOfTheDay.EventType, (int)_gameEventOfTheDay.EventType);
        }
        
        /// <summary>
        /// The handler calls this on the host or in single player with the event's HourToStart.
        /// </summary>
        public void SetEventTimer(int hour)
        {
            _gameManager.DayCycleAdvanceTime(hour);
        }

        /// <summary>
        /// Ends the starting phase and begins the running phase. StartGameEvent accepts a new start
        /// only once _eventStarting is cleared here.
        /// </summary>
        public void FinishPreparation()
        {
            _eventStarting = false;
            _eventRunning = true;

            _gameManager.GameEventCarryOn();

            Debug.Log("Game event finished preparation!");
        }
        
        public void MovePlayerToNewPosition(Vector3 newPos)
        {
            _gameManager.GetLocalPlayerController.MovePlayerToPosition(newPos);
        }

        public void PrepareToFinishEvent()
        {
            Debug.Log("Preparing to finish the current game event...");
            _gameEventRunning.PrepareToFinishTheEvent();
        }

        public void MovePlayersBack()
        {
            StartCoroutine(_gameManager.GameEventMovePlayerBack());
        }

        /// <summary>
        /// Resets the running state and the id but keeps _gameEventOfTheDay, which the next
        /// CheckGameEvents replaces.
        /// </summary>
        public void FinishEvent()
        {
            _gameEventRunning = null;
            _gameEventIdToRun = -1;
            _eventRunning = false;
            
            OnWeddingEventFinished?.Invoke();
            
            Debug.Log("Game event is now finished!");
        }
        
        #endregion
    }
}
