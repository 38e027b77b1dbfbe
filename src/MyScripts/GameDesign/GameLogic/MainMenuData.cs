/*
 * Serializable bundle of inspector references for one menu: its master window, any number of sub
 * windows, and the language, gameplay, graphics and audio option panels it may use. It holds no
 * logic of its own.
 */
using System;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    [Serializable]
    public class MainMenuData 
    {
        [Tooltip("Title name for this window")] [SerializeField]
        string alias;
        [Tooltip("What window is the master of this UI")]
        public GameObject mainWindow;
        [Tooltip("Add as many sub windows needed")]
        [SerializeField] public GameObject[] subWindows;
        [Tooltip("If this menu is used for languages, add them here.")]
        public MainMenuLanguage languageOptions;
        [Tooltip("Menu for gameplay.")]
        public MainMenuGameplay gameplayOptions;
        [Tooltip("Menu for graphics.")]
        public MainMenuGraphics graphicsOptions;
        [Tooltip("If this menu is used for audio, add them here.")]
        public MainMenuAudio audioOptions;
    }
}
