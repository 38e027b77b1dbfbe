// The main menu's own jobs, run from the start as a person would, seen on the screen and in the save folder.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Multiplayer;
using MyScripts.Platforms;
using MyScripts.Utilities;
using Photon.Pun;
using Receiver;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test passes steps to Run as strings (click, type, slider, toggle, seconds, screen) and
    /// checks the text a final "screen" step yields, while Boot starts the program again so that
    /// later checks read what was kept in the save folder.
    /// </summary>
    public class MainMenuTests : StartWorld
    {
        [Fact]
        public void TheSlotListShowsEverySlotAndAnEmptyOneOffersANewGame()
        {
            // Menu window 2 is the slot list, and the loop checks every slot from 0 up to
            // Scenes.SaveSlots in both the single-player and multiplayer lists, each showing "New
            // game" because no save exists yet.
            string slots = Run("click MainMenu.OpenMenuWindow 2", "screen");
            for (int i = 0; i < Scenes.SaveSlots; i++)
            {
                Assert.Contains($"uiSpProfileNames{i}: New game", slots);
                Assert.Contains($"uiMpProfileNames{i}: New game", slots);
            }
            // Picking an empty slot opens the new-game form with an empty name field, and the
            // tuple checks that slot 1 was kept and that the mode stayed single-player.
            Assert.Contains("newGamePlayerName []", Run("click MainMenu.SelectProfileSp 1", "screen"));
            Assert.Equal((1, false), (PlayerManager.Instance.GetSaveSlotSelected, CoreManager.Instance.IsMultiplayer));
            string newGame = Run("click MainMenu.OpenMenuWindow 2", "click MainMenu.SelectProfileMp 2", "screen");
            Assert.Contains("newGamePlayerName []", newGame);
            // Once a multiplayer slot is picked, the slot list is no longer on the screen, and the
            // selection records slot 2 with multiplayer on.
            Assert.DoesNotContain("uiMpProfileNames", newGame);
            Assert.Equal((2, true), (PlayerManager.Instance.GetSaveSlotSelected, CoreManager.Instance.IsMultiplayer));
        }

        [Fact]
        public void TheNewGameFormMakesTheCharacterAndRefusesAnEmptyName()
        {
            // SubMenu_Change 1 is clicked twice to move through the form's pages, so the looks are
            // set on the second page and the infancy and game mode on the third.
            string form = Run("click MainMenu.SelectProfileSp 0", "type newGamePlayerName Ana", "type newGamePropertyName Farm",
                "type newGameTownName Port", "click MainMenu.SubMenu_Change 1", "click MainMenu.NewGame_SetGender 1",
                "click MainMenu.NewGame_SetHairType 2", "click MainMenu.NewGame_SetHairColor 3", "click MainMenu.NewGame_SetSkinColor 4",
                "click MainMenu.NewGame_SetFaceType 1", "click MainMenu.SubMenu_Change 1", "click MainMenu.NewGame_SetInfancy 1",
                "click MainMenu.NewGame_SetGameMode 1", "screen");
            Assert.Contains("infancyNameTxt: Camper survivor duo", form);
            Assert.Contains("gameModeTxt: Normal adventurer", form);
            var menu = Kit.Find<MainMenu>();
            var made = Kit.Get<CharacterData>(menu, "temporaryCharacter");
            // The private temporaryCharacter and temporaryGameMode fields are read directly, and
            // hair and skin colour are cast to int so they compare with the click arguments 3 and
            // 4.
            Assert.Equal((1, 2, 3, 4, 1, 1, GameMode.normal_adventurer),
                (made.GetGender, made.GetHairType, (int)made.GetHairColor, (int)made.GetSkinColor, made.GetFaceType, made.GetInfancy, Kit.Get<GameMode>(menu, "temporaryGameMode")));

            // The region name was never typed, so starting is refused with the error sound and no
            // player name reaches the saved player data.
            string refused = Run("click MainMenu.CampaignStart", "screen");
            Assert.Contains("newGameRegionName []", refused);
            Assert.Contains("sound: MainMenu/audioError", refused);
            Assert.True(string.IsNullOrEmpty(PlayerManager.Instance.GetSavedDataPlayer.GetPlayerDataName));
        }

        [Fact]
        public void OptionsAppliedInTheMenuAreStillSetAfterTheProgramStartsAgain()
        {
            // The changes only count after ApplyOptionsChanges, the last step here.
            Run("click MainMenu.OpenMenuWindow 5", "click MainMenu.GraphicsSetOverall -1", "click MainMenu.GraphicsSetFpsLimit 1",
                "slider fovSlider 55", "slider audioVolumeMusic -10", "click MainMenu.MiscSettingsSetShowXp 1",
                "click MainMenu.MiscSettingsHourFormat 1", "toggle languagesToggle1 on", "click MainMenu.ApplyOptionsChanges");

            // After the restart, every value shown must have come back from storage, not from the
            // menu's memory.
            Boot();
            string options = Run("click MainMenu.OpenMenuWindow 5", "screen");
            foreach (string shown in new[] { "overallText: Alto", "fpsLimitText: 30", "fovText: 55", "audioVolumeMusic <-10>",
                         "showXp: Ligado", "hourFormat: am/pm", "languagesToggle1 (on)" })
                Assert.Contains(shown, options);
            // Quality level 2 and a frame rate of 30 show the engine itself took the settings, not
            // only the labels.
            Assert.Equal((2, 30), (QualitySettings.GetQualityLevel(), Application.targetFrameRate));
        }

        [Fact]
        public void TheNewsletterSendsAValidEmailToThePublishersServer()
        {
            // The publisher's host is sent to a free local port; the first valid send fails
            // because nothing listens there yet.
            int port = RedirectToFreePort("publisher.example");
            Run("click MainMenuNewsletter.MainWindowToggle true", "toggle uiToggle on", "type uiInputEmail ana.at.example");
            // An address without "@" is refused on the form before any sending.
            Assert.Contains("uiFeedbackSendText: This email is not valid.", Run("click MainMenuNewsletter.SendEmailToSystem", "screen"));
            Run("type uiInputEmail ana@example.com");
            Assert.Contains("uiSendingText: Your email could not be sent.", Run("click MainMenuNewsletter.SendEmailToSystem", "seconds 1", "screen"));

            var forms = new ConcurrentQueue<string>();
            using (FormReceiver.Listen(port, forms.Enqueue))
                Assert.Contains("uiSendingText: Thank you for subscribing!", Run("click MainMenuNewsletter.SendEmailToSystem", "seconds 1", "screen"));
            // The server receives the hash of the address, not the address itself, and exactly one
            // form arrives.
            Assert.Equal("/soti/add.php email=" + EncryptionHandler.ComputeHash("ana@example.com"), Assert.Single(forms));
        }

        /// <summary>
        /// OnDeserialized raises Made each time a formatter builds one, so a count above zero means
        /// the object was made from the bytes.
        /// </summary>
        [Serializable]
        private sealed class NotASave
        {
            internal static int Made;
            [OnDeserialized] private void Counted(StreamingContext context) => Made++;
        }

        [Fact]
        public void ASaveFileHoldingAnotherTypeIsListedAsEmptyWithoutMakingIt()
        {
            // The slot file holds a well-formed stream whose only type is not a save type.
            using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "PlayerSp0.sav")))
                new BinaryFormatter().Serialize(file, new NotASave());
            // Made is static and shared by every run, so it is reset before the restart reads the
            // file.
            NotASave.Made = 0;
            Boot();
            Assert.Contains("uiSpProfileNames0: New game", Run("click MainMenu.OpenMenuWindow 2", "screen"));
            Assert.Equal(0, NotASave.Made);
        }

        [Fact]
        public void HostingFromTheMenuStopsAtThePlatformsOwnershipCheck()
        {
            // The slot's file is corrupted: it is listed as empty, and a new game in it can write over it.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerMp0.sav"), "not a save");
            Boot();
            Assert.Contains("uiMpProfileNames0: New game", Run("click MainMenu.OpenMenuWindow 2", "screen"));
            Run("click MainMenu.SelectProfileMp 0", "type newGamePlayerName Ana", "type newGamePropertyName Farm",
                "type newGameTownName Port", "type newGameRegionName Isle", "click MainMenu.CampaignStart", "seconds 3");

            // The copy is not owned here, so no connection starts and the lobby canvas stays
            // hidden.
            Assert.False(PlatformManager.Instance.IsOriginalCopy);
            Assert.False(PhotonNetwork.IsConnected || Kit.Find<MultiplayerCore>().IsConnecting);
            Assert.False(Kit.Get<GameObject>(Kit.Find<MultiplayerLobby>(), "_uiMainCanvas").activeSelf);
            // The host's new game was saved before the check, so its slot now shows it.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerMp0.sav")));
            // The slot list now reads the new save and shows the player's name.
            Assert.Contains("uiMpProfileNames0: Ana", Run("click MainMenu.OpenMenuWindow 2", "screen"));
        }
    }
}
