/*
 * Captures a new physical input for one Rewired action element through InputMapper and reports the
 * outcome through shared variables and an event. Reassign starts a coroutine that chooses the
 * mappers, sets their options, waits briefly, subscribes and starts them with contexts. It then
 * polls each frame until one of four handlers sets _remapResponseReceived. Afterwards it stops and
 * unsubscribes every mapper and writes the new element map to ReassignedActionElementMap only when
 * input was mapped, leaving it null otherwise. Finally it raises ReassignKeySolvedEvent.
 * ActionElementMapToBeReassigned must be set before Reassign is called.
 */
using RaldeFen.Events;
using RaldeFen.Variables;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace RaldeFen.DigestedRewired
{
    public class Mapper : MonoBehaviour
    {
        [Header("Variables")]
        public Variables.ActionElementMapVariable ActionElementMapToBeReassigned;
        public Variables.ActionElementMapVariable ReassignedActionElementMap;
        public IntVariable PlayerID;

        [Header("Events")]
        public GameEvent ReassignKeySolvedEvent;

        /// <summary>
        /// Records which InputMapper callback ended the wait.
        /// </summary>
        public enum RemapFeedback : byte
        {
            OnTimedOut,
            OnInputMapped,
            OnConflictFound,
            OnErrorOcurred
        }

        /// <summary>
        /// Shared between the coroutine and the handlers: each handler sets the feedback and the
        /// new map, then this flag, which ends the polling loop.
        /// </summary>
        protected bool _remapResponseReceived = false;
        protected RemapFeedback _remapFeedback;
        protected ActionElementMap _newActionElementMap;

        protected InputMapper _defaultMapper;
        protected InputMapper _keyboardMapper;
        protected InputMapper _mouseMapper;
        protected List<InputMapper> _mappers;

        protected virtual void Awake()
        {
            StartMappers();
        }

        private void StartMappers()
        {
            _mappers = new List<InputMapper>();
            _defaultMapper = InputMapper.Default;
            // Keyboard and mouse get their own instances so both can listen at once; other
            // controllers use the shared default instance.
            _keyboardMapper = new InputMapper();
            _mouseMapper = new InputMapper();
        }

        public void Reassign()
        {
            StartCoroutine(ReassignRoutine());
        }

        IEnumerator ReassignRoutine()
        {
            DefineMappers();
            SetMappersOptions();
            yield return new WaitForSecondsRealtime(0.1f); // Avoid unintended recognition of active inputs
            AddMappersListeners();
            SetContextAndStartMappers();
            _remapResponseReceived = false;

            while (!_remapResponseReceived)
            {
                yield return null;
            }

            StopMapper();
            RemoveMapperListeners();

            // Cleared first so any outcome other than a mapped input leaves it null.
            ReassignedActionElementMap.Value = null;

            switch (_remapFeedback)
            {
                case RemapFeedback.OnInputMapped:
                    ReassignedActionElementMap.Value = _newActionElementMap;

                    // When the new input lands in another controller map, e.g. a keyboard binding
                    // answered with a mouse button, the mouse context had no element to replace.
                    // The old keyboard element is therefore deleted by id here; otherwise it would
                    // stay bound next to the new one.
                    if (ActionElementMapToBeReassigned.Value.controllerMap != ReassignedActionElementMap.Value.controllerMap)
                    {
                        ActionElementMapToBeReassigned.Value.controllerMap.DeleteElementMap(ActionElementMapToBeReassigned.Value.id);
                    }

                    break;
                // Timeout, conflict and error need no extra work: the result stays null and the
                // event below still fires.
                case RemapFeedback.OnTimedOut:
                    break;
                case RemapFeedback.OnConflictFound:
                    break;
                case RemapFeedback.OnErrorOcurred:
                    break;
            }

            ReassignKeySolvedEvent.Raise();
        }

        private void DefineMappers()
        {
            _mappers.Clear();
            Controller controller = ActionElementMapToBeReassigned.Value.controllerMap.controller;

            // Keyboard and mouse elements get both mappers so a binding can move between the two
            // devices; any other controller uses one mapper.
            if (controller is Keyboard || controller is Mouse)
            {
                _mappers.Add(_keyboardMapper);
                _mappers.Add(_mouseMapper);
            }
            else
            {
                _mappers.Add(_defaultMapper);
            }            
        }

        private void StopMapper()
        {
            // Stops every mapper in use, including any that did not answer.
            foreach (InputMapper mapper in _mappers)
            {
                mapper.Stop();
            }
        }

        private void SetContextAndStartMappers()
        {
            ActionElementMap aem = ActionElementMapToBeReassigned.Value;

            // More than one mapper only happens on the keyboard and mouse path chosen in
            // DefineMappers.
            if (_mappers.Count > 1)
            {
                SetKeyboardMouseContextAndStartMappers(aem);
                return;
            }

            // A single mapper replaces the element in place within its own controller map.
            InputMapper.Context context = new InputMapper.Context
            {
                actionId = aem.actionId,
                actionRange = GetMyAxisRange(aem),
                controllerMap = aem.controllerMap,
                actionElementMapToReplace = aem
            };

            _mappers[0].Start(context);
        }

        private void SetKeyboardMouseContextAndStartMappers(ActionElementMap aem)
        {
            Player player = ReInput.players.GetPlayer(PlayerID.Value);
            int keyboardLayoutId, mouseLayoutId;
            int keyboardCategoryId, mouseCategoryId;

            // Both maps use the category of the element being rebound.
            keyboardCategoryId = aem.controllerMap.categoryId;
            mouseCategoryId = aem.controllerMap.categoryId;

            // The element's own layout is kept for its device, and the other device uses a fixed
            // layout id (4 for keyboard, 1 for mouse).
            keyboardLayoutId = aem.controllerMap.controller is Keyboard ? aem.controllerMap.layoutId : 4;
            mouseLayoutId = aem.controllerMap.controller is Mouse ? aem.controllerMap.layoutId : 1;

            Controller keyboard = player.controllers.Keyboard;
            Controller mouse = player.controllers.Mouse;

            ControllerMap map = player.controllers.maps.GetMap(keyboard, keyboardCategoryId, keyboardLayoutId);
            ControllerMap mouseMap = player.controllers.maps.GetMap(mouse, mouseCategoryId, mouseLayoutId);

            // A missing map is added empty, fetched again and enabled so the mapper has a map to
            // write into.
            if (map == null)
            {
                player.controllers.maps.AddEmptyMap<KeyboardMap>(keyboard.id, keyboardCategoryId, keyboardLayoutId);
                map = player.controllers.maps.GetMap(keyboard, keyboardCategoryId, keyboardLayoutId);
                map.enabled = true;
            }

            if (mouseMap == null)
            {
                player.controllers.maps.AddEmptyMap<MouseMap>(mouse.id, mouseCategoryId, mouseLayoutId);
                mouseMap = player.controllers.maps.GetMap(mouse, mouseCategoryId, mouseLayoutId);
                mouseMap.enabled = true;
            }

            // Only the context for the element's own device names it as the element to replace, so
            // the other context adds a new element if its device answers.
            InputMapper.Context context1 = new InputMapper.Context
            {
                actionId = aem.actionId,
                actionRange = GetMyAxisRange(aem),
                controllerMap = map,
                actionElementMapToReplace = aem.controllerMap.controller is Keyboard ? aem : null
            };

            InputMapper.Context context2 = new InputMapper.Context
            {
                actionId = aem.actionId,
                actionRange = GetMyAxisRange(aem),
                controllerMap = mouseMap,
                actionElementMapToReplace = aem.controllerMap.controller is Mouse ? aem : null
            };

            _mappers[0].Start(context1);
            _mappers[1].Start(context2);
        }

        private void SetMappersOptions()
        {
            foreach (InputMapper mapper in _mappers)
            {
                // After five seconds without input a mapper raises TimedOutEvent, which ends the
                // wait.
                mapper.options.timeout = 5.0f;

                // In case of mouse swap, delta x and y are not changing values,
                // so it cannot be mapped
                mapper.options.ignoreMouseXAxis = true;
                mapper.options.ignoreMouseYAxis = true;

                // When using keyboard and mouse as players input and creating axis with
                // single buttons keys (positive + negative)
                if (_mappers.Count > 1)
                {
                    mapper.options.allowKeyboardModifierKeyAsPrimary = true;
                    mapper.options.allowKeyboardKeysWithModifiers = false;
                    mapper.options.allowButtonsOnFullAxisAssignment = false;
                }
            }
        }

        private AxisRange GetMyAxisRange(ActionElementMap aem)
        {
            if (aem.controllerMap.controller is Keyboard || aem.controllerMap.controller is Mouse)
            {
                // A key or mouse button fills one pole of an axis, so the range follows its
                // contribution. For example, a key on the negative side of a movement axis gives
                // AxisRange.Negative, so only that side is rebound.
                if (aem.axisContribution != Pole.Positive)
                {
                    return AxisRange.Negative;
                }
                else
                {
                    return AxisRange.Positive;
                }
            }

            // Other controllers keep the element's own range, e.g. Full for a stick bound to a
            // whole axis.
            return aem.axisRange;
        }

        private void AddMappersListeners()
        {
            foreach (InputMapper mapper in _mappers)
            {
                // Every mapper feeds the same handlers, so whichever device answers first ends the
                // wait.
                mapper.InputMappedEvent += OnInputMapped;
                mapper.ConflictFoundEvent += OnConflictFound;
                mapper.TimedOutEvent += OnTimedOut;
                mapper.ErrorEvent += OnErrorOccured;
            }
        }

        private void OnInputMapped(InputMapper.InputMappedEventData obj)
        {
            Debug.Log("OnInputMapped");

            _remapFeedback = RemapFeedback.OnInputMapped;
            _newActionElementMap = obj.actionElementMap;
            _remapResponseReceived = true;
        }

        private void OnTimedOut(InputMapper.TimedOutEventData obj)
        {
            Debug.Log("OnTimedOut");

            _remapFeedback = RemapFeedback.OnTimedOut;
            _newActionElementMap = null;
            _remapResponseReceived = true;
        }

        private void OnConflictFound(InputMapper.ConflictFoundEventData obj)
        {
            StringBuilder sb = new StringBuilder();

            // Joins the conflicting action names for the log, e.g. "Jump; Run; ".
            foreach (var conflict in obj.conflicts)
            {
                sb.Append(conflict.action.name).Append("; ");
            }

            Debug.Log($"OnConflictFound {sb}");

            _remapFeedback = RemapFeedback.OnConflictFound;
            _newActionElementMap = null;
            _remapResponseReceived = true;
        }

        private void OnErrorOccured(InputMapper.ErrorEventData obj)
        {
            Debug.Log("OnErrorOccured");

            _remapFeedback = RemapFeedback.OnErrorOcurred;
            _newActionElementMap = null;
            _remapResponseReceived = true;
        }

        private void RemoveMapperListeners()
        {
            // The mapper instances are kept between calls, so without unsubscribing each Reassign
            // would add the handlers again and they would run several times.
            foreach (InputMapper mapper in _mappers)
            {
                mapper.InputMappedEvent -= OnInputMapped;
                mapper.ConflictFoundEvent -= OnConflictFound;
                mapper.TimedOutEvent -= OnTimedOut;
                mapper.ErrorEvent -= OnErrorOccured;
            }
        }
    }
}
