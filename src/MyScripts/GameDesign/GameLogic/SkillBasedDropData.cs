/*
 * A designer-editable asset describing one drop: which item, a minimum and maximum quantity, a
 * base percentage chance clamped to 0–100 in the Inspector, and the skill type tied to it.
 */
using System;
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.Serialization;

namespace MyScripts.GameDesign.GameLogic
{
    [Serializable]
    public class SkillBasedDropData : ScriptableObject
    {
        public GameDesign.ItemSystem.ItemData ItemToDrop;
        public int QuantityMin;
        public int QuantityMax;
        
        [Tooltip("Base chance means the minimum chance out of 100%. It may be bigger depending on Player's skill lvl")]
        [Range(0, 100)]
        public float BaseChanceToDrop;
        [Tooltip("Skill required. It can be stacked up with more levels.")]
        public SkillType SkillRequired;
    }
}
