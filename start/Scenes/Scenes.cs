using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>The scenes the game loads by name, each built by its builder; and the input the game is configured with.</summary>
    public static partial class Scenes
    {
        public const string First = "IntroScene";

        public static void Register()
        {
            // The build's version: past every old-save fix the game's code names (the newest is 1211).
            Host.SetVersion("1.2.1.1");
            // The user's AppData folder, which the desktop player (and the game's bug report) finds its log under.
            System.Environment.SetEnvironmentVariable("AppData", System.IO.Path.Combine(Application.persistentDataPath, "AppData", "Roaming"));
            Host.RegisterScene("IntroScene", IntroScene);
            Host.RegisterScene("MainMenu", MainMenu);
            Host.RegisterScene("Map-IntroStory", IntroStory);
            Host.RegisterScene("Map-Global", MapGlobal);
            Host.RegisterScene(PlayerIslandScene, PlayerIsland);
            Input();
        }

        /// <summary>The Rewired actions the game reads (JokerBehaviour and the input helpers) and their default keys.</summary>
        private static void Input()
        {
            var actions = new List<string>
            {
                "Horizontal", "Vertical", "Run", "Interaction", "RebaseObj", "Defense", "Jump", "Action", "CreationMenu",
                "Pause", "UICancel/Back", "Flashlight", "Quests", "Stats", "Inventory", "Skills", "Messages", "Map",
                "Calendar", "Diary", "Relationships", "Finance", "StaffWindow", "RotateObjects", "Social1", "Social2",
                "Social3", "NextWindowNavigation", "PreviousWindowNavigation", "IngameMenu", "UI Confirm", "UIScroll",
                "Camera Activation", "Camera Vertical", "UISlider", "UIHorizontal", "UIAction1", "UIAction2",
                "UILeftTrigger", "UIRightTrigger", "UIStart"
            };
            for (int i = 0; i < 10; i++) actions.Add("Quickslot" + i);
            var keys = new List<(string, KeyCode)>
            {
                ("Horizontal", KeyCode.D), ("-Horizontal", KeyCode.A), ("Vertical", KeyCode.W), ("-Vertical", KeyCode.S),
                ("Run", KeyCode.LeftShift), ("Interaction", KeyCode.E), ("RebaseObj", KeyCode.R), ("Jump", KeyCode.Space),
                ("Action", KeyCode.Mouse0), ("Defense", KeyCode.Mouse1), ("CreationMenu", KeyCode.B), ("Pause", KeyCode.Escape),
                ("UICancel/Back", KeyCode.Backspace), ("Flashlight", KeyCode.F), ("Quests", KeyCode.J), ("Stats", KeyCode.C),
                ("Inventory", KeyCode.I), ("Skills", KeyCode.K), ("Messages", KeyCode.M), ("Map", KeyCode.Tab),
                ("Calendar", KeyCode.L), ("Diary", KeyCode.O), ("Relationships", KeyCode.P), ("Finance", KeyCode.U),
                ("StaffWindow", KeyCode.Y), ("RotateObjects", KeyCode.T), ("NextWindowNavigation", KeyCode.X),
                ("PreviousWindowNavigation", KeyCode.Z), ("IngameMenu", KeyCode.H), ("UI Confirm", KeyCode.Return)
            };
            for (int i = 0; i < 10; i++) keys.Add(("Quickslot" + i, KeyCode.Alpha0 + (i + 1) % 10));
            ReInput.Configure(actions, keys);
        }

        /// <summary>The boot scene: IntroScene opens the loading screen on the main menu.</summary>
        private static void IntroScene()
        {
            var intro = Kit.Add<MyScripts.GameDesign.GameLogic.IntroScene>("IntroScene");
            Kit.Set(intro, "loadingScreenPrefab", Prefabs.LoadingScreen);
            Kit.Set(intro, "nextSceneName", "MainMenu");
        }
    }
}
