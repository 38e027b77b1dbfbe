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

        /// <summary>The gamepad's elements (Rewired element ids follow this order) and its hardware type (an Xbox One pad).</summary>
        public static readonly string[] PadElements = { "A", "B", "X", "Y", "LB", "RB", "LT", "RT", "Start", "Back", "Left Stick X", "Left Stick Y" };
        public static readonly System.Guid PadType = new System.Guid("19002688-7406-4f4a-8340-8d25335406c8");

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
            // The end of the story: the game's end scene (it has no logic of its own).
            Host.RegisterScene("Map-EndGame", () => Kit.Add<MyScripts.GameDesign.GameLogic.EndGameScene>("EndGameScene"));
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
                ("UICancel/Back", KeyCode.Backspace), ("Flashlight", KeyCode.F), ("Quests", KeyCode.Q), ("Stats", KeyCode.C),
                ("Inventory", KeyCode.I), ("Skills", KeyCode.K), ("Messages", KeyCode.M), ("Map", KeyCode.Tab),
                ("Calendar", KeyCode.N), ("Diary", KeyCode.O), ("Relationships", KeyCode.P), ("Finance", KeyCode.U),
                ("StaffWindow", KeyCode.Y), ("RotateObjects", KeyCode.T), ("NextWindowNavigation", KeyCode.X),
                ("PreviousWindowNavigation", KeyCode.Z), ("IngameMenu", KeyCode.H), ("UI Confirm", KeyCode.Return)
            };
            for (int i = 0; i < 10; i++) keys.Add(("Quickslot" + i, KeyCode.Alpha0 + (i + 1) % 10));
            // G, J and L stay unbound: held together for five seconds while playing, they unlock the cheats (GameManager.HandleDebugs).
            // A gamepad that the start connects (the "pad" command): its buttons and sticks, by element name.
            var pad = new List<(string, string)>
            {
                ("Horizontal", "Left Stick X"), ("Vertical", "Left Stick Y"), ("Interaction", "A"), ("UI Confirm", "A"), ("Jump", "X"),
                ("UICancel/Back", "B"), ("UIAction1", "X"), ("UIAction2", "Y"), ("PreviousWindowNavigation", "LB"), ("NextWindowNavigation", "RB"),
                ("UILeftTrigger", "LT"), ("UIRightTrigger", "RT"), ("UIStart", "Start"), ("Pause", "Start"), ("IngameMenu", "Back")
            };
            ReInput.Configure(actions, keys, pad);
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
