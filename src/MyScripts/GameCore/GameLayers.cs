/*
 * Resolves layer names to Unity layer indices once, when GameLayers is first used, so the rest of
 * the game can compare cached ints instead of repeating string lookups.
 */
using UnityEngine;

namespace MyScripts.GameCore
{
    /// <summary>
    /// Every field is a static readonly layer index filled during static initialization.
    /// LayerMask.NameToLayer returns -1 for a name missing from the project's layer settings, so a
    /// renamed layer quietly yields -1. These are indices, not masks; shift with 1 &lt;&lt;
    /// GameLayers.Player to build a mask.
    /// </summary>
    public static class GameLayers
    {
        public static readonly int Player = LayerMask.NameToLayer("Player");
        public static readonly int Npc = LayerMask.NameToLayer("Npc");
        public static readonly int PropGround = LayerMask.NameToLayer("PropGround");
        public static readonly int Prop = LayerMask.NameToLayer("Prop");
        public static readonly int PropGrass = LayerMask.NameToLayer("PropGrass");
        public static readonly int Item = LayerMask.NameToLayer("Item");
        public static readonly int Map = LayerMask.NameToLayer("Map");
        public static readonly int QuestTrigger = LayerMask.NameToLayer("QuestTrigger");
        public static readonly int WallCollider = LayerMask.NameToLayer("WallCollider");
        public static readonly int Building = LayerMask.NameToLayer("Building");
        public static readonly int Terrain = LayerMask.NameToLayer("Terrain");
        public static readonly int SceneryProp = LayerMask.NameToLayer("SceneryProp");
        public static readonly int Poi = LayerMask.NameToLayer("Poi");
        public static readonly int BuildConnection = LayerMask.NameToLayer("BuildConnection");
        public static readonly int LightMesh = LayerMask.NameToLayer("LightMesh");
        public static readonly int EnergyPoint = LayerMask.NameToLayer("EnergyPoint");
        public static readonly int BuildBlock = LayerMask.NameToLayer("BuildBlock");
        public static readonly int Animal = LayerMask.NameToLayer("Animal");
        public static readonly int Tourist = LayerMask.NameToLayer("Tourist");
        public static readonly int EnvAnimal = LayerMask.NameToLayer("EnvAnimal");
        public static readonly int Vehicle = LayerMask.NameToLayer("Vehicle");
        public static readonly int FishBait = LayerMask.NameToLayer("FishBait");
    }
}
