using System;
using AmazingAssets.AdvancedDissolve;
using Cinemachine;
using Cinemachine.Utility;
using DG.Tweening;
using JalvoFen.Audio;
using JalvoFen.Patterns;
using MyScripts.Creations;
using MyScripts.Creations.Vehicles;
using MyScripts.FarmingAndAgriculture;
using MyScripts.GameCore.CoreCameraScripts;
using MyScripts.GameCore.CoreCharacterNpcs;
using MyScripts.GameCore.CoreCurrencySystem;
using MyScripts.GameCore.CoreHelpers;
using MyScripts.GameCore.CoreLanguage;
using MyScripts.GameCore.CoreMusicSfxAmbientSystem;
using MyScripts.GameCore.CoreSaveSystem;
using MyScripts.GameCore.CoreSkillsSystem;
using MyScripts.GameCore.CoreTexts;
using MyScripts.GameCore.CoreTime;
using MyScripts.GameCore.CoreUtils.TimeMeasurement;
using MyScripts.GameCore.Dialogues;
using MyScripts.GameCore.Environment.Animals;
using MyScripts.GameCore.EnvironmentSettings;
using MyScripts.GameCore.Interfaces;
using MyScripts.GameCore.PoolSystem;
using MyScripts.GameDesign.Calendar;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Environment;
using MyScripts.GameDesign.GamepadHelpers;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.PropSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Tutorial;
using MyScripts.GameDesign.Ui;
using MyScripts.Multiplayer;
using MyScripts.Player;
using MyScripts.QuestsAndTreasures;
using MyScripts.Utilities;
using MyScripts.WaterAndFishing;
using Photon.Pun;
using Rewired;
using RTSCamera;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;
using AudioType = JalvoFen.Audio.AudioType;
using MyScripts.GameCore.CoreAchievements;
using MyScripts.GameCore.Online;
using MyScripts.Platformers;
using MyScripts.Rpgs;
using UnityEngine.Video;

#pragma warning disable 649
namespace MyScripts.GameDesign.GameLogic
{
    [Serializable]
    public struct ArrayListPerSeason
    {
        public GameObject[] ListOfObjects;
        public ItemData[] ListOfItems;
    }

    [Serializable]
    public struct StartingExtraProps
    {
        public int GameVersionRequired;
        public GameObject PropList;
    }
}
