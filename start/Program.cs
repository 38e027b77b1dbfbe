/*
 * Drives the game from the console. Main registers the scenes, loads the first one and lets two
 * frames pass, then reads one command per line and hands it to Run. Run dispatches on the first
 * word to helpers that set UI widgets, feed key, pad and mouse input, move the player, call
 * component methods by reflection, or print what the UI shows. Most commands that change something
 * let at least one frame run before answering, so the game reacts before the next command is read.
 * The connected gamepad is kept in _pad between commands.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    /// <summary>
    /// The host's part: registers the scenes, loads the first one, runs the player loop and reads typed commands
    /// that stand for what a person does (see the README).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Scenes must be registered before LoadNow is asked for Scenes.First; two frames then
            // pass before the first prompt.
            Scenes.Register();
            SceneManager.LoadNow(Scenes.First);
            Host.Frames(2);
            Console.WriteLine("Type 'help' for the commands.");
            string line;
            // The loop ends on a quit request or at the end of input, so a piped script of
            // commands ends the program when it runs out.
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Blank lines and lines starting with # are skipped, so a command script can carry
                // its own comments.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                // A failing command does not stop the loop. The inner exception is preferred
                // because reflection's Invoke in Click wraps the method's own exception; with
                // START_DEBUG set to 1 the whole trace is printed instead of the message.
                try { Console.WriteLine(Run(line)); }
                catch (Exception e) { Console.WriteLine("! " + (Environment.GetEnvironmentVariable("START_DEBUG") == "1" ? (e.InnerException ?? e).ToString() : (e.InnerException ?? e).Message)); }
            }
        }

        public const string Help = @"click <Component>.<Method> [arg...]   call the public method a button names; one of several alike:
                                      [<an object it sits under>/]<Component>[@<a text it shows>]
type <field> <text>                   type into the input field of that name
toggle <field> on|off                 set the toggle of that name
slider <field> <value>                move the slider of that name
dropdown <field> <index>              pick an option of the dropdown of that name
press <action> [frames]               press a Rewired action
key <KeyCode>[+<KeyCode>...] [frames] hold a keyboard key (or several together) for some frames
pad connect|disconnect|<button> [frames]  plug the gamepad in or out; press one of its buttons (A B X Y LB RB LT RT Start Back)
mouse <x> <y>                         move the mouse to that screen point (pixels from the bottom left)
goto <object> [metres]                walk up to the nearest active object of that name (1 m away) and face it
frames <n> | seconds <s>              let time pass (seconds: web answers arrive meanwhile)
screen                                print what the UI shows (texts, fields, toggles, sliders) and the sounds playing
scene                                 print the active scene
quit";

        /// <summary>Runs one command and answers what it printed.</summary>
        public static string Run(string line)
        {
            // The line is split into at most two parts, so rest keeps its spaces: in "type Name
            // hello world", rest is "Name hello world".
            string[] p = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = p.Length > 1 ? p[1] : "";
            switch (p[0])
            {
                case "help": return Help;
                case "click": return Click(rest);
                // Split again takes only the first word as the name, so the typed text may hold
                // spaces: "type _nameField Bob Smith" types "Bob Smith".
                case "type": { var (name, text) = Split(rest); Widget<TMP_InputField>(name).text = text; Host.Frame(); return "ok"; }
                case "toggle": { var (name, v) = Split(rest); Widget<Toggle>(name).isOn = v == "on"; Host.Frame(); return "ok"; }
                case "slider": { var (name, v) = Split(rest); Widget<Slider>(name).value = float.Parse(v, CultureInfo.InvariantCulture); Host.Frame(); return "ok"; }
                case "dropdown": { var (name, v) = Split(rest); Widget<TMP_Dropdown>(name).value = int.Parse(v); Host.Frame(); return "ok"; }
                // The action is pressed for n frames, and n + 1 frames run so the release is seen;
                // "press Jump 3" runs 4 frames, and the default is 1 pressed frame and 2 run.
                case "press": { var (a, n) = Split(rest); ReInput.PressAction(a, n == "" ? 1 : int.Parse(n)); Host.Frames(n == "" ? 2 : int.Parse(n) + 1); return "ok"; }
                case "key": return Key(rest);
                case "pad": return Pad(rest);
                case "goto": return GoTo(rest);
                case "mouse": { var (x, y) = Split(rest); Input.mousePosition = new Vector3(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture), 0f); Host.Frame(); return "ok"; }
                case "frames": Host.Frames(int.Parse(rest)); return "ok";
                case "seconds": return Seconds(float.Parse(rest, CultureInfo.InvariantCulture));
                case "screen": return Screen();
                case "scene": return SceneManager.GetActiveScene().name;
                case "quit": Application.Quit(); return "bye";
                default: return "? unknown command (help)";
            }
        }

        /// <summary>
        /// Answers the first word and the remainder; a missing part comes back as "", which callers
        /// read as "use the default".
        /// </summary>
        private static (string, string) Split(string s)
        {
            string[] p = s.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            return (p.Length > 0 ? p[0] : "", p.Length > 1 ? p[1] : "");
        }

        /// <summary>Lets game time pass; answers of web requests sent meanwhile arrive within that time.</summary>
        private static string Seconds(float seconds)
        {
            // Web answers are awaited for the time in milliseconds; then enough frames run to
            // cover at least that time. For 0.1 s over frames of 0.03 s, Ceiling(3.33) gives 4
            // frames.
            UnityWebRequest.WaitForResponses((int)(seconds * 1000));
            Host.Frames((int)Math.Ceiling(seconds / Host.FrameSeconds));
            return "ok";
        }

        private static string Key(string rest)
        {
            var (k, n) = Split(rest);
            // Key names are parsed without regard to case, so "g+j" holds G and J together; an
            // unknown name throws and the command fails.
            var keys = k.Split('+').Select(x => (KeyCode)Enum.Parse(typeof(KeyCode), x, true)).ToArray(); // G+J+L: held together
            foreach (KeyCode key in keys) Input.SetKey(key, true);
            Host.Frames(n == "" ? 1 : int.Parse(n));
            foreach (KeyCode key in keys) Input.SetKey(key, false);
            // One more frame runs after the release, so the game sees the keys go up.
            Host.Frame();
            return "ok";
        }

        /// <summary>
        /// Kept across commands so later button presses go to the same gamepad.
        /// </summary>
        private static Joystick _pad;

        /// <summary>The gamepad: plugged in or out, or one of its buttons held for some frames (it is plugged in first if it isn't).</summary>
        private static string Pad(string rest)
        {
            var (b, n) = Split(rest);
            if (b == "disconnect") { if (_pad != null) ReInput.DisconnectJoystick(_pad); _pad = null; Host.Frame(); return "ok"; }
            // A new gamepad is connected when none is kept or when player 0 no longer lists the
            // kept one among its joysticks.
            if (_pad == null || !ReInput.players.GetPlayer(0).controllers.Joysticks.Contains(_pad))
                _pad = ReInput.ConnectJoystick("Gamepad", Scenes.PadType, Scenes.PadElements);
            if (b == "connect") { Host.Frame(); return "ok"; }
            // The button is held at 1 for n frames (1 by default), then set back to 0 with one
            // more frame so the release is seen.
            _pad.SetElement(b, 1f);
            Host.Frames(n == "" ? 1 : int.Parse(n));
            _pad.SetElement(b, 0f);
            Host.Frame();
            return "ok";
        }

        /// <summary>The local player walks up to the nearest object of that name, stops that far from it (the height it stands at kept) and faces it.</summary>
        private static string GoTo(string rest)
        {
            var (name, d) = Split(rest);
            var player = Object.FindObjectOfType<MyScripts.GameDesign.Characters.PlayerController>() ?? throw new ArgumentException("no player");
            // Among the found objects, the one nearest the player by squared distance is chosen.
            GameObject target = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name)
                .OrderBy(g => (g.transform.position - player.transform.position).sqrMagnitude).FirstOrDefault()
                ?? throw new ArgumentException("no active object named " + name);
            Vector3 from = player.transform.position, to = target.transform.position, flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
            // Only the horizontal direction counts. When the target is within about a centimetre
            // horizontally, forward is used instead of normalizing a zero vector.
            Vector3 way = flat.sqrMagnitude > 1e-4f ? flat.normalized : Vector3.forward;
            float metres = d == "" ? 1f : float.Parse(d, CultureInfo.InvariantCulture);
            // Example: player at (0,0,0), target at (4,2,3), default 1 m: way is (0.8,0,0.6), so
            // the player goes to (3.2,0,2.4), keeping its own height, and turns to a yaw of about
            // 53 degrees.
            player.MovePlayerToPosition(new Vector3(to.x, from.y, to.z) - way * metres);
            player.GetComponent<MyScripts.GameDesign.Characters.CharacterHandler>().RotateCustomGraphics(new Vector3(0f, Quaternion.LookRotation(way).eulerAngles.y, 0f));
            Host.Frame();
            return "ok";
        }

        /// <summary>Calls the public method on the first active component of that type, with the typed arguments.</summary>
        public static string Click(string rest)
        {
            // Arguments are split on every space, so no single argument can hold a space.
            string[] p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[] target = p[0].Split('.');
            // One of several alike (a slot in a list): [<an object it sits under>/]<Component>[@<a text it shows>].
            string type = target[0], under = null, shows = null;
            // The text after @ is taken off first and the part before the last / second:
            // "Inventory/UiSlot@Stone" gives under "Inventory", type "UiSlot", shows "Stone".
            if (type.Contains('@')) (type, shows) = (type.Substring(0, type.IndexOf('@')), type.Substring(type.IndexOf('@') + 1));
            if (type.Contains('/')) (under, type) = (type.Substring(0, type.LastIndexOf('/')), type.Substring(type.LastIndexOf('/') + 1));
            // under matches the name of any transform from the component's own object upward;
            // shows matches a substring of any TMP text on it or below.
            MonoBehaviour component = Object.FindObjectsOfType<MonoBehaviour>()
                .FirstOrDefault(c => c.GetType().Name == type && c.isActiveAndEnabled
                    && (under == null || c.GetComponentsInParent<Transform>().Any(t => t.name == under))
                    && (shows == null || c.GetComponentsInChildren<TMP_Text>().Any(t => t.text.Contains(shows))))
                ?? throw new ArgumentException("no active " + target[0]);
            string[] args = p.Skip(1).ToArray();
            // The method is chosen by name and argument count only; among overloads with the same
            // count, the first one found wins.
            MethodInfo m = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == target[1] && x.GetParameters().Length == args.Length)
                ?? throw new ArgumentException("no method " + p[0] + " with " + args.Length + " arguments");
            object[] values = m.GetParameters().Select((pi, i) => Convert(args[i], pi.ParameterType)).ToArray();
            object result = m.Invoke(component, values);
            // A method that returns an IEnumerator is run as a coroutine on that same component;
            // one frame then passes before answering.
            if (result is System.Collections.IEnumerator routine) component.StartCoroutine(routine);
            Host.Frame();
            return result == null || result is System.Collections.IEnumerator ? "ok" : result.ToString();
        }

        private static object Convert(string s, Type t)
        {
            // Enum names are matched without regard to case.
            if (t.IsEnum) return Enum.Parse(t, s, true);
            // Only "true", "on" and "1" give true; any other text gives false rather than an
            // error.
            if (t == typeof(bool)) return s == "true" || s == "on" || s == "1";
            // Parsing with the invariant culture reads "0.5" the same whatever the machine's
            // locale.
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Leading underscores are also dropped from the name when matching, so "_volume" finds an
        /// object named "volume".
        /// </summary>
        private static T Widget<T>(string name) where T : Component =>
            Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.name == name || w.gameObject.name == name.TrimStart('_'))
            ?? throw new ArgumentException("no active " + typeof(T).Name + " named " + name);

        /// <summary>What the active UI shows, one a line: texts (the object's name and its text), input fields, toggles, sliders; and the sounds playing.</summary>
        public static string Screen()
        {
            // Empty texts and the debug messages object are left out; line breaks become " / " so
            // each element stays on one line.
            var texts = Object.FindObjectsOfType<TMP_Text>()
                .Where(t => !string.IsNullOrWhiteSpace(t.text) && t.gameObject.name != "uiDebugMessages")
                .Select(t => t.gameObject.name + ": " + t.text.Replace("\n", " / "));
            var inputs = Object.FindObjectsOfType<TMP_InputField>()
                .Select(f => f.gameObject.name + " [" + f.text + "]");
            var toggles = Object.FindObjectsOfType<Toggle>().Select(t => t.gameObject.name + " (" + (t.isOn ? "on" : "off") + ")");
            var sliders = Object.FindObjectsOfType<Slider>().Select(s => s.gameObject.name + " <" + s.value.ToString(CultureInfo.InvariantCulture) + ">");
            var sounds = Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying)
                .Select(s => "sound: " + s.transform.parent?.name + "/" + s.gameObject.name);
            // The `&& focus` check is Unity's test for a destroyed object, so a selection that no
            // longer exists is not printed.
            var selected = UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject is GameObject focus && focus
                ? new[] { "selected: " + focus.name } : new string[0]; // the UI element a gamepad's buttons act on
            // Lines come in a fixed order: texts, input fields, toggles, sliders, sounds, then the
            // selected element, under a heading with the active scene's name.
            return "== " + SceneManager.GetActiveScene().name + "\n" + string.Join("\n", texts.Concat(inputs).Concat(toggles).Concat(sliders).Concat(sounds).Concat(selected));
        }
    }
}
