/*
 * Holds two Inspector-serializable containers: one pairs a list of scene objects with a list of
 * items for a season, and the other pairs a root object of props with the game version number it
 * needs. Neither one has logic.
 */
using System;
using AmazingAssets.AdvancedDissolve;
using Cinemachine;
using Cinemachine.Utility;
using DG.Tweening;
using MyScripts.GameCore.CoreHelpers;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Tutorial;
using MyScripts.GameDesign.Ui;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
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
using UnityEngine.Video;

#pragma warning disable 649
namespace MyScripts.GameDesign.GameLogic
{
    [Serializable]
    public struct ArrayListPerSeason
    {
        /// <summary>
        /// The object array and the item array are separate, and nothing here ties their lengths or
        /// positions together.
        /// </summary>
        public GameObject[] ListOfObjects;
        public ItemData[] ListOfItems;
    }

    [Serializable]
    public struct StartingExtraProps
    {
        /// <summary>
        /// A plain int version number, paired with the single PropList root object below it.
        /// </summary>
        public int GameVersionRequired;
        public GameObject PropList;
    }
}
