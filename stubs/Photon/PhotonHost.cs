// The host's side of the Photon stand-in: what the start and the tests set up, and no game code sees.
// The answers of the "server" need no driving: Host.Frame dispatches them at the end of each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonHost
    {
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

        /// <summary>
        /// Makes a prefab (Host.CreatePrefab) known to PhotonNetwork.Instantiate by the Resources path the game
        /// names it with (for example "Characters/Player"), as PUN's default pool finds it in a Resources folder.
        /// Registrations are the host's set-up, as scene builders are: they outlive Host.Reset.
        /// </summary>
        public static void RegisterPrefab(string path, GameObject prefab) => Prefabs[path] = prefab;
    }
}
