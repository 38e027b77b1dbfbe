using MyScripts.GameDesign.Characters;
using MyScripts.Multiplayer;
using Photon.Pun;
using UnityEngine;

namespace Start
{
    public static partial class Prefabs
    {
        private static GameObject _onlinePlayer;

        /// <summary>
        /// The player of an online match: the player's parts with a network view and the helper that syncs it; PhotonNetwork
        /// instantiates it by its Resources path ("Characters/OnlinePlayer", MultiplayerMatch's path and the prefab's name).
        /// </summary>
        public static GameObject OnlinePlayer
        {
            get
            {
                if (_onlinePlayer) return _onlinePlayer;
                _onlinePlayer = Host.CreatePrefab("OnlinePlayer", go =>
                {
                    PlayerParts(go);
                    go.AddComponent<PhotonView>();
                    var helper = go.AddComponent<MultiplayerHelperPlayer>();
                    Kit.Set(helper, "_playerController", go.GetComponent<PlayerController>());
                    Kit.Set(helper, "_characterHandler", go.GetComponent<CharacterHandler>());
                    Kit.Set(go.GetComponent<PlayerController>(), "_multiplayerHelperPlayer", helper);
                    Kit.Set(go.GetComponent<CharacterHandler>(), "_multiplayerHelperPlayer", helper);
                });
                PhotonHost.RegisterPrefab("Characters/OnlinePlayer", _onlinePlayer);
                return _onlinePlayer;
            }
        }

        /// <summary>
        /// Makes a character's prefab a network object that a match instantiates by its Resources path (path + its name): a view
        /// and the helper that syncs it, joined to its controller. Once per prefab (the NPCs and creatures of the island's parts).
        /// </summary>
        public static void Online<THelper>(GameObject prefab, string path, string controllerField, Component controller, string helperField = null)
            where THelper : MultiplayerHelperBase
        {
            if (!prefab || prefab.GetComponent<PhotonView>()) return;
            prefab.AddComponent<PhotonView>();
            var helper = prefab.AddComponent<THelper>();
            Kit.Set(helper, controllerField, controller);
            if (helperField != null) Kit.Set(controller, helperField, helper);
            PhotonHost.RegisterPrefab(path + prefab.name, prefab);
        }
    }
}
