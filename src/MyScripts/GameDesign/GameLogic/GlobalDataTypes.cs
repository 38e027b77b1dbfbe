using System;
using Cinemachine;
using MyScripts.GameCore;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using Rewired;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// It will be shown on main menu under audio options.
    /// </summary>
    [System.Serializable]
    public struct MainMenuAudio
    {
        /// <summary>
        /// The Serializable attribute lets these slider references be assigned in the Inspector and
        /// stored with the owning component.
        /// </summary>
        public Slider audioVolumeOverall, audioVolumeMusic, audioVolumeSfx;
    }

    /// <summary>
    /// It will be shown on main menu under gameplay options.
    /// </summary>
    [System.Serializable]
    public struct MainMenuGameplay
    {
        /// <summary>
        /// Each option has a text label and a matching int or slider value; keep the field lists in
        /// step when adding an option.
        /// </summary>
        public TextMeshProUGUI mouseSensitivity, showXp, autoItemDrag,
            hourFormat, onlineRegion, onlineRegion2, autoSave, tutorialEnabled, vehicleControl;
        public Slider mouseSensitivityValue;
        public int ShowXpValue, AutoItemDragValue, HourFormatValue, OnlineRegionValue, OnlineRegionValue2, 
            AutoSaveValue, TutorialEnabledValue, VehicleControlValue;
    }

    /// <summary>
    /// It will be shown on main menu under graphics options.
    /// </summary>
    [System.Serializable]
    public struct MainMenuGraphics
    {
        /// <summary>
        /// fovSlider and fovValue carry the field of view as a float, while the other graphics
        /// options use ints.
        /// </summary>
        public TextMeshProUGUI resolutionText, fullScreenText, overallText, aoText, 
            aaText, vSyncText, fpsLimitText, fovText;
        public Slider fovSlider;
        public int resolutionValue, fulLScreenValue, overallValue, aoValue, aaValue, vSyncValue, fpsLimitValue;
        public float fovValue;
    }

    /// <summary>
    /// It will be shown on main menu under language options.
    /// </summary>
    [System.Serializable]
    public struct MainMenuLanguage
    {
        [Tooltip("Languages order should be the same as your language Enum.")]
        public Toggle[] languagesToggle;
    }
}
