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
            Scenes.Register();
            SceneManager.LoadNow(Scenes.First);
            Host.Frames(2);
            Console.WriteLine("Type 'help' for the commands.");
            string line;
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                try { Console.WriteLine(Run(line)); }
                catch (Exception e) { Console.WriteLine("! " + (Environment.GetEnvironmentVariable("START_DEBUG") == "1" ? (e.InnerException ?? e).ToString() : (e.InnerException ?? e).Message)); }
            }
        }

        public const string Help = @"click <Component>.<Method> [arg...]   call the public method a button names
type <field> <text>                   type into the input field of that name
toggle <field> on|off                 set the toggle of that name
slider <field> <value>                move the slider of that name
press <action> [frames]               press a Rewired action
key <KeyCode> [frames]                hold a keyboard key for some frames
frames <n> | seconds <s>              let time pass (seconds: web answers arrive meanwhile)
screen                                print what the UI shows (texts, fields, toggles, sliders) and the sounds playing
scene                                 print the active scene
quit";

        /// <summary>Runs one command and answers what it printed.</summary>
        public static string Run(string line)
        {
            string[] p = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = p.Length > 1 ? p[1] : "";
            switch (p[0])
            {
                case "help": return Help;
                case "click": return Click(rest);
                case "type": { var (name, text) = Split(rest); Widget<TMP_InputField>(name).text = text; Host.Frame(); return "ok"; }
                case "toggle": { var (name, v) = Split(rest); Widget<Toggle>(name).isOn = v == "on"; Host.Frame(); return "ok"; }
                case "slider": { var (name, v) = Split(rest); Widget<Slider>(name).value = float.Parse(v, CultureInfo.InvariantCulture); Host.Frame(); return "ok"; }
                case "press": { var (a, n) = Split(rest); ReInput.PressAction(a, n == "" ? 1 : int.Parse(n)); Host.Frames(n == "" ? 2 : int.Parse(n) + 1); return "ok"; }
                case "key": return Key(rest);
                case "frames": Host.Frames(int.Parse(rest)); return "ok";
                case "seconds": return Seconds(float.Parse(rest, CultureInfo.InvariantCulture));
                case "screen": return Screen();
                case "scene": return SceneManager.GetActiveScene().name;
                case "quit": Application.Quit(); return "bye";
                default: return "? unknown command (help)";
            }
        }

        private static (string, string) Split(string s)
        {
            string[] p = s.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            return (p.Length > 0 ? p[0] : "", p.Length > 1 ? p[1] : "");
        }

        /// <summary>Lets game time pass; answers of web requests sent meanwhile arrive within that time.</summary>
        private static string Seconds(float seconds)
        {
            UnityWebRequest.WaitForResponses((int)(seconds * 1000));
            Host.Frames((int)Math.Ceiling(seconds / Host.FrameSeconds));
            return "ok";
        }

        private static string Key(string rest)
        {
            var (k, n) = Split(rest);
            var key = (KeyCode)Enum.Parse(typeof(KeyCode), k, true);
            Input.SetKey(key, true);
            Host.Frames(n == "" ? 1 : int.Parse(n));
            Input.SetKey(key, false);
            Host.Frame();
            return "ok";
        }

        /// <summary>Calls the public method on the first active component of that type, with the typed arguments.</summary>
        public static string Click(string rest)
        {
            string[] p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string[] target = p[0].Split('.');
            MonoBehaviour component = Object.FindObjectsOfType<MonoBehaviour>()
                .FirstOrDefault(c => c.GetType().Name == target[0] && c.isActiveAndEnabled)
                ?? throw new ArgumentException("no active " + target[0]);
            string[] args = p.Skip(1).ToArray();
            MethodInfo m = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == target[1] && x.GetParameters().Length == args.Length)
                ?? throw new ArgumentException("no method " + p[0] + " with " + args.Length + " arguments");
            object[] values = m.GetParameters().Select((pi, i) => Convert(args[i], pi.ParameterType)).ToArray();
            object result = m.Invoke(component, values);
            if (result is System.Collections.IEnumerator routine) component.StartCoroutine(routine);
            Host.Frame();
            return result == null || result is System.Collections.IEnumerator ? "ok" : result.ToString();
        }

        private static object Convert(string s, Type t)
        {
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(bool)) return s == "true" || s == "on" || s == "1";
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        private static T Widget<T>(string name) where T : Component =>
            Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.name == name || w.gameObject.name == name.TrimStart('_'))
            ?? throw new ArgumentException("no active " + typeof(T).Name + " named " + name);

        /// <summary>What the active UI shows, one a line: texts (the object's name and its text), input fields, toggles, sliders; and the sounds playing.</summary>
        public static string Screen()
        {
            var texts = Object.FindObjectsOfType<TMP_Text>()
                .Where(t => !string.IsNullOrWhiteSpace(t.text) && t.gameObject.name != "uiDebugMessages")
                .Select(t => t.gameObject.name + ": " + t.text.Replace("\n", " / "));
            var inputs = Object.FindObjectsOfType<TMP_InputField>()
                .Select(f => f.gameObject.name + " [" + f.text + "]");
            var toggles = Object.FindObjectsOfType<Toggle>().Select(t => t.gameObject.name + " (" + (t.isOn ? "on" : "off") + ")");
            var sliders = Object.FindObjectsOfType<Slider>().Select(s => s.gameObject.name + " <" + s.value.ToString(CultureInfo.InvariantCulture) + ">");
            var sounds = Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying)
                .Select(s => "sound: " + s.transform.parent?.name + "/" + s.gameObject.name);
            return "== " + SceneManager.GetActiveScene().name + "\n" + string.Join("\n", texts.Concat(inputs).Concat(toggles).Concat(sliders).Concat(sounds));
        }
    }
}
