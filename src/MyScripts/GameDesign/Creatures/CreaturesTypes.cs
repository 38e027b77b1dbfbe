/*
 * Groups several prefab variants under one environment animal kind, set in the Inspector.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.Creatures
{
    [System.Serializable]
    public struct EnvAnimalsVariations
    {
        public EnvAnimalId AnimalType;
        public GameObject[] AnimalPrefabs;
    }
}
