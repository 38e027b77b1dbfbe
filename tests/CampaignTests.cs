// The campaign from the start: new game, the profiles it leaves, save and continue, time, bug report, deleting.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using Receiver;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CampaignTests : CampaignWorld
    {
        private static string SaveAndExitToMenu()
        {
            Run("press Pause", "click MainMenu.InGameSaveGame", "click MainMenu.ExitToMainMenuConfirm", "seconds 3");
            return Run("click MainMenu.OpenMenuWindow 2", "screen");
        }

        [Fact]
        public void ANewGameReachesTheIslandWithThePlayersNameItemsAndDate()
        {
            GameManager game = NewGame("Ana");
            string hud = Run("screen");
            Assert.Contains("== Map-Global", hud);
            Assert.Contains("uiCoinsTxt: $200", hud);
            Assert.Contains("uiDateTxt: 01/01", hud);
            Assert.Equal("Ana", game.GetSavedDataPlayer.GetCharacterData.GetCharacterName);
            Assert.Equal(new[] { ("wateringCan", 1), ("shovel", 1), ("tomatoSeeds", 5) },
                game.GetPlayerCharacterData.GetItemsInventory.Select(i => (Start.GameData.Items[i.GetItemDataId].GetLocalizationNameId, i.GetQuantity)).ToArray());
        }

        [Fact]
        public void TheSavedSlotIsListedNowAndAfterTheProgramStartsAgain()
        {
            NewGame("Ana");
            // A butterfly caught in the net: a collected item, which the menu's achievements read back against the item list.
            Run("seconds 8", "goto bugNet 0", "seconds 0.5", "press Quickslot4", "frames 3", "goto ButterflyMeadow 8");
            Assert.True(Host.FramesUntil(() => GameObject.Find("Insect_butterfly(Clone)") != null, 900));
            Run("goto Insect_butterfly(Clone)", "press Action 3", "seconds 4", "goto Item(Clone) 0", "seconds 1");
            Assert.DoesNotContain("Exception", Logged(() =>
            {
                Assert.Contains("uiSpProfileNames0: Ana", SaveAndExitToMenu());
                Boot();
            }));
            string slots = Run("click MainMenu.OpenMenuWindow 2", "screen");
            Assert.Contains("uiSpProfileNames0: Ana", slots);
            Assert.Contains("uiSpPlayerLevel0: 1", slots);
            string chosen = Run("click MainMenu.SelectProfileSp 0", "screen");
            foreach (string shown in new[] { "uiSavedPlayerName: Ana", "uiSavedNamesData: Farm, Town, Region", "uiSavedGameModeTxt: Easy explorer", "uiSavedDate: Year 1, Month 1, Day 1" })
                Assert.Contains(shown, chosen);
        }

        [Fact]
        public void ContinuingLoadsTheSameWorldAndPlayerBack()
        {
            GameManager game = NewGame("Ana");
            game.PlayerAddOrRemoveCoins(-50, FinanceTransaction.DebitMisc);
            float hour = game.GetCurrentDate.hour;
            SaveAndExitToMenu();
            Run("click MainMenu.SelectProfileSp 0", "click MainMenu.ContinueSavedGame");
            Assert.True(Host.FramesUntil(() => GameManager.Instance != null && GameManager.Instance != game && GameManager.Instance.GetGameState == GameState.Playing, 5000));
            GameManager loaded = GameManager.Instance;
            Assert.Equal("Ana", loaded.GetPlayerCharacterData.GetCharacterName);
            Assert.Equal(150, loaded.GetPlayerCharacterData.GetCoins);
            Assert.Equal(3, loaded.GetPlayerCharacterData.GetItemsInventory.Count);
            Assert.Equal((1, 1, 1), (loaded.GetCurrentDate.year, loaded.GetCurrentDate.month, loaded.GetCurrentDate.day));
            Assert.True(loaded.GetCurrentDate.hour >= hour);
            Assert.Contains("uiCoinsTxt: $150", Run("screen"));
        }

        [Fact]
        public void TimePassesIntoTheNextDayAndStandsStillWhilePaused()
        {
            GameManager game = NewGame();
            Run("press Pause");
            float paused = game.GetCurrentDate.hour;
            Run("seconds 20");
            Assert.Equal(paused, game.GetCurrentDate.hour);
            Run("click MainMenu.BackToGame");
            Host.FrameSeconds = 1f;
            Assert.True(Host.FramesUntil(() => game.GetCurrentDate.day == 2, 3000));
            Host.FrameSeconds = 1f / 30f;
            Assert.Contains("uiDateTxt: 01/02", Run("screen"));
        }

        [Fact]
        public void ABugReportGoesWithItsScreenshotAndLogToTheBugServer()
        {
            NewGame();
            int port = RedirectToFreePort("bugs.example");
            Assert.DoesNotContain("titleField", Run("screen")); // the form is in the pause window
            Run("press Pause", "type titleField Crops", "type descriptionField The tomatoes vanish at night");
            Assert.Contains("feedbackField: The report could not be sent.", Run("click BugReportHandler.TryToSendReport", "seconds 3", "screen"));
            var forms = new ConcurrentQueue<string>();
            using (FormReceiver.Listen(port, forms.Enqueue))
                Assert.Contains("feedbackField: Thank you! Your report was sent.", Run("click BugReportHandler.TryToSendReport", "seconds 3", "screen"));
            string form = Assert.Single(forms);
            Assert.StartsWith("/input/ title=Crops description=The tomatoes vanish at night image=bugImage.jpg(", form);
            Assert.Contains("logFile=log.txt(", form);
        }

        [Fact]
        public void DeletingAProfileEmptiesItsSlotAndRemovesItsFiles()
        {
            NewGame("Ana");
            SaveAndExitToMenu();
            Run("click MainMenu.SelectProfileSp 0", "click MainMenu.DeleteProfileCheck", "click MainMenu.DeleteProfileCancel");
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerSp0.sav")));
            Run("click MainMenu.SelectProfileSp 0", "click MainMenu.DeleteProfileCheck", "click MainMenu.DeleteProfileConfirm");
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerSp0.sav")));
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "WorldSp0.sav")));
            Assert.Contains("uiSpProfileNames0: New game", Run("screen"));
        }
    }
}
