/*
 * Plain data marker naming an animal type, whether it flies, and whether it spawns by day, by
 * night or both.
 */
using UnityEngine;

namespace MyScripts.GameDesign.Creatures 
{
    using GameCore;
    
    public class EnvAnimalSpawnHold : MonoBehaviour
    {
        public EnvAnimalId TypeOfEnvAnimalId;
        public bool IsFlying;
        public bool DaySpawn, NightSpawn;
    }
}
