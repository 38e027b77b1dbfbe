// Stand-in for Rewired.Player: its actions answer from what the start pressed (ReInput.PressAction) and from the
// controller elements bound to them in its enabled maps; it owns the keyboard, the mouse and the connected joysticks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        /// <summary>Actions pressed by the start: action id → frames [from, until) and the value.</summary>
        internal readonly Dictionary<int, (int from, int until, float value)> Presses = new Dictionary<int, (int, int, float)>();

        internal Player() { }

        public ControllerHelper controllers { get; } = new ControllerHelper();

        public bool GetButton(string actionName) => Value(actionName, false) != 0f;
        public bool GetButtonDown(string actionName) => Value(actionName, false) != 0f && Value(actionName, true) == 0f;
        public bool GetButtonUp(string actionName) => Value(actionName, false) == 0f && Value(actionName, true) != 0f;
        public float GetAxis(string actionName) => Value(actionName, false);

        private float Value(string actionName, bool previous)
        {
            InputAction action = ReInput.FindAction(actionName);
            if (action == null) return 0f;
            int frame = Time.frameCount - (previous ? 1 : 0);
            if (Presses.TryGetValue(action.Id, out var p) && frame >= p.from && frame < p.until) return p.value;
            float value = 0f;
            foreach (ControllerMap map in controllers.maps.All)
                if (map.enabled)
                    foreach (ActionElementMap aem in map.Elements)
                        if (aem.actionId == action.Id)
                            value += map.controller.Value(aem.elementIdentifierId, previous) * (aem.axisContribution == Pole.Negative ? -1f : 1f);
            return Mathf.Clamp(value, -1f, 1f);
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper() { }

            public Keyboard Keyboard => ReInput.Keyboard;
            public Mouse Mouse => ReInput.Mouse;
            public IList<Joystick> Joysticks => ReInput.Joysticks.AsReadOnly();
            public MapHelper maps { get; } = new MapHelper();

            public Controller GetController(ControllerType controllerType, int controllerId) => ReInput.FindController(controllerType, controllerId);
            public Controller GetLastActiveController() => ReInput.UpdateLastActive();

            public sealed class MapHelper
            {
                /// <summary>The player's maps, of every controller.</summary>
                internal readonly List<ControllerMap> All = new List<ControllerMap>();

                internal MapHelper() { }

                public ControllerMap GetMap(Controller controller, int categoryId, int layoutId) =>
                    All.FirstOrDefault(m => m.controller == controller && m.categoryId == categoryId && m.layoutId == layoutId);

                public void AddEmptyMap<T>(int controllerId, int categoryId, int layoutId) where T : ControllerMap, new()
                {
                    ControllerType type = typeof(KeyboardMap).IsAssignableFrom(typeof(T)) ? ControllerType.Keyboard
                        : typeof(MouseMap).IsAssignableFrom(typeof(T)) ? ControllerType.Mouse : ControllerType.Joystick;
                    Controller controller = ReInput.FindController(type, controllerId);
                    if (controller != null) All.Add(new T { controller = controller, categoryId = categoryId, layoutId = layoutId });
                }

                public ActionElementMap GetFirstElementMapWithAction(string actionName, bool skipDisabledMaps) =>
                    GetFirstElementMapWithAction(null, actionName, skipDisabledMaps);

                /// <summary>In the controller's maps (every controller's when null), keyboard first, then mouse, then joysticks.</summary>
                public ActionElementMap GetFirstElementMapWithAction(Controller controller, string actionName, bool skipDisabledMaps) =>
                    ElementMapsWithAction(controller, actionName, skipDisabledMaps).FirstOrDefault();

                /// <summary>Every binding of the action in the controller's maps (every controller's when null), keyboard first, then mouse, then joysticks.</summary>
                public IEnumerable<ActionElementMap> ElementMapsWithAction(Controller controller, string actionName, bool skipDisabledMaps)
                {
                    InputAction action = ReInput.FindAction(actionName);
                    if (action == null) return Enumerable.Empty<ActionElementMap>();
                    return All.Where(m => (controller == null || m.controller == controller) && (m.enabled || !skipDisabledMaps))
                        .OrderBy(m => m.controller.Type)
                        .SelectMany(m => m.Elements)
                        .Where(a => a.actionId == action.Id).ToList();
                }

                /// <summary>Puts the declared default maps back in place of this player's maps of that kind of controller.</summary>
                public void LoadDefaultMaps(ControllerType controllerType)
                {
                    All.RemoveAll(m => m.controller.Type == controllerType);
                    foreach (Controller c in ReInput.AllControllers().Where(c => c.Type == controllerType))
                        All.Add(ReInput.DefaultMap(c));
                }
            }
        }
    }
}
