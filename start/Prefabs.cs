using MyScripts.GameCore.CoreHelpers;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace Start
{
    /// <summary>The plainest prefabs that hold the game's components, made once and kept out of every scene.</summary>
    public static partial class Prefabs
    {
        private static GameObject _loadingScreen;

        private static GameObject _player, _item, _tourist;

        /// <summary>A tourist: the game's controller walking on its navigation agent, with its animator.</summary>
        public static GameObject Tourist => _tourist ??= Host.CreatePrefab("Tourist", go =>
        {
            go.layer = MyScripts.GameCore.GameLayers.Tourist; // what the player's look-and-press finds as a tourist
            go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            go.AddComponent<Animator>();
            go.AddComponent<CapsuleCollider>();
            var tourist = go.AddComponent<MyScripts.GameDesign.Tourists.TouristController>();
            Kit.Set(tourist, "navMeshAgent", go.GetComponent<UnityEngine.AI.NavMeshAgent>());
            // The looks it picks from: skins, shirts (summer and winter), hair, and its face's textures.
            foreach (string looks in new[] { "randomSkins", "randomShirts", "_randomShirtsWinter", "randomHair", "faceTextures" }) Kit.Array(tourist, looks, 5);
        });

        /// <summary>The local player: the character's body (CharacterHandler) driven by PlayerController, with its rigidbody and collider.</summary>
        public static GameObject Player => _player ??= Host.CreatePrefab("Player", PlayerParts);

        /// <summary>What the player's prefab holds (the online player's too, Prefabs.Input.cs).</summary>
        private static void PlayerParts(GameObject go)
        {
            go.tag = "Player";
            go.AddComponent<Rigidbody>();
            go.AddComponent<CapsuleCollider>();
            var body = go.AddComponent<CharacterHandler>();
            Kit.Set(body, "groundLayersToStep", (LayerMask)(1 << MyScripts.GameCore.GameLayers.Terrain));
            Kit.Get<Transform>(body, "groundPoint").localPosition = new Vector3(0f, -0.75f, 0f); // just above the feet
            Kit.Array(body, "woodBucketWaterOrNot", 2);
            foreach (string f in new[] { "itemsGraphicsHands", "itemsGraphicsBags", "itemsGraphicsHats", "_itemsGraphicsClothesM", "_itemsGraphicsClothesF", "itemsGraphicsAccessories" })
                Kit.Array(body, f, 4);
            var player = go.AddComponent<PlayerController>();
            Kit.Models(player, "graphicsForMale", 1);
            Kit.Models(player, "graphicsForFemale", 1);
            Kit.Models(player, "hairGraphics", 3);
            Kit.Set(player, "_hatsPositions", new Vector3[3]);
            Kit.Into(Kit.Get<GameObject>(player, "ui3dTextWindow"), player, "ui3dText"); // the message over the head sits in its window, which hides it
            // The buffs that change by themselves (PlayerBuffs order), per second of game time: hunger and thirst grow.
            Kit.Set(player, "buffersDecreaseSpeed", new[] { 0f, 0.1f, 0.1f, 0f, 0f, 0f });
            PlayerWorld(go, body, player);
            // What the player's look-and-press reaches: props, NPCs, animals, tourists and vehicles.
            Kit.Set(player, "_interactionLayers", (LayerMask)((1 << MyScripts.GameCore.GameLayers.Prop) | (1 << MyScripts.GameCore.GameLayers.Npc)
                | (1 << MyScripts.GameCore.GameLayers.Animal) | (1 << MyScripts.GameCore.GameLayers.Tourist) | (1 << MyScripts.GameCore.GameLayers.Vehicle)));
        }

        /// <summary>An item lying in the world: an interaction with its item component and a trigger collider.</summary>
        public static GameObject Item => _item ??= Host.CreatePrefab("Item", go =>
        {
            go.tag = "Item";
            go.layer = MyScripts.GameCore.GameLayers.Item; // what the player's magnet pulls
            go.AddComponent<SphereCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().drag = 3f; // thrown up when dropped, still once it lies on the ground
            go.AddComponent<SphereCollider>().radius = 0.2f; // its solid body, which falls back onto the ground
            var prop = go.AddComponent<InteractionHandler>();
            Kit.Set(prop, "componentItem", go.AddComponent<PropComponentItem>());
            // Online, an item is a network object: its view and the helper that syncs it (PropComponentItem asks it who owns the item).
            go.AddComponent<Photon.Pun.PhotonView>();
            go.AddComponent<MyScripts.Multiplayer.MultiplayerHelperItem>();
        });

        private static readonly System.Collections.Generic.Dictionary<System.Type, GameObject> Widgets = new System.Collections.Generic.Dictionary<System.Type, GameObject>();

        /// <summary>A UI element the HUD instantiates: a button with a text, carrying the game's handler T (its fields as the loader gives them).</summary>
        public static GameObject Ui<T>() where T : Component
        {
            if (!Widgets.TryGetValue(typeof(T), out GameObject prefab))
                Widgets[typeof(T)] = prefab = Host.CreatePrefab(typeof(T).Name, go =>
                {
                    go.AddComponent<UnityEngine.UI.Button>();
                    go.AddComponent<MyScripts.GameDesign.Ui.UiButtonAnimator>();
                    Kit.Add<TMPro.TextMeshProUGUI>("Text", go.transform);
                    if (typeof(T) != typeof(UnityEngine.UI.Button)) go.AddComponent<T>();
                });
            return prefab;
        }

        public static GameObject LoadingScreen => _loadingScreen ??= Host.CreatePrefab("LoadingScreen", go => go.AddComponent<LoadingSceneHandler>());
    }
}
