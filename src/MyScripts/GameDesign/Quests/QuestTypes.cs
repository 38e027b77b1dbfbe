/*
 * Quest data set in the Inspector: the items a quest step needs and what a finished phase pays
 * out. Required items can come from a CreationData asset, from an explicit list checked against
 * the inventory, or from both. Rewards combine items, general XP, XP for one skill, relationship
 * points for one character, and coins.
 */
using System;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using Rewired;
using TMPro;
using UnityEngine;

#pragma warning disable 649
namespace MyScripts.GameDesign.Quests
{
    [Serializable]
    public struct QuestItemsToComplete
    {
        [Header("Required items from a Creation Data (instead of adding one by one below)?")]
        public CreationData ItemsFromCreationData;
        [Header("Normal items (to check in inventory too)?")]
        public ItemDataQuantity[] NormalItemsFromInventory;
    }

    [Serializable]
    public struct QuestPhaseReward
    {
        public ItemDataQuantity[] ItemsToReward;
        public int XpGeneral;
        public SkillType SkillXpType;
        /// <summary>
        /// This amount goes to the single skill named in SkillXpType, so one phase rewards skill XP
        /// to at most one skill.
        /// </summary>
        public int SkillXpQty;
        public CharacterIds NpcRelPoints;
        public int RelPointsQty;
        public int CoinsReward;
        [Tooltip("That means sum all items values and add a percentage on top of it, like 20%." +
                 "MAKE SURE you have items to deliver in the same quest phase.")] 
        public bool MakeCoinsFromItems;
    }
}
