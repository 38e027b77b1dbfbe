// Stand-in for Rewired.InputMapper (remapping at run time): once started it waits, frame by frame, for the next element
// pressed on the context map's controller and binds it to the context's action, or reports a conflict, a time-out or an error.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public struct ElementAssignmentConflictInfo
    {
        internal ElementAssignmentConflictInfo(InputAction action) { this.action = action; }
        public InputAction action { get; }
    }

    public sealed class InputMapper
    {
        private Context _context;
        private float _startTime;
        private int _startFrame;

        public static InputMapper Default => ReInput.DefaultMapper ??= new InputMapper();

        public Options options { get; set; } = new Options();

        public event Action<InputMappedEventData> InputMappedEvent;
        public event Action<ConflictFoundEventData> ConflictFoundEvent;
        public event Action<TimedOutEventData> TimedOutEvent;
        public event Action<ErrorEventData> ErrorEvent;

        public bool Start(Context context)
        {
            Stop();
            if (context?.controllerMap?.controller == null || ReInput.FindAction(context.actionId) == null)
            {
                ErrorEvent?.Invoke(new ErrorEventData());
                return false;
            }
            _context = context;
            _startTime = Time.unscaledTime;
            _startFrame = Time.frameCount;
            ReInput.Mappers.Add(this);
            return true;
        }

        public void Stop()
        {
            _context = null;
            ReInput.Mappers.Remove(this);
        }

        /// <summary>At the end of each frame while listening (elements pressed in the frame of Start do not count).</summary>
        internal void Poll()
        {
            if (_context == null) return;
            Controller controller = _context.controllerMap.controller;
            if (Time.frameCount > _startFrame)
                foreach (int element in controller.Elements)
                    if (controller.WentDown(element) && (options.allowKeyboardModifierKeyAsPrimary || !(controller is Keyboard) || !Keyboard.IsModifier(element)))
                    {
                        Map(element);
                        return;
                    }
            if (options.timeout > 0f && Time.unscaledTime - _startTime >= options.timeout)
            {
                Stop();
                TimedOutEvent?.Invoke(new TimedOutEventData());
            }
        }

        private void Map(int element)
        {
            Context context = _context;
            Stop();
            ControllerMap map = context.controllerMap;
            ActionElementMap replaced = context.actionElementMapToReplace?.controllerMap == map ? context.actionElementMapToReplace : null;
            List<ElementAssignmentConflictInfo> conflicts = map.Elements
                .Where(a => a.elementIdentifierId == element && a != replaced)
                .Select(a => new ElementAssignmentConflictInfo(ReInput.FindAction(a.actionId))).ToList();
            if (conflicts.Count > 0)
            {
                ConflictFoundEvent?.Invoke(new ConflictFoundEventData { conflicts = conflicts });
                return;
            }
            InputAction action = ReInput.FindAction(context.actionId);
            Pole pole = context.actionRange == AxisRange.Negative ? Pole.Negative : Pole.Positive;
            ActionElementMap aem = replaced ?? map.Add(action, pole, context.actionRange, element);
            aem.Bind(action, pole, context.actionRange, element);
            InputMappedEvent?.Invoke(new InputMappedEventData { actionElementMap = aem });
        }

        public sealed class Context
        {
            public int actionId { get; set; }
            public AxisRange actionRange { get; set; }
            public ControllerMap controllerMap { get; set; }
            public ActionElementMap actionElementMapToReplace { get; set; }
        }

        public sealed class Options
        {
            /// <summary>Seconds (of unscaled game time) to wait for an element; 0 waits for ever.</summary>
            public float timeout { get; set; } = 5f;
            /// <summary>
            /// Poll reads only timeout and allowKeyboardModifierKeyAsPrimary, so this flag and the
            /// three below it are stored but change nothing in this stub. In Rewired they decide
            /// whether mouse axis movement, keys pressed with modifiers and buttons for full-axis
            /// actions can be mapped.
            /// </summary>
            public bool ignoreMouseXAxis { get; set; }
            public bool ignoreMouseYAxis { get; set; }
            public bool allowKeyboardModifierKeyAsPrimary { get; set; }
            public bool allowKeyboardKeysWithModifiers { get; set; }
            public bool allowButtonsOnFullAxisAssignment { get; set; }
        }

        public sealed class InputMappedEventData
        {
            public ActionElementMap actionElementMap { get; internal set; }
        }

        public sealed class ConflictFoundEventData
        {
            public IList<ElementAssignmentConflictInfo> conflicts { get; internal set; }
        }

        public sealed class TimedOutEventData { }
        public sealed class ErrorEventData { }
    }
}
