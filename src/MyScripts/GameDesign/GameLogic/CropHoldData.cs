/*
 * Describes one crop kind for the Inspector: the seed item that plants it, a second item treated
 * as the same crop, and the scene objects that show it growing. graphicRoot is the root of the
 * crop's visuals, and graphicsPhases lists one object per growth stage.
 */
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using UnityEngine;
using MyScripts.GameCore;
using MyScripts.GameCore.CoreHelpers;
using MyScripts.Multiplayer;
using Photon.Pun;
using Rewired;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using System;
#pragma warning disable 649

namespace MyScripts.GameDesign.GameLogic
{
    [System.Serializable]
    public struct CropHoldData
    {
        [Tooltip("An alias to easier identify in editor.")] public string Alias;

        [Tooltip("The same ID from ItemManager (it needs to be a seed).")]
        public ItemData Item;
        [Tooltip("Another item that will be used for the same purpose and crop as above.")]
        public ItemData ItemOptional;

        [Tooltip("The root game object for this crop type.")] public GameObject graphicRoot;
        [Tooltip("All phases for the item crop. Usually 3.")] public GameObject[] graphicsPhases;
    }
}
