using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MyScripts.GameCore.CoreTime;
using MyScripts.GameCore.EnvironmentSettings;
using MyScripts.GameDesign.Calendar;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Environment;
using MyScripts.GameDesign.GameLogic.MainPanelsMobile;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using MyScripts.GameCore;
using MyScripts.GameCore.CoreTexts;
using MyScripts.GameCore.CoreMusicSfxAmbientSystem;
using MyScripts.GameDesign.GamepadHelpers;
using MyScripts.GameCore.CoreLanguage;
using MyScripts.GameCore.CoreSaveSystem;
using MyScripts.GameCore.CoreUtils.TimeMeasurement;
using MyScripts.Player;
using MyScripts.Rpgs;
using Rewired;
using PlayerController = MyScripts.Player.PlayerController;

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
        Hud, Hungry, Thirsty, Tired, Poisoned, WellFed, WellRested, PlantHit, InventoryQuickSlots, CraftingWindow, 
        BuildingMode, YourHome, BuyBoats, ShopDecoration, Sleeping, TownQuests, Tourists, Insects, Museum, CombatHit,
        Travel, TreasureMaps, FullBag, FoodSpoil, SeasonChanges, Vehicles, ShakeTree,
        Workstations, Animals, PlayerRunning, PetSystem
    }
}
