/*
 * Holds one creature type's pooled enemies and hands out the first inactive one, moved to the
 * requested position and set up; the manager fills both arrays index-aligned.
 */
using System;
using UnityEngine;
using MyScripts.GameCore;

namespace MyScripts.GameDesign.Creatures
{
    [Serializable]
    public class CreatureSpawnData 
    {
        public GameObject[] CreaturesPooling;
        public CreatureController[] CreaturesSpawned;

        public CreatureController ActivateNextCreature(CreatureRegionHandler regionHandler, Vector3 pos, CreatureLevel creatureLevel)
        {
            for (int i = 0; i < CreaturesSpawned.Length; i++)
            {
                CreatureController curCreature = CreaturesSpawned[i];

                // An inactive object counts as free, and its slot index goes to SetupCreature;
                // null means all are active.
                if (!curCreature.gameObject.activeSelf)
                {
                    curCreature.transform.position = pos;
                    curCreature.SetupCreature(i, regionHandler, pos, creatureLevel);
                    return curCreature;
                }
            }

            return null;
        }
    }
}
