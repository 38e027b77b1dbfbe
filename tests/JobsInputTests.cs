// Window keys, key remapping, gamepad prompts, cheats and multiplayer play, run from the start as a person plays.
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Ui;
using MyScripts.Multiplayer;
using Photon.Pun;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class JobsInputTests : CampaignWorld
    {
        private static GameState State => GameManager.Instance.GetGameState;
        private static bool Shown(string window) => Shown(Kit.Find<PlayerHud>(), window);
        /// <summary>
        /// This uses activeInHierarchy, so a window under an inactive parent counts as hidden.
        /// </summary>
        private static bool Shown(object owner, string window) => Kit.Get<GameObject>(owner, window).activeInHierarchy;

        /// <summary>A key pressed, then a pause past the game's half-second input guard.</summary>
        private static string Press(string action) => Run("press " + action, "frames 20", "screen");

        /// <summary>
        /// Enumerable.First throws if the screen has no hour line, so a hidden HUD fails the test
        /// here.
        /// </summary>
        private static string Hour(string screen) => screen.Split('\n').First(l => l.StartsWith("uiHourTxt: "));

        [Fact]
        public void EachWindowKeyOpensItsWindowTheSameKeyOrBackClosesItAndPauseStopsTheClock()
        {
            NewGame();
            Run("seconds 1");
            // What a window lists (its rows, a line of it) shows while it is open, and only then.
            foreach ((string key, GameState state, string window, string row) in new[] { ("Quests", GameState.QuestsMode, "uiQuestsWindow", "uiQuestName: A new life"),
                ("Stats", GameState.StatsMode, "uiStatsWindow", "playerName: Ana"), ("Inventory", GameState.InventoryMode, "uiInventoryWindow", "uiInventoryBagLevelCurrent"),
                ("Skills", GameState.SkillsMode, "uiSkillsWindow", "skillXpProgress0: "), ("Messages", GameState.MessagesMode, "uiMessagesWindow", null),
                ("Map", GameState.MapMode, "uiMapWindow", null), ("Calendar", GameState.CalendarMode, "uiCalendarWindow", "uiDayText: 30"),
                ("Diary", GameState.DiaryMode, "uiDiaryWindow", null), ("Relationships", GameState.RelationshipMode, "uiRelationshipsWindow", "uiNpcName: Elder"),
                ("Finance", GameState.FinanceMode, "uiFinanceWindow", "CoinsLeft: 200"), ("StaffWindow", GameState.StaffWindowMode, "_uiStaffWindow", null) })
            {
                string open = Press(key);
                Assert.Equal((state, true), (State, Shown(window)));
                string closed = Press(key); // the same key closes it (StaffWindow too, not jumping to the catalogue)
                Assert.Equal((GameState.Playing, false), (State, Shown(window)));
                // A null row means no line of that window is checked, only its state and
                // visibility.
                if (row != null) Assert.Equal((true, false), (open.Contains(row), closed.Contains(row)));
            }
            // The catalogue has no key: its HUD tab opens it, Back closes it.
            Assert.Contains("uiCataloguePagesCount: 1 / 2", Run("click PlayerHud.PlayerMenusToggle 11", "frames 20", "screen"));
            Assert.Equal((GameState.CatalogueWindow, true), (State, Shown("_uiCatalogueWindow")));
            Assert.DoesNotContain("uiCataloguePagesCount", Press("UICancel/Back"));
            Assert.Equal(GameState.Playing, State);
            // From one window straight to another; Back closes; the in-game menu key opens the last one again.
            Press("Stats");
            string stats = Press("Inventory");
            Assert.Equal((GameState.InventoryMode, false), (State, Shown("uiStatsWindow")));
            Assert.DoesNotContain("playerName: Ana", stats);
            Press("UICancel/Back");
            Assert.Equal((GameState.Playing, false), (State, Shown("uiPlayerMenusWindow")));
            Press("IngameMenu");
            Assert.Equal(GameState.InventoryMode, State);
            // The same key closes the reopened window again; the Stats presses below then open and
            // close it, so Pause starts from Playing.
            Press("IngameMenu");
            Assert.Contains("playerName: Ana", Press("Stats"));
            Press("Stats");

            // Pause: the pause menu, and the clock on the HUD stands still until it closes.
            string hour = Hour(Press("Pause"));
            Assert.Equal(GameState.InGamePaused, State);
            Assert.True(Kit.Get<MainMenuData[]>(Kit.Find<MainMenu>(), "uiMenuWindows")[1].mainWindow.activeInHierarchy);
            // The test relies on five seconds being enough to change the HUD hour, so an unchanged
            // hour means the clock was stopped.
            Assert.Equal(hour, Hour(Run("seconds 5", "screen")));
            Press("Pause");
            Assert.Equal(GameState.Playing, State);
            Assert.NotEqual(hour, Hour(Run("seconds 5", "screen")));
        }

        [Fact]
        public void CheatsStayLockedUntilGJLIsHeldFiveSecondsThenTheFKeysAndDebugWindowWork()
        {
            GameManager game = NewGame();
            Run("seconds 1", "key F1");
            // Locked: F1 shows only the core log panel, the debug window stays shut and its toggle out of reach.
            Assert.Equal((GameState.Playing, false, true), (State, Shown(game, "debugUiWindow"), CoreManager.Instance.GetUiDebugCoreMsgs.activeSelf));
            // While the cheats are locked, the toggle can't be reached, so any attempt to use it
            // must throw.
            Assert.ThrowsAny<System.Exception>(() => Run("toggle debugToggle on"));
            // The first hold is too short, so the cheats stay locked; only the longer hold below
            // unlocks them.
            Run("key F1", "key G+J+L 60");
            Assert.False(CoreManager.Instance.IsCheatEnabled);
            Assert.Contains("CHEATS ENABLED!", Logged("key G+J+L 160"));
            Assert.True(CoreManager.Instance.IsCheatEnabled);

            // Unlocked: F1 opens the debug window (DebugMode) with the item ids; its fields and buttons do what they say.
            Assert.Contains("<color=yellow>3</color>-tomato", Run("key F1", "screen"));
            Assert.Equal((GameState.DebugMode, true), (State, Shown(game, "debugUiWindow")));
            // Item id 999 is refused with a log line, while the 500 coins typed before it are
            // still given.
            Assert.Contains("GameManager: Wrong ITEM ID", Logged("toggle debugToggle on", "type debugCoinsInput 500", "click GameManager.DebugGiveCoins",
                "type debugItemInput 999", "type debugItemQtyInput 1", "click GameManager.DebugCreateItem"));
            // The wait gives the item time to drop and maybe be picked up, hence the two outcomes
            // accepted below.
            Run("type debugItemInput 3", "type debugItemQtyInput 2", "click GameManager.DebugCreateItem", "seconds 3");
            // Two tomatoes at the player's feet (or already picked up).
            Assert.True(Object.FindObjectsOfType<PropComponentItem>().Any(i => i.GetItemData == GameData.Item("tomato") && i.DropQuantity == 2)
                || game.GetPlayerCharacterData.GetItemsInventory.Any(i => i.GetItemDataId == GameData.Item("tomato").GetItemDataId && i.GetQuantity == 2));
            // These three F keys together cause the Foraging level, the doubled time scale and the
            // next day checked below.
            Run("type debugSkillIdInput 2", "key F6", "key F2", "key F9");
            Assert.Equal(1, game.GetPlayerCharacterData.GetSkillListLevel[(int)SkillType.Foraging]); // 50 XP: the first level
            Assert.Equal(2f, Time.timeScale);
            // F1 closes the window; the HUD shows the coins and the next day, F7 frees the camera from the player.
            string hud = Run("key F1", "screen");
            Assert.Equal((GameState.Playing, false), (State, Shown(game, "debugUiWindow")));
            // 700 is the 200 coins a new game starts with (the Finance window's "CoinsLeft: 200")
            // plus the 500 given through the debug field.
            Assert.Contains("uiCoinsTxt: $700", hud);
            Assert.Contains("uiDateTxt: 01/02", hud); // month/day
            // F7 toggles, so a second press gives control back.
            Run("key F7");
            Assert.False(game.GetLocalPlayerController.IsControllable);
            Run("key F7");
            Assert.True(game.GetLocalPlayerController.IsControllable);
            // F11 hides the HUD and shows it again.
            Assert.DoesNotContain("uiCoinsTxt", Run("key F11", "screen"));
            Assert.Contains("uiCoinsTxt: $700", Run("key F11", "screen"));
        }

        [Fact]
        public void RemappingAKeyInTheOptionsMovesTheActionRefusesATakenKeyTimesOutAndRestoresDefaults()
        {
            NewGame();
            // The same path opens the key bindings page again after the game.
            Run("seconds 1", "press Pause", "click MainMenu.OpenMenuWindow 5");
            Assert.Contains("InventoryKey: I", Run("screen"));
            // The row's button starts the mapper; the next key pressed becomes the binding.
            Assert.Contains("InventoryKey: V", Run("click KeyBindingsComponent@Inventory.OnClick", "frames 10", "key V", "frames 5", "screen"));
            // A key bound to another action: the mapper's conflict answer, the binding stays.
            Assert.Contains("OnConflictFound Interaction", Logged("click KeyBindingsComponent@Quests.OnClick", "frames 10", "key E", "frames 5"));
            Assert.Contains("QuestsKey: Q", Run("screen"));
            // Nothing pressed for five seconds: timed out, the binding stays.
            Assert.Contains("OnTimedOut", Logged("click KeyBindingsComponent@Map.OnClick", "seconds 6"));
            Assert.Contains("MapKey: Tab", Run("screen"));
            // Back in the game the new key opens the inventory and the old one doesn't.
            Run("click MainMenu.BackToGame", "frames 20", "key I", "frames 20");
            Assert.Equal(GameState.Playing, State);
            Run("key V", "frames 20");
            Assert.Equal(GameState.InventoryMode, State);
            // V closes the inventory first, so Pause is pressed from Playing.
            Run("key V", "frames 20", "press Pause", "click MainMenu.OpenMenuWindow 5");
            Assert.Contains("InventoryKey: I", Run("click KeyboardKeyBindings.RestoreDefaults", "screen"));
            Run("click MainMenu.BackToGame", "frames 20", "key I", "frames 20");
            Assert.Equal(GameState.InventoryMode, State);
        }

        [Fact]
        public void PromptsFollowTheControllerUsedLastAndThePadMovesTheSelectionThroughTheWindows()
        {
            NewGame();
            Assert.Contains("InteractionKeyText: <sprite name=\"101\">", Run("seconds 1", "screen")); // E
            // The finally block presses a key even when a pad assertion fails, so the game isn't
            // left reading the gamepad afterwards.
            try
            {
                // A press on the gamepad: its prompts, no cursor; the game knows a pad is in use.
                string pad = Run("pad A", "frames 5", "screen");
                Assert.Contains("InteractionPadText: <sprite name=\"xbox_a\">", pad);
                Assert.DoesNotContain("InteractionKeyText", pad);
                Assert.True(CoreManager.Instance.GetGamePadActive);
                Assert.False(Cursor.visible);
                // Back opens the last window (the inventory) with its first slot selected; RB steps to the next tab, B closes.
                Assert.Contains("selected: UiItemHandler", Run("pad Back", "frames 20", "screen"));
                Assert.Equal(GameState.InventoryMode, State);
                Assert.Contains("selected: uiSkillsTab", Run("pad RB", "frames 20", "screen"));
                Assert.Equal((GameState.SkillsMode, true), (State, Shown("uiSkillsWindow")));
                Run("pad B", "frames 20");
                Assert.Equal(GameState.Playing, State);
                // Outside the windows B, X and Y do nothing amiss; Start pauses with the resume button selected, B (or A) resumes: the clock runs again.
                Assert.DoesNotContain("Exception", Logged("pad B", "frames 20", "pad X", "frames 20", "pad Y", "frames 20"));
                string hour = Hour(Run("pad Start", "frames 20", "screen"));
                Assert.Equal(GameState.InGamePaused, State);
                // The wait is there before checking which button is selected.
                Assert.Contains("selected: BackToGameButton", Run("seconds 3", "screen"));
                Run("pad B", "frames 20");
                Assert.Equal(GameState.Playing, State);
                Assert.NotEqual(hour, Hour(Run("seconds 5", "screen")));
                // Paused again, A presses the selected resume button.
                Run("pad Start", "frames 20");
                Assert.Equal(GameState.InGamePaused, State);
                Run("pad A", "frames 20");
                Assert.Equal(GameState.Playing, State);
            }
            finally
            {
                // A key press: the keyboard's prompts again.
                Assert.Contains("InteractionKeyText: <sprite name=\"101\">", Run("key E", "frames 5", "screen"));
            }
            // The key press in finally turns the pad flag off again.
            Assert.False(CoreManager.Instance.GetGamePadActive);
        }
    }
}
