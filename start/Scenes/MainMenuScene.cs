using System.Linq;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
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
        /// new-game form and options, the newsletter, the multiplayer lobby, achievements and the platform.
        /// </summary>
        private static void MainMenu()
        {
            Core();
            var ui = Kit.Object("Canvas").transform;
            Kit.Add<RewiredEventSystem>("EventSystem");
            Kit.Add<PlatformManager>("PlatformManager");
            Kit.Add<KSManager>("KSManager");
            Kit.Add<AchievementsManager>("AchievementsManager");
            Kit.Add<GamepadInputEventHandler>("GamepadInputEventHandler");

            var menu = Kit.Add<MainMenu>("MainMenu", ui);
            var helper = menu.gameObject.AddComponent<MainMenuNewGameHelper>();
            Kit.Add<MainMenuNewsletter>("MainMenuNewsletter", ui);
            MenuWindows(menu);
            Kit.Set(menu, "loadingScreenPrefab", Prefabs.LoadingScreen);
            Kit.Set(helper, "_menuTabs", new[] { "newGamePlayerName", "newGamePropertyName", "newGameTownName", "newGameRegionName" }
                .Select(f => Kit.Get<TMP_InputField>(menu, f).gameObject).ToArray());
            Kit.Array(menu, "gameModeWindows", 2);
            foreach (string f in new[] { "uiSpProfileNames", "uiMpProfileNames", "uiSpPlayerLevel", "uiSpPlayerDays", "uiMpPlayerLevel", "uiMpPlayerDays" })
                Kit.Array(menu, f, SaveSlots);
            var renderer = Kit.Get<ScriptableRendererData>(menu, "graphicsRenderer");
            renderer.rendererFeatures.Add(ScriptableObject.CreateInstance<ScriptableRendererFeature>());
            Kit.Get<Button>(menu, "_saveGameButton").gameObject.AddComponent<UiButtonAnimator>();

            var support = Kit.Add<MainMenuSupport>("MainMenuSupport");
            Character(support);

            var online = Kit.Object("Multiplayer", ui);
            online.AddComponent<PhotonView>();
            online.AddComponent<MultiplayerCore>();
            var lobby = online.AddComponent<MultiplayerLobby>();
            Kit.Set(lobby, "_jokerBehaviour", menu);
            Kit.Set(lobby, "_loadingScreenPrefab", Prefabs.LoadingScreen);

            Kit.Wire(SceneManager.GetActiveScene().GetRootGameObjects());
        }

        /// <summary>The six windows: 0 main, 1 pause, 2 profiles, 3 new game (its sub-windows), 4 continue, 5 options.</summary>
        private static void MenuWindows(MainMenu menu)
        {
            var windows = (MainMenuData[])Kit.Array(menu, "uiMenuWindows", 6);
            Kit.Array(menu, "subWindows", 3, windows[3]);
            var options = windows[5];
            Kit.Array(menu, "languagesToggle", 2, options.languageOptions);
        }

        /// <summary>The character on the menu's stage: two genders, a body and hair models, with their renderers.</summary>
        private static void Character(MainMenuSupport support)
        {
            Kit.Array(support, "characterGender", 2);
            var characters = new MainMenuCharacter[2];
            for (int i = 0; i < 2; i++)
            {
                characters[i] = support.characterGender[i].AddComponent<MainMenuCharacter>();
                Faces(characters[i], "_faceTypes");
            }
            support.characterGenderScript = characters;
            support.characterBody = new Transform[2];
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
            var faces = (FaceType[])Kit.Array(owner, field, 3);
            for (int i = 0; i < faces.Length; i++)
            {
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
            // The palette of skin and hair colours, in ColorTypes order.
            Kit.Set(players, "colorFullOptions", new[] { Color.white, new Color(1f, 0.85f, 0.4f), Color.black, new Color(0.45f, 0.3f, 0.15f),
                Color.green, Color.blue, Color.red, new Color(0.5f, 0f, 0.5f), new Color(1f, 0.6f, 0.75f) });
        }
    }
}
