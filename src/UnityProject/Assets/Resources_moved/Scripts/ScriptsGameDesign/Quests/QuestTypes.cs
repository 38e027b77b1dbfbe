using System;
using MyScripts.GameCore;
using MyScripts.GameCore.CoreAchievements;
using MyScripts.GameCore.CoreCurrencySystem;
using MyScripts.GameCore.CoreLanguage;
using MyScripts.GameCore.CoreMusicSfxAmbientSystem;
using MyScripts.GameCore.CoreSaveSystem;
using MyScripts.GameCore.CoreSkillsSystem;
using MyScripts.GameCore.CoreTexts;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Environment;
using MyScripts.GameDesign.GamepadHelpers;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Ui;
using MyScripts.Player;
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
        public int SkillXpQty;
        public CharacterIds NpcRelPoints;
        public int RelPointsQty;
        public int CoinsReward;
        [Tooltip("That means sum all items values and add a percentage on top of it, like 20%." +
                 "MAKE SURE you have items to deliver in the same quest phase.")] 
        public bool MakeCoinsFromItems;
    }
}
