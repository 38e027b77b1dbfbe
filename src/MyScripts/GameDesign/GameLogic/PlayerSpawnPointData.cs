/*
 * Holds the inspector-edited settings of one travel destination: the scene to load, its localized
 * POI name and world point, day and night soundtracks, the fuel cost and boat attrition of the
 * trip, whether sailing there is offered, its terrain objects, and two arrays pairing spawn
 * transforms with their ambient types. It has no logic of its own; other code reads the public
 * fields directly.
 */
using System;
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Serializable lets Unity show and save this class inline inside whatever component or asset
    /// holds it.
    /// </summary>
    [Serializable]
    public class PlayerSpawnPointData
    {
        [Tooltip("MUST be exactly the name of the scene to load.")]
        public string SceneName;
        [Tooltip("POI name from localization ID.")]
        public string PoiName;
        public WorldScenesAndPoints WorldScenePoint;
        [Tooltip("Soundtrack for the map. Leave it null/blank in case no sound to play.")]
        public AudioClip SoundTrackDay;
        [Tooltip("Soundtrack for the map. Leave it null/blank in case no sound to play.")]
        public AudioClip SoundTrackNight;
        [Tooltip("How much fuel the player will have to spend to travel there.")]
        public float TravelFuelCosts;
        [Tooltip("How much attrition the boat will suffer (damage to resistance)?")]
        public float TravelAttrition;
        [Tooltip("Boats position when the player change to this scene/island.")]
        public string BoatToRePosition;
        [Tooltip("Is available in game for player to sail to?")]
        public bool BoatSailAvailable;
        public GameObject[] Terrains;
        [Tooltip("The Spawn point related to the world scene point. Each world scene can have many different" +
                 "spawn points. Should be same length as Spawn Scene Ambient Type below.")]
        public Transform[] SpawnPointsTransform;
        [Tooltip("Type of ambient where the spawn is going." +
                 "Should be same length as Spawn Points Transform above.")]
        public SceneAmbientType[] SpawnSceneAmbientType;
    }
}
