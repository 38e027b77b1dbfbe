/*
 * Holds designer-tuned skill thresholds as a ScriptableObject asset, pairing each integer level
 * with a float value; nothing here reads them, so callers decide how a level is compared with each
 * threshold.
 */
using UnityEngine;

namespace MyScripts.GameDesign.Characters
{
    public class CharacterSkillBased : ScriptableObject
    {
        /// <summary>
        /// The mining and chop-tree groups each define a max and a min threshold with their own
        /// values; drop-wood and grass-loot define only one each.
        /// </summary>
        [Header("======== MINING SKILLS")]
        public int MiningBonusLvlMax = 5;
        public float MiningLvlMaxValue = 2f;

        public int MiningBonusLvlMin = 3;
        public float MiningLvlMinValue = 1.25f;

        [Header("======== FORAGING SKILLS")]
        public int ChopTreeLvlMax = 5;
        public float ChopTreeLvlMaxValue = 2f;

        public int ChopTreeLvlMin = 2;
        public float ChopTreeLvlMinValue = 1.25f;

        public int DropWoodLvlMin = 2;
        public float DropWoodLvlMinValue = 1.3f;

        public int GrassLootLvlMin = 3;
        public float GrassLootLvlValue = 1.3f;

    }
}
