// Stand-in for Rewired's controllers (Controller, Keyboard, Mouse, Joystick) and their status events: the keyboard and
// mouse read the keys the start holds (UnityEngine.Input.SetKey); a joystick's elements are set by the start (SetElement).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Rewired's ControllerType also has Custom; this stub has only the keyboard, the mouse and
    /// joysticks, so no custom controller can be found or mapped.
    /// </summary>
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public abstract class Controller
    {
        public int id { get; internal set; }
        internal abstract string Name { get; }
        internal abstract ControllerType Type { get; }
        /// <summary>The ids of its buttons and axes.</summary>
        internal abstract IReadOnlyList<int> Elements { get; }
        internal abstract string ElementName(int element);
        /// <summary>An element's value this frame, or in the frame before.</summary>
        internal abstract float Value(int element, bool previous);
        internal bool WentDown(int element) => Value(element, false) != 0f && Value(element, true) == 0f;

        private protected static readonly int[] KeyCodes = Enum.GetValues(typeof(KeyCode)).Cast<int>().Where(k => k != 0).ToArray();
        private protected static bool IsMouseKey(int key) => ((KeyCode)key).ToString().StartsWith("Mouse");

        private protected static float KeyValue(int key, bool previous)
        {
            var k = (KeyCode)key;
            bool held = Input.GetKey(k);
            return (previous ? held ? !Input.GetKeyDown(k) : Input.GetKeyUp(k) : held) ? 1f : 0f;
        }

        private protected static string KeyName(int key)
        {
            var k = (KeyCode)key;
            return k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9 ? (key - (int)KeyCode.Alpha0).ToString()
                : Regex.Replace(k.ToString(), "(?<=[a-z])(?=[A-Z0-9])", " ");
        }
    }

    public sealed class Keyboard : Controller
    {
        private static readonly int[] Keys = KeyCodes.Where(k => !IsMouseKey(k)).ToArray();
        internal override string Name => "Keyboard";
        internal override ControllerType Type => ControllerType.Keyboard;
        internal override IReadOnlyList<int> Elements => Keys;
        internal override string ElementName(int element) => KeyName(element);
        internal override float Value(int element, bool previous) => KeyValue(element, previous);
        internal static bool IsModifier(int key) => (KeyCode)key >= KeyCode.RightShift && (KeyCode)key <= KeyCode.LeftAlt;
    }

    public sealed class Mouse : Controller
    {
        /// <summary>
        /// The mouse here has only its buttons, the key codes whose names start with Mouse;
        /// Rewired's mouse also has axes for its movement and wheel, which this stub lacks, so no
        /// map can bind them.
        /// </summary>
        private static readonly int[] Buttons = KeyCodes.Where(IsMouseKey).ToArray();
        internal override string Name => "Mouse";
        internal override ControllerType Type => ControllerType.Mouse;
        internal override IReadOnlyList<int> Elements => Buttons;
        internal override string ElementName(int element) => KeyName(element);
        internal override float Value(int element, bool previous) => KeyValue(element, previous);
    }

    /// <summary>A gamepad that the start connects (ReInput.ConnectJoystick); its element ids follow the order of their names.</summary>
    public sealed class Joystick : Controller
    {
        private readonly string _name;
        private readonly string[] _elements;
        private readonly int[] _ids;
        private readonly Dictionary<int, (float value, float before, int frame)> _values = new Dictionary<int, (float, float, int)>();

        internal Joystick(string name, Guid hardwareTypeGuid, string[] elements)
        {
            _name = name;
            this.hardwareTypeGuid = hardwareTypeGuid;
            _elements = elements;
            _ids = Enumerable.Range(0, elements.Length).ToArray();
        }

        public Guid hardwareTypeGuid { get; }
        internal override string Name => _name;
        internal override ControllerType Type => ControllerType.Joystick;
        internal override IReadOnlyList<int> Elements => _ids;
        internal override string ElementName(int element) => _elements[element];
        internal int ElementId(string name) => Array.IndexOf(_elements, name);

        internal override float Value(int element, bool previous)
        {
            if (!_values.TryGetValue(element, out var v)) return 0f;
            return previous && v.frame == Time.frameCount ? v.before : v.value;
        }

        /// <summary>The start moves a stick or presses (1) or releases (0) a button; the change shows in the next frame.</summary>
        public void SetElement(string element, float value)
        {
            int id = ElementId(element);
            if (id < 0) throw new ArgumentException($"Rewired: {_name} has no element named {element}");
            _values[id] = (value, Value(id, true), Time.frameCount);
        }
    }

    public sealed class ControllerStatusChangedEventArgs
    {
        internal ControllerStatusChangedEventArgs(Controller controller)
        {
            name = controller.Name;
            controllerId = controller.id;
            controllerType = controller.Type;
        }

        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }
    }
}
