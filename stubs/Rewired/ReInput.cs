// Stand-in for Rewired.ReInput (the input system's entry point) and the Rewired Input Manager component:
// the start declares the actions and the default maps (Configure), presses actions (PressAction), holds keys
// (UnityEngine.Input.SetKey) and plugs gamepads in and out (ConnectJoystick/DisconnectJoystick).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        internal static readonly List<InputAction> Actions = new List<InputAction>();
        internal static readonly List<Joystick> Joysticks = new List<Joystick>();
        internal static readonly List<InputMapper> Mappers = new List<InputMapper>();
        private static readonly List<(string action, KeyCode key)> KeyDefaults = new List<(string, KeyCode)>();
        private static readonly List<(string action, string element)> PadDefaults = new List<(string, string)>();
        private static Player _player;
        private static bool _configured;
        internal static Keyboard Keyboard;
        internal static Mouse Mouse;
        internal static Controller LastActive;
        internal static InputMapper DefaultMapper;
        internal static int NextElementMapId;

        static ReInput()
        {
            Host.ResetStatics += Reset;
            Host.EndOfFrame += EndOfFrame;
            Reset();
        }

        public static bool isReady => _configured;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        public sealed class PlayerHelper
        {
            internal PlayerHelper() { }
            public Player GetPlayer(int playerId) => playerId == 0 ? _player : null;
        }

        public sealed class ControllerHelper
        {
            internal ControllerHelper() { }
            public bool GetAnyButtonDown() => AllControllers().Any(c => c.Elements.Any(c.WentDown));
        }

        // ---------- host side ----------

        /// <summary>
        /// Declares the actions (their ids follow the order) and the default maps, and loads the defaults into player 0.
        /// A binding's action may start with '-' for the negative side of an axis ("-Horizontal"); keys Mouse0.. go to the mouse map;
        /// <paramref name="joystick"/> binds actions to element names of the gamepads that the start connects.
        /// </summary>
        public static void Configure(IEnumerable<string> actions, IEnumerable<(string action, KeyCode key)> keyboard,
            IEnumerable<(string action, string element)> joystick = null)
        {
            Actions.Clear();
            foreach (string name in actions) Actions.Add(new InputAction(Actions.Count, name));
            KeyDefaults.Clear();
            KeyDefaults.AddRange(keyboard);
            PadDefaults.Clear();
            if (joystick != null) PadDefaults.AddRange(joystick);
            foreach (string name in KeyDefaults.Select(b => b.action).Concat(PadDefaults.Select(b => b.action)))
                if (FindAction(name.TrimStart('-')) == null) throw new ArgumentException("Rewired: no action named " + name);
            _configured = true;
            foreach (ControllerType type in new[] { ControllerType.Keyboard, ControllerType.Mouse, ControllerType.Joystick })
                _player.controllers.maps.LoadDefaultMaps(type);
        }

        /// <summary>Player 0's action is pressed (an axis set to <paramref name="value"/>) for the next <paramref name="frames"/> frames.</summary>
        public static void PressAction(string action, int frames = 1, float value = 1f)
        {
            InputAction a = FindAction(action) ?? throw new ArgumentException("Rewired: no action named " + action);
            _player.Presses[a.Id] = (Time.frameCount, Time.frameCount + frames, value);
        }

        /// <summary>Plugs in a gamepad with the named elements (their ids follow the order); player 0 gets it with its default map.</summary>
        public static Joystick ConnectJoystick(string name, Guid hardwareTypeGuid, params string[] elements)
        {
            var joystick = new Joystick(name, hardwareTypeGuid, elements) { id = Joysticks.Count == 0 ? 0 : Joysticks.Max(j => j.id) + 1 };
            Joysticks.Add(joystick);
            if (_configured) _player.controllers.maps.All.Add(DefaultMap(joystick));
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            return joystick;
        }

        public static void DisconnectJoystick(Joystick joystick)
        {
            if (!Joysticks.Contains(joystick)) return;
            ControllerPreDisconnectEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
            Joysticks.Remove(joystick);
            _player.controllers.maps.All.RemoveAll(m => m.controller == joystick);
            if (LastActive == joystick) LastActive = null;
            ControllerDisconnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
        }

        // ---------- inside ----------
        internal static InputAction FindAction(string name) => Actions.FirstOrDefault(a => a.name == name);
        internal static InputAction FindAction(int id) => id >= 0 && id < Actions.Count ? Actions[id] : null;

        internal static IEnumerable<Controller> AllControllers() =>
            new Controller[] { Keyboard, Mouse }.Concat(Joysticks);

        internal static Controller FindController(ControllerType type, int id) =>
            AllControllers().FirstOrDefault(c => c.Type == type && c.id == id);

        /// <summary>A new map of the controller holding the declared default bindings.</summary>
        internal static ControllerMap DefaultMap(Controller controller)
        {
            ControllerMap map = controller is Keyboard ? new KeyboardMap() : controller is Mouse ? new MouseMap() : new ControllerMap();
            map.controller = controller;
            map.enabled = true;
            var bindings = controller is Joystick j
                ? PadDefaults.Select(b => (b.action, element: j.ElementId(b.element)))
                : KeyDefaults.Select(b => (b.action, element: (int)b.key));
            foreach ((string action, int element) in bindings)
                if (controller.Elements.Contains(element))
                {
                    Pole pole = action.StartsWith("-") ? Pole.Negative : Pole.Positive;
                    map.Add(FindAction(action.TrimStart('-')), pole, pole == Pole.Negative ? AxisRange.Negative : AxisRange.Positive, element);
                }
            return map;
        }

        /// <summary>The last controller with a button pressed down, up to this frame.</summary>
        internal static Controller UpdateLastActive()
        {
            Controller active = AllControllers().FirstOrDefault(c => c.Elements.Any(c.WentDown));
            if (active != null) LastActive = active;
            return LastActive;
        }

        private static void EndOfFrame()
        {
            UpdateLastActive();
            foreach (InputMapper mapper in Mappers.ToArray()) mapper.Poll();
        }

        private static void Reset()
        {
            Actions.Clear();
            Joysticks.Clear();
            Mappers.Clear();
            KeyDefaults.Clear();
            PadDefaults.Clear();
            _configured = false;
            Keyboard = new Keyboard();
            Mouse = new Mouse();
            _player = new Player();
            LastActive = null;
            DefaultMapper = null;
            NextElementMapId = 0;
            ControllerConnectedEvent = ControllerPreDisconnectEvent = ControllerDisconnectedEvent = null;
        }
    }
}
