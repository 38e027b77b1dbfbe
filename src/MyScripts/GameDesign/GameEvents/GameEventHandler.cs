/*
 * Drives one spawned event instance through a fixed timeline of delayed Invoke calls. Awake shows
 * the start canvas. Two seconds later the local player is placed and, on the host or in single
 * player, NPCs move into position and the clock advances. Two seconds after that the manager is
 * told preparation is done. Ending runs PrepareToFinishTheEvent, ExecuteEndOfEvent and
 * RemoveUiFade. For non-wedding events it then runs PrepareToDestroyEvent, MoveAllBack and
 * DestroyEvent, which notifies the manager and destroys this object.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using UnityEngine;
using UnityEngine.Events;

namespace MyScripts.GameDesign.GameEvents
{
    public class GameEventHandler : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private GameEventData _gameEventData;
        
        [SerializeField] private GameObject _objectsBase;
        
        [Header("======== START SETTINGS")]
        [Tooltip("NPC array order should be the same as the CharacterIds enum.")]
        [SerializeField] private Transform[] _npcPositions;
        
        [Tooltip("Animations for each NPC to play. Array length should be the same as _npcPositions.")]
        [SerializeField] private int[] _npcAnimationToPlay;
        
        [Tooltip("Where each players starts.")]
        [SerializeField] private Transform[] _playersStartingPositions;
        [SerializeField] private UnityEvent _eventsToCallOnStart;
        
        [Header("======== END SETTINGS")]
        [SerializeField] private Transform _targetForEveryoneToLook;
        
        [SerializeField] private UnityEvent _eventsToCallOnEnd;
        
        [Tooltip("Timer in seconds to finish it all for good.")]
        [SerializeField] private float _timerToFinishItAll = 30f;
        
        [Header("======== UI")]
        [SerializeField] private GameObject _uiCanvasStart;
        [SerializeField] private GameObject _uiCanvasEnd;

        private GameEventWeddingScripted _weddingEventScripted;

        private void Awake()
        {
            // Hidden so the event objects appear only when PrepareEnvironment runs, two seconds
            // after the start canvas is shown.
            _objectsBase.SetActive(false);
            _uiCanvasEnd.SetActive(false);
            StartEvent();
        }

        private void StartEvent()
        {
            Debug.Log("Starting a event...");
            _uiCanvasStart.SetActive(true);
            Invoke(nameof(PrepareEnvironment), 2);
        }

        private void PrepareEnvironment()
        {
            _objectsBase.SetActive(true);
            _eventsToCallOnStart?.Invoke();
            // In multiplayer the host takes starting slot 0 and the other client takes slot 1,
            // while single player uses slot 0. Each instance moves only its own local player.
            GameEventsManager.Instance.MovePlayerToNewPosition(IsMultiplayer
                ? _playersStartingPositions[IsMasterClient ? 0 : 1].position
                : _playersStartingPositions[0].position);

            // Only the host or a single-player game moves NPCs and sets the clock, so these
            // changes are made once and not by every client.
            if (!IsMultiplayer || IsMasterClient)
            {
                for (int i = 0; i < _npcPositions.Length; i++)
                {
                    if (i == (int)CharacterIds.P1) { continue; }
                    if (i == (int)CharacterIds.GoToGym) { continue; }
                    if (i == (int)CharacterIds.CashRegister) { continue; }

                    NpcController npc = NpcManager.Instance.GetNpcController((CharacterIds)i);

                    if (npc != null)
                    {
                        npc.MoveForEvent(_npcPositions[i].position, _npcPositions[i].rotation, _npcAnimationToPlay[i]);
                    }
                }
                
                // Advances the day cycle to the event's start hour, which is 18 with the asset's
                // default value.
                GameEventsManager.Instance.SetEventTimer(_gameEventData.HourToStart);
            }

            // After two more seconds the manager marks the event as running and the start canvas
            // is hidden.
            Invoke(nameof(FinishPreparation), 2);
        }

        private void FinishPreparation()
        {
            GameEventsManager.Instance.FinishPreparation();
            _uiCanvasStart.SetActive(false);
        }

        /// <summary>
        /// Shows the end canvas and waits one second before the end actions.
        /// GameEventsManager.PrepareToFinishEvent calls this method.
        /// </summary>
        public void PrepareToFinishTheEvent()
        {
            _uiCanvasEnd.SetActive(true);
            Invoke(nameof(ExecuteEndOfEvent), 1);
        }
        
        private void ExecuteEndOfEvent()
        {
            _eventsToCallOnEnd?.Invoke();
            
            Invoke(nameof(RemoveUiFade), 2);

            // Wedding events do not schedule the teardown here, so for them PrepareToDestroyEvent
            // runs only if something else calls it.
            if (_gameEventData.EventType != GameEventType.Event_Wedding)
            {
                Invoke(nameof(PrepareToDestroyEvent), _timerToFinishItAll);
            }

            // On the host or in single player, each eligible NPC turns toward the shared look
            // target.
            if (!IsMultiplayer || IsMasterClient)
            {
                for (int i = 0; i < _npcPositions.Length; i++)
                {
                    if (i == (int)CharacterIds.P1) { continue; }
                    if (i == (int)CharacterIds.GoToGym) { continue; }
                    if (i == (int)CharacterIds.CashRegister) { continue; }

                    NpcController npc = NpcManager.Instance.GetNpcController((CharacterIds)i);

                    if (npc != null)
                    {
                        npc.SetNpcToLookToEvent(_targetForEveryoneToLook.position);
                    }
                }
            }
        }

        private void RemoveUiFade()
        {
            // Looked up here instead of in Awake. When the prefab carries a wedding script, the
            // wedding starts at the same moment the end canvas is hidden.
            _weddingEventScripted = GetComponent<GameEventWeddingScripted>();
            if (_weddingEventScripted != null)
            {
                _weddingEventScripted.StartWedding();
            }
            
            _uiCanvasEnd.SetActive(false);
        }

        public void PrepareToDestroyEvent()
        {
            Debug.Log("Game event finished main celebration...");
            _uiCanvasEnd.SetActive(true);
            Invoke(nameof(MoveAllBack), 1);
        }

        private void MoveAllBack()
        {
            // NPCs are restored only by the host or in single player, while MovePlayersBack below
            // runs on every instance.
            if (!IsMultiplayer || IsMasterClient)
            {
                for (int i = 0; i < _npcPositions.Length; i++)
                {
                    if (i == (int)CharacterIds.P1) { continue; }
                    if (i == (int)CharacterIds.GoToGym) { continue; }
                    if (i == (int)CharacterIds.CashRegister) { continue; }

                    NpcController npc = NpcManager.Instance.GetNpcController((CharacterIds)i);

                    if (npc != null)
                    {
                        npc.ResetFromEvent();
                    }
                }
            }
            
            GameEventsManager.Instance.MovePlayersBack();
            
            Invoke(nameof(DestroyEvent), 2);
        }

        private void DestroyEvent()
        {
            // Clears the manager's running state and raises its finished callback before this
            // handler destroys its own GameObject.
            GameEventsManager.Instance.FinishEvent();
            Destroy(gameObject);
        }
    }
}
