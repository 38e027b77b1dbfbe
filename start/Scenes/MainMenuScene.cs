using System.Linq;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Ui;
using MyScripts.KickStarter;
using MyScripts.Multiplayer;
using MyScripts.Platforms;
using Photon.Pun;
using TMPro;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Rendering.Universal;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>Save slots: each names the files of a single-player and a multiplayer player and world.</summary>
        public const int SaveSlots = 3;

        /// <summary>
        /// The main menu: CoreManager and PlayerManager (they stay for the whole game), the menu with its windows,
        /// new-game form and options, the newsletter, the multiplayer lobby, achievements, the items (as on Map-Global)
        /// and the platform.
        /// </summary>
        private static void MainMenu()
        {
            // Core returns at once if a CoreManager exists, so coming back to the menu never makes
            // a second pair.
            Core();
            var ui = Kit.Object("Canvas").transform;
            Kit.Add<RewiredEventSystem>("EventSystem");
            Kit.Add<PlatformManager>("PlatformManager");
            Kit.Add<KSManager>("KSManager");
            Kit.Add<AchievementsManager>("AchievementsManager");
            GameData.Fill(Kit.Add<ItemManager>("ItemManager"));
            Kit.Add<GamepadInputEventHandler>("GamepadInputEventHandler");

            var menu = Kit.Add<MainMenu>("MainMenu", ui);
            var helper = menu.gameObject.AddComponent<MainMenuNewGameHelper>();
            Kit.Set(menu, "loadingScreenPrefab", Prefabs.LoadingScreen);
            // The new-game tabs, in the form's order: player, property, town, region.
            Kit.Set(helper, "_menuTabs", new[] { "newGamePlayerName", "newGamePropertyName", "newGameTownName", "newGameRegionName" }
                .Select(f => Kit.Get<TMP_InputField>(menu, f).gameObject).ToArray());
            Kit.Array(menu, "gameModeWindows", 2);
            // One entry per save slot, so each of these arrays holds 3.
            foreach (string f in new[] { "uiSpProfileNames", "uiMpProfileNames", "uiSpPlayerLevel", "uiSpPlayerDays", "uiMpPlayerLevel", "uiMpPlayerDays" })
                Kit.Array(menu, f, SaveSlots);
            MenuWindows(menu);
            var renderer = Kit.Get<ScriptableRendererData>(menu, "graphicsRenderer");
            renderer.rendererFeatures.Add(ScriptableObject.CreateInstance<ScriptableRendererFeature>());
            Kit.Get<Button>(menu, "_saveGameButton").gameObject.AddComponent<UiButtonAnimator>();
            Newsletter(Kit.Add<MainMenuNewsletter>("MainMenuNewsletter", ui));

            var support = Kit.Add<MainMenuSupport>("MainMenuSupport");
            Character(support);

            var online = Kit.Object("Multiplayer", ui);
            // The PhotonView sits on the same object as MultiplayerCore and the lobby.
            online.AddComponent<PhotonView>();
            online.AddComponent<MultiplayerCore>();
            Lobby(online.AddComponent<MultiplayerLobby>(), menu);
            // The on-screen keyboard (a gamepad's way to type a room code or a chat line): its field and labels in its window.
            var keyboard = Kit.Add<UiVirtualKeyboard>("UiVirtualKeyboard", ui);
            Kit.Into(Kit.Get<GameObject>(keyboard, "_mainKeyboardWindow"), keyboard, "_keyboardInputField", "_uiTextForUpperLabel", "_firstKeyToFocus");

            // The sounds' clips: blank, a second long, so that a sound that plays is heard (and shown) for a second.
            foreach (AudioSource sound in Object.FindObjectsOfType<AudioSource>(true)) sound.clip ??= AudioClip.Create("blank", 44100, 1, 44100, false);
            Kit.Wire();
        }

        /// <summary>
        /// The six windows, each holding its widgets, the main one open: 0 main, 1 pause, 2 profiles, 3 new game
        /// (sub-windows 0 names, 1 look, 2 infancy and game mode), 4 continue, 5 options (the only one with option
        /// widgets; its language toggles form a group).
        /// </summary>
        private static void MenuWindows(MainMenu menu)
        {
            var windows = new MainMenuData[6];
            for (int i = 0; i < windows.Length; i++)
                windows[i] = i == 5 ? (MainMenuData)Host.NewSerialized(typeof(MainMenuData), menu)
                    : new MainMenuData { mainWindow = Kit.Object("window" + i, menu.transform), subWindows = new GameObject[0] };
            Kit.Set(menu, "uiMenuWindows", windows);
            // The new-game window gets three sub-windows: 0 names, 1 look, 2 infancy and game
            // mode.
            var newGame = (GameObject[])Kit.Array(menu, "subWindows", 3, windows[3]);
            // Boxed, filled through the box and written back, as with the face types.
            object language = windows[5].languageOptions;
            var toggles = (Toggle[])Kit.Array(menu, "languagesToggle", 2, language);
            windows[5].languageOptions = (MainMenuLanguage)language;
            // Turning one toggle on turns the other off. Turning one off turns nothing on, so both
            // can end up off. The inner `isOn = false` re-enters with on false and stops there.
            foreach (Toggle t in toggles) t.onValueChanged.AddListener(on => { foreach (Toggle o in toggles) if (on && o != t) o.isOn = false; });
            // The slider's value is ignored; GraphicsSetFov runs on every change.
            windows[5].graphicsOptions.fovSlider.onValueChanged.AddListener(_ => menu.GraphicsSetFov());
            foreach (MainMenuData w in windows)
            {
                Kit.Into(w.mainWindow, w);
                // Only the main window, index 0, starts open.
                w.mainWindow.SetActive(w == windows[0]);
            }
            // The per-slot profile widgets all live in the profiles window.
            Kit.Into(windows[2].mainWindow, menu, "uiSpProfileNames", "uiMpProfileNames", "uiSpPlayerLevel", "uiSpPlayerDays", "uiMpPlayerLevel", "uiMpPlayerDays");
            Kit.Into(windows[3].mainWindow, menu, "campaignStartBtn");
            Kit.Into(newGame[0], menu, "newGamePlayerName", "newGamePropertyName", "newGameTownName", "newGameRegionName");
            Kit.Into(newGame[2], menu, "infancyNameTxt", "infancyDescrTxt", "gameModeTxt", "gameModeWindows", "newGameTutorialToggle", "newGamePlusToggle");
            Kit.Into(windows[4].mainWindow, menu, "uiSavedPlayerName", "uiSavedNamesData", "uiSavedGameModeTxt", "uiSavedDate");
        }

        /// <summary>The newsletter window with its form; the sending window inside it.</summary>
        private static void Newsletter(MainMenuNewsletter news)
        {
            Kit.Into(Kit.Get<GameObject>(news, "_uiSendingEmailWindow"), news, "_uiSendingText", "_uiSendingButton");
            Kit.Into(Kit.Get<GameObject>(news, "_uiNewsletterWindow"), news, "_uiToggle", "_uiInputEmail", "_uiFeedbackSendText",
                "_uiSignUpButton", "_uiExitToMenuButton", "_uiExitGameButton", "_uiSendingEmailWindow");
        }

        /// <summary>
        /// The lobby's canvas with its lobby and room windows; the lobby window lists the open rooms (a row each, the gamepad's
        /// focus on the first); the consoles' friends window stays closed on this platform.
        /// </summary>
        private static void Lobby(MultiplayerLobby lobby, MainMenu menu)
        {
            Kit.Set(lobby, "_jokerBehaviour", menu);
            Kit.Set(lobby, "_loadingScreenPrefab", Prefabs.LoadingScreen);
            GameObject Window(string field) => Kit.Get<GameObject>(lobby, field);
            Kit.Into(Window("_uiMainCanvas"), lobby, "_uiLobbyWindow", "_uiRoomWindow", "_uiRoomConfirmStartWindow", "_uiFriendsWindow");
            Kit.Into(Window("_uiLobbyWindow"), lobby, "_uiLobbyDetailsTxt", "_uiLobbyRoomName", "_uiRoomContentPlace");
            // A room's row: its code, its players and the button that picks it (the row itself).
            GameObject row = Prefabs.Ui<MultiplayerUiRoomHandler>();
            Kit.Set(row.GetComponent<MultiplayerUiRoomHandler>(), "_uiSelectButton", row.GetComponent<Button>());
            Kit.Set(lobby, "_uiRoomPrefab", row);
            // Focus searches the room list's container, so the gamepad lands on the first room
            // row.
            Kit.Set(Window("_uiLobbyWindow").AddComponent<UiButtonFocus>(), "_gameObjectToSearch", Kit.Get<Transform>(lobby, "_uiRoomContentPlace").gameObject);
            Kit.Into(Window("_uiRoomWindow"), lobby, "_uiRoomPlayersConnectedTxt", "_uiRoomChatTxt", "_uiRoomInputChat", "_uiRoomDetailsTxt",
                "_uiRoomFeedbackSyncTxt", "_uiRoomCodeField");
            // The friends window stays closed here.
            Window("_uiFriendsWindow").SetActive(false);
        }

        /// <summary>The character on the menu's stage: two genders, a body and hair models, with their renderers.</summary>
        private static void Character(MainMenuSupport support)
        {
            // Two gender objects. Each gets its own MainMenuCharacter with three face types.
            Kit.Array(support, "characterGender", 2);
            var characters = new MainMenuCharacter[2];
            for (int i = 0; i < 2; i++)
            {
                characters[i] = support.characterGender[i].AddComponent<MainMenuCharacter>();
                Faces(characters[i], "_faceTypes");
            }
            support.characterGenderScript = characters;
            support.characterBody = new Transform[2];
            // Three hair models for each gender.
            support.characterHairMale = new GameObject[3];
            support.characterHairFemale = new GameObject[3];
            for (int i = 0; i < 2; i++) support.characterBody[i] = Kit.Add<SkinnedMeshRenderer>("Body" + i, support.transform).transform;
            for (int i = 0; i < 3; i++)
            {
                support.characterHairMale[i] = Kit.Add<SkinnedMeshRenderer>("HairMale" + i, support.transform).gameObject;
                support.characterHairFemale[i] = Kit.Add<SkinnedMeshRenderer>("HairFemale" + i, support.transform).gameObject;
            }
        }

        /// <summary>The face types a character can take, each with its textures in FaceTextureOrder (Normal, Closed, Happy, Sad, Angry).</summary>
        public static void Faces(Component owner, string field)
        {
            // Three face types, each given five 1×1 textures, one per expression in
            // FaceTextureOrder.
            var faces = (FaceType[])Kit.Array(owner, field, 3);
            for (int i = 0; i < faces.Length; i++)
            {
                // Boxed and written back, so a value-type FaceType keeps its textures.
                object face = faces[i];
                Kit.Set(face, "FaceTextures", new Texture[] { new Texture2D(1, 1, TextureFormat.RGB24, false), new Texture2D(1, 1, TextureFormat.RGB24, false),
                    new Texture2D(1, 1, TextureFormat.RGB24, false), new Texture2D(1, 1, TextureFormat.RGB24, false), new Texture2D(1, 1, TextureFormat.RGB24, false) });
                faces[i] = (FaceType)face;
            }
        }

        /// <summary>CoreManager and PlayerManager: created once, they stay through every scene (DontDestroyOnLoad).</summary>
        private static void Core()
        {
            if (CoreManager.Instance != null) return;
            Kit.Add<CoreManager>("CoreManager");
            var players = Kit.Add<PlayerManager>("PlayerManager");
            // One file set per slot. Slot 0 names PlayerSp0.sav, WorldSp0.sav, PlayerMp0.sav and
            // WorldMp0.sav.
            var files = new SaveFileStructure[SaveSlots];
            for (int i = 0; i < files.Length; i++)
            {
                object file = new SaveFileStructure();
                Kit.Set(file, "_singlePlayerName", "PlayerSp" + i + ".sav");
                Kit.Set(file, "_worldNameSp", "WorldSp" + i + ".sav");
                Kit.Set(file, "_multiplayerName", "PlayerMp" + i + ".sav");
                Kit.Set(file, "_worldNameMp", "WorldMp" + i + ".sav");
                files[i] = (SaveFileStructure)file;
            }
            Kit.Set(players, "saveFiles", files);
            // A new game starts with a watering can, a shovel and five tomato seeds.
            Kit.Set(players, "startingItems", new[] { "wateringCan", "shovel", "tomatoSeeds", "tomatoSeeds", "tomatoSeeds", "tomatoSeeds", "tomatoSeeds" }
                .Select(GameData.Item).ToArray());
            // The palette of skin and hair colours, in ColorTypes order.
            Kit.Set(players, "colorFullOptions", new[] { Color.white, new Color(1f, 0.85f, 0.4f), Color.black, new Color(0.45f, 0.3f, 0.15f),
                Color.green, Color.blue, Color.red, new Color(0.5f, 0f, 0.5f), new Color(1f, 0.6f, 0.75f) });
        }
    }
}
