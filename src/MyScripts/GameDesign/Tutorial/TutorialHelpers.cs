/*
 * Tutorial data: an image block ties a message id to a picture name and a video name, and
 * TutorialNewTypes lists topics handled outside the comic-style tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using MyScripts.GameCore;
using Rewired;

#pragma warning disable 649
namespace MyScripts.GameDesign.Tutorial
{
    [System.Serializable]
    public struct TutorialImageBlock
    {
        public string MsgId, PictureName, VideoName;
    }

    /// <summary>
    /// Other tutorials that are not part of new tutorial comic type.
    /// </summary>
    public enum TutorialNewTypes
    {
        /// <summary>
        /// The values are implicit, from Hud at 0 up to PetSystem at 30, so inserting a member
        /// shifts every later value.
        /// </summary>
        Hud, Hungry, Thirsty, Tired, Poisoned, WellFed, WellRested, PlantHit, InventoryQuickSlots, CraftingWindow, 
        BuildingMode, YourHome, BuyBoats, ShopDecoration, Sleeping, TownQuests, Tourists, Insects, Museum, CombatHit,
        Travel, TreasureMaps, FullBag, FoodSpoil, SeasonChanges, Vehicles, ShakeTree,
        Workstations, Animals, PlayerRunning, PetSystem
    }
}
