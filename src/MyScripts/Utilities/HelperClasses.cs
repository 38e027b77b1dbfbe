using System;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

#pragma warning disable 649
namespace MyScripts.Utilities
{
    // Helper struct for show messages and tutorials that give a help message
    // Warning: Default message window size should be as 970x120
    [System.Serializable]
    public struct UiHelperMsgWindowData
    {
        /// <summary>
        /// These are references to scene objects, so a copy of this struct still points at the same
        /// window, rect and text.
        /// </summary>
        [Tooltip("Main Window to show")] public GameObject uiWindow;
        [Tooltip("Rect to resize.")] public RectTransform uiRect;
        [Tooltip("Text for the help message.")] public TextMeshProUGUI uiText;
    }
}
