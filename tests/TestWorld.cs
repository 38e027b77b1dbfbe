// Shared setup: each test is a new start of the game in this process, with its own data folder
// (saves and PlayerPrefs) that is deleted afterwards. The engine stand-in is process-wide, so tests run one at a time.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class TestWorld : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected TestWorld()
        {
            // This must be set before Host.Reset, so that the new run reads and writes only this
            // folder.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", _dataPath);
            Host.Reset();
        }

        public void Dispose()
        {
            // The run is reset before the folder is deleted, and the redirect is cleared, so the
            // next test inherits neither.
            Host.Reset();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", null);
            if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
        }

        /// <summary>Points an outside host the game names at a free port of this machine, until the test ends; answers the port.</summary>
        protected static int RedirectToFreePort(string host)
        {
            // Port 0 lets the system choose a free port. The listener is stopped so the test's own
            // receiver can bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", host + "=http://127.0.0.1:" + port);
            return port;
        }

        /// <summary>A new object with the component, as a scene holds it (call inside Host.Build).</summary>
        protected static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

        /// <summary>A serialized field that the scene or asset holds and the game has no setter for.</summary>
        protected static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

        protected static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

        private static FieldInfo Field(object target, string name)
        {
            // GetField does not return private fields declared on a base class, so each base type
            // is searched in turn.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) return f;
            }
            // A misspelled field name fails here by name instead of as a null reference.
            throw new ArgumentException(target.GetType().Name + " has no field " + name);
        }

        /// <summary>The main menu's managers (CoreManager, PlayerManager with one save slot), started.</summary>
        protected static PlayerManager MenuManagers(params ItemData[] startingItems)
        {
            PlayerManager pm = null;
            Host.Build(() =>
            {
                Add<CoreManager>("CoreManager");
                pm = Add<PlayerManager>("PlayerManager");
                // SaveFileStructure is a struct. Boxing it lets the reflected writes change this
                // one copy, which is then unboxed into the array.
                object slot = default(SaveFileStructure);
                Set(slot, "_singlePlayerName", "Player_0");
                Set(slot, "_worldNameSp", "World_0");
                Set(slot, "_multiplayerName", "PlayerMp_0");
                Set(slot, "_worldNameMp", "WorldMp_0");
                Set(pm, "saveFiles", new[] { (SaveFileStructure)slot });
                Set(pm, "startingItems", startingItems);
            });
            // One frame lets the managers start before the test uses them.
            Host.Frame();
            return pm;
        }

        /// <summary>An item asset as the game's item list holds it.</summary>
        protected static ItemData Item(int id, ItemType type, string nameId, bool stackable = false)
        {
            var item = ScriptableObject.CreateInstance<ItemData>();
            item.SetItemId(id);
            item.SetItemType(type);
            Set(item, "localizationNameId", nameId);
            Set(item, "stackable", stackable);
            return item;
        }
    }
}
