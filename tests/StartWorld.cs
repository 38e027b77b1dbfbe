// The program as the start runs it: the scenes it registers, loaded from the first one, and driven
// by its own commands, on this test's data folder.
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>
    /// TestWorld's constructor runs first, so the data folder is set before this boot reads it.
    /// </summary>
    public abstract class StartWorld : TestWorld
    {
        protected StartWorld() => Boot();

        /// <summary>Starts the program (after Host.Reset, a new run on the same data folder) and lets the main menu come up.</summary>
        protected static void Boot()
        {
            // The reset drops the previous run's objects and keeps the data folder, which is how a
            // restart is simulated.
            Host.Reset();
            Scenes.Register();
            SceneManager.LoadNow(Scenes.First);
            Host.Frames(90);
        }

        /// <summary>Types the commands one after the other; answers what the last one printed.</summary>
        protected static string Run(params string[] commands)
        {
            string answer = "";
            // Earlier answers are discarded, so "screen" must be the last command to see the
            // result.
            foreach (string command in commands) answer = Program.Run(command);
            return answer;
        }

        /// <summary>Does what is asked; answers what the game logged meanwhile.</summary>
        protected static string Logged(System.Action act)
        {
            string log = "";
            // Only the message text is kept; stack traces and log types are dropped.
            LogCallback listen = (msg, _, _) => log += msg + "\n";
            Application.logMessageReceived += listen;
            // The listener is removed even if act throws, so it cannot stay on the static event
            // into later tests.
            try { act(); }
            finally { Application.logMessageReceived -= listen; }
            return log;
        }

        /// <summary>Runs the commands; answers what the game logged meanwhile.</summary>
        protected static string Logged(params string[] commands) => Logged(() => Run(commands));
    }
}
