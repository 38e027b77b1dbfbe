// The inventory, item and crafting jobs, played from the start as a person does:
// walking onto things on the beach west of the farm, the Rewired actions, the HUD's buttons, props' interactions.
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Ui;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the inventory, item and crafting features end to end through the shared campaign
    /// harness. Each test starts a new game with Begin, drives it with Run's text commands and the
    /// Walk, Select, Build and Collect helpers, then checks the screen dump and the live
    /// CharacterData. Most tests end with Saved, which saves through the pause menu and rereads the
    /// profiles, so their last asserts check what reached the save rather than the running game.
    /// Wait and the spoilage test change Host.FrameSeconds and set it back to 1/30 second before
    /// later Run steps.
    /// </summary>
    public class JobsInventoryTests : CampaignWorld
    {
        /// <summary>Walks onto the things lying on the beach west of the farm, one after the other.</summary>
        private static void Walk(params string[] things)
        {
            // Ten frames pass after each goto before the next thing is approached, so one pick-up
            // is handled before the player moves on.
            foreach (string thing in things) Run("goto " + thing + " 0", "frames 10");
        }

        /// <summary>Saves from the pause menu, back to the game; answers the player as the save file holds them.</summary>
        private static CharacterData Saved()
        {
            // Saving uses the same menu clicks a player would, and BackToGame returns to play so
            // later Run steps act on the game again.
            Run("press Pause", "click MainMenu.InGameSaveGame", "click MainMenu.BackToGame");
            // Rereads the profiles so the data below comes from the written save, not the live
            // player; a change held only in memory would not show here.
            PlayerManager.Instance.LoadProfiles();
            // Profile 0 is the one the tests play on; SavedProp and the story tests' save checks
            // read the same index.
            return PlayerManager.Instance.GetTempSpSavedPlayerData[0].GetCharacterData;
        }

        /// <summary>Lets game time pass in steps of a second.</summary>
        private static void Wait(int seconds)
        {
            // At one second per frame the frame count equals game seconds: Wait(120) runs 120
            // frames and moves the clock on two minutes.
            Host.FrameSeconds = 1f;
            Host.Frames(seconds);
            // Restores the 1/30 second frame so the Run steps that follow advance time at the
            // usual rate.
            Host.FrameSeconds = 1f / 30f;
        }

        /// <summary>What the inventory grid's slots show (name and quantity), apart from the pick-up popups.</summary>
        private static string Grid() => string.Join(", ", Object.FindObjectsOfType<UiItemHandler>()
            .Where(h => h.GetComponentsInParent<Transform>().Any(t => t.name == "uiItemCreateParent"))
            .Select(h => string.Join(" ", h.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text))));

        /// <summary>
        /// Answers the player's first inventory entry with that item's data id, or null when none
        /// is held. Callers read fields straight off the result, so reading GetQuantity of an item
        /// that is gone throws rather than failing an Equal.
        /// </summary>
        private static ItemSaveData Held(CharacterData player, string nameId) =>
            player.GetItemsInventory.FirstOrDefault(i => i.GetItemDataId == Start.GameData.Item(nameId).GetItemDataId);

        /// <summary>Opens the inventory and clicks the slot that shows <paramref name="shows"/>; answers the screen.</summary>
        private static string Select(string shows) =>
            Run((GameManager.Instance.GetGameState == GameState.InventoryMode ? "frames 1" : "press Inventory"),
                "click uiItemCreateParent/UiItemHandler@" + shows + ".SelectItem false", "screen");

        /// <summary>
        /// Returns the GameManager from NewGame so tests can read its state and date directly; one
        /// second of play passes before the test's own steps.
        /// </summary>
        private static GameManager Begin()
        {
            GameManager game = NewGame();
            Run("seconds 1");
            return game;
        }

        /// <summary>
        /// Ten beach things fill the bag to its maximum of 10 with the backpack worn. The eleventh,
        /// the old letter, is refused with the over-the-head message and the cant-use sound, and it
        /// never reaches the save.
        /// </summary>
        [Fact]
        public void WalkingOverItemsPicksThemUpUntilTheBagIsFull()
        {
            Begin();
            // The backpack comes third; after it the bag shows a maximum of 10 (see the wearing
            // test), so the later items fit.
            Walk("strawHat", "shirt", "backpack", "apple", "juice", "bandage", "axe", "hammer", "wood", "stone");
            string screen = Run("screen");
            Assert.Contains("uiItemName: Stone", screen);
            // Stone in the last pop-up and no full message show that all ten pick-ups were taken.
            Assert.DoesNotContain("My bag is full.", screen);
            Walk("oldLetter");
            screen = Run("screen");
            Assert.Contains("ui3dText: My bag is full.", screen);
            Assert.Contains("sound: PlayerHud/audioItemCantUse", screen);
            screen = Run("seconds 5", "screen");
            Assert.DoesNotContain("ui3dText", screen); // the message over the head goes after a while
            Assert.DoesNotContain("uiItemName: Stone", screen); // and so does the pick-up popup
            // A second apple still goes in with the bag at 10 of 10. The bag level stays at 10 and
            // the apple count in the save reaches 4, so it stacks with the apples already held.
            Walk("apple");
            screen = Run("press Inventory", "screen");
            Assert.Contains("uiInventoryBagLevelCurrent: 10", screen);
            Assert.Contains("uiInventoryBagLevelMax: 10", screen);
            CharacterData saved = Saved();
            Assert.Null(Held(saved, "oldLetter"));
            Assert.Equal(4, Held(saved, "apple").GetQuantity);
            Assert.True(Held(saved, "backpack").IsEquippedInBody);
            Assert.Equal(4, saved.GetItemSlotsByBag);
        }

        /// <summary>
        /// The inventory's fields appear only once it is open. The start inventory fills three
        /// slots, and the details of the selected tomato seeds offer Drop but not Use.
        /// </summary>
        [Fact]
        public void TheInventoryOpensWithTheItemsAndShowsTheDetailsOfOne()
        {
            GameManager game = Begin();
            Assert.DoesNotContain("uiInventoryBagLevelCurrent", Run("screen"));
            string screen = Run("press Inventory", "screen");
            Assert.Equal(GameState.InventoryMode, game.GetGameState);
            Assert.Contains("uiInventoryBagLevelCurrent: 03", screen);
            Assert.Contains("uiInventorySubMenuTitle: All items", screen);
            Assert.Contains("uiItemName: Tomato seeds", screen);
            screen = Select("Tomato");
            Assert.Contains("ItemName: Tomato seeds", screen);
            Assert.Contains("ItemType: Material", screen);
            Assert.Contains("WorthValue: $ 10.00<color=#FF8000> ($ 50.00)</color>", screen);
            Assert.Contains("Description: Plant them in dug ground in spring or summer.", screen);
            Assert.Contains("Label: Drop", screen);
            Assert.DoesNotContain("Label: Use", screen);
            // The hour is read before and after ten seconds with the inventory open; the same hour
            // shows that game time stands still in InventoryMode.
            float hour = game.GetCurrentDate.hour;
            Run("seconds 10");
            Assert.Equal(hour, game.GetCurrentDate.hour);
            // Pressing Inventory again shuts the window and returns to Playing, which is why
            // Select presses it only when the inventory isn't already open.
            screen = Run("press Inventory", "screen");
            Assert.Equal(GameState.Playing, game.GetGameState);
            Assert.DoesNotContain("ItemName: Tomato seeds", screen);
        }

        /// <summary>
        /// The apple is refused while hunger is low and its count stays at 2. After two minutes of
        /// game time the Hungry buffer passes 5, and the same click eats one apple.
        /// </summary>
        [Fact]
        public void EatingIsRefusedUntilHungryThenTakesHungerDown()
        {
            GameManager game = Begin();
            Walk("apple");
            Select("Apple");
            string screen = Run("click PlayerHud.UseItem", "screen");
            Assert.Contains("ui3dText: I'm not hungry.", screen);
            Assert.Contains("sound: PlayerHud/audioItemCantUse", screen);
            Assert.Equal(2, Held(game.GetPlayerCharacterData, "apple").GetQuantity);
            // The inventory is closed first, because the clock stands still while it is open and
            // hunger would not rise during Wait.
            Run("seconds 1", "press Inventory");
            Wait(120);
            Assert.True(game.GetPlayerCharacterData.GetBuffersList[(int)PlayerBuffs.Hungry] > 5f);
            screen = Select("Apple");
            Assert.Contains("Label: Use", screen);
            screen = Run("click PlayerHud.UseItem", "screen");
            Assert.Contains("You feel less hungry.", screen);
            CharacterData saved = Saved();
            Assert.Equal(1, Held(saved, "apple").GetQuantity);
            // In the save, eating sets the Hungry buffer to exactly 0 rather than lowering it part
            // of the way.
            Assert.Equal(0f, saved.GetBuffersList[(int)PlayerBuffs.Hungry]);
        }

        /// <summary>
        /// Worn items sit in the equipped slots, not in the grid. Taking off the hat moves it into
        /// the grid and raises bag use to 04. Four more pick-ups then push the load above six, so
        /// taking off the backpack (equipped slot 3) is refused and the maximum stays 10.
        /// </summary>
        [Fact]
        public void ClothesAndTheBagAreWornAndTheBagStaysWhileItHoldsMoreThanSix()
        {
            GameManager game = Begin();
            Walk("strawHat", "shirt", "backpack");
            string screen = Run("press Inventory", "screen");
            Assert.Contains("uiInventoryBagLevelMax: 10", screen);
            Assert.DoesNotContain("Straw hat", Grid());
            // The last argument is the equipped slot index: slot 0 holds the hat here and slot 3
            // the backpack further down.
            screen = Run("click uiInventoryEquippedImg0/UiItemHandler.SelectEquippedItem 0", "screen");
            Assert.Contains("ItemName: Straw hat", screen);
            Assert.Contains("Label: Unequip", screen);
            screen = Run("click PlayerHud.UnequipItem", "screen");
            Assert.Contains("Straw hat +1", Grid());
            Assert.Contains("uiInventoryBagLevelCurrent: 04", screen);
            Assert.Contains("Label: Equip", Select("Straw"));
            Assert.False(Held(game.GetPlayerCharacterData, "strawHat").IsEquippedInBody);
            // Closes the inventory so Walk's gotos happen in play.
            Run("seconds 1", "press Inventory");
            Walk("apple", "juice", "bandage", "axe");
            Run("press Inventory", "click uiInventoryEquippedImg3/UiItemHandler.SelectEquippedItem 3");
            screen = Run("click PlayerHud.UnequipItem", "screen");
            Assert.Contains("sound: PlayerHud/audioItemCantUse", screen);
            Assert.Contains("uiInventoryBagLevelMax: 10", screen);
            CharacterData saved = Saved();
            Assert.True(Held(saved, "backpack").IsEquippedInBody);
            Assert.True(Held(saved, "shirt").IsEquippedInBody);
            Assert.False(Held(saved, "strawHat").IsEquippedInBody);
        }

        /// <summary>
        /// The axe picked up from the beach answers to quick slot 5 without any assigning. The
        /// apple is put on slot 1 from the inventory, which takes that slot from the watering can,
        /// so the can reads -1 in the save.
        /// </summary>
        [Fact]
        public void AQuickSlotTakesTheSelectedItemAndItsKeyPutsItInTheHands()
        {
            GameManager game = Begin();
            Walk("apple", "axe");
            Run("press Quickslot5");
            Assert.Equal(Held(game.GetPlayerCharacterData, "axe").GetUniqueSystemId, game.GetPlayerCharacterData.GetItemUniqIdEquippedOnHands);
            Select("Apple");
            // The assign click, the inventory close and the slot key are spaced a second apart
            // before the HUD is read.
            Run("click PlayerHud.QuickSlotAssign 1", "seconds 1", "press Inventory", "seconds 1", "press Quickslot1");
            Assert.Contains("uiQuickSlotsTxt1: 2", Run("screen"));
            Assert.Equal(Held(game.GetPlayerCharacterData, "apple").GetUniqueSystemId, game.GetPlayerCharacterData.GetItemUniqIdEquippedOnHands);
            CharacterData saved = Saved();
            Assert.Equal(1, Held(saved, "apple").GetQuickSlot);
            Assert.Equal(-1, Held(saved, "wateringCan").GetQuickSlot);
            Assert.Equal(Held(saved, "apple").GetUniqueSystemId, saved.GetItemUniqIdEquippedOnHands);
        }

        /// <summary>
        /// Picking up the beach wood gives 6 in the grid, and dropping 4 leaves Wood +2. Dropping
        /// $50 of $200 leaves $150. Both drops lie on the ground as items whose DropQuantity equals
        /// what was dropped.
        /// </summary>
        [Fact]
        public void DroppingLeavesItemsAndCoinsOnTheGround()
        {
            GameManager game = Begin();
            Walk("wood");
            Select("Wood");
            // The slider value is the quantity to drop, echoed in uiInventoryQtyDropSel before the
            // drop button is clicked.
            Assert.Contains("uiInventoryQtyDropSel: 4", Run("slider uiInventoryDropSlider 4", "screen"));
            string screen = Run("click PlayerHud.DropItem", "screen");
            Assert.Contains("Wood +2", Grid());
            screen = Run("click PlayerHud.DropCoinsWindowToggle true", "slider uiDropCoinsSlider 50", "screen");
            Assert.Contains("uiDropCoinsPlayer: $200", screen);
            Assert.Contains("uiDropCoinsToDrop: $50", screen);
            screen = Run("click PlayerHud.DropCoinsConfirm", "seconds 1", "screen");
            Assert.Contains("uiInventoryCoins: $150", screen);
            // Only coin and wood items are kept and then ordered by name id, so the expected array
            // lists coins before wood whatever order they spawned in.
            var dropped = Object.FindObjectsOfType<PropComponentItem>().Where(i => i.GetItemData.GetLocalizationNameId is "coins" or "wood")
                .Select(i => (i.GetItemData.GetLocalizationNameId, i.DropQuantity)).OrderBy(i => i.Item1).ToArray();
            Assert.Equal(new[] { ("coins", 50), ("wood", 4) }, dropped);
            Assert.Contains("uiQuantity: x50", screen);
            CharacterData saved = Saved();
            Assert.Equal(2, Held(saved, "wood").GetQuantity);
            Assert.Equal(150, saved.GetCoins);
        }

        /// <summary>
        /// The old letter can't be deleted: the prompt click only plays the cant-use sound. Tomato
        /// seeds get the confirmation label first, and only DeleteItemForever takes them out of the
        /// grid and the save.
        /// </summary>
        [Fact]
        public void DeletingAsksFirstAndALetterThatCantBeDroppedIsKept()
        {
            GameManager game = Begin();
            Walk("oldLetter");
            Select("letter");
            string screen = Run("click PlayerHud.DeleteItemPrompt", "screen");
            Assert.Contains("sound: PlayerHud/audioItemCantUse", screen);
            Assert.DoesNotContain("Delete this item forever?", screen);
            Select("Tomato");
            Assert.Contains("Label: Delete this item forever?", Run("click PlayerHud.DeleteItemPrompt", "screen"));
            Run("click PlayerHud.DeleteItemForever");
            Assert.DoesNotContain("Tomato seeds", Grid());
            CharacterData saved = Saved();
            Assert.Null(Held(saved, "tomatoSeeds"));
            Assert.NotNull(Held(saved, "oldLetter"));
        }

        /// <summary>
        /// The beach axe is at 40% and one repair with the hammer lifts it to 100%. A second repair
        /// on the full axe is refused. The save shows the hammer at 2 resistance left after that
        /// one repair.
        /// </summary>
        [Fact]
        public void AHammerMendsAWornAxeOnceAUse()
        {
            GameManager game = Begin();
            Walk("axe", "hammer");
            string screen = Select("Axe");
            Assert.Contains("Resistance: 40%", screen);
            Assert.Contains("Label: Repair", screen);
            Run("click PlayerHud.RepairItem");
            screen = Select("Axe");
            Assert.Contains("Resistance: 100%", screen);
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Run("click PlayerHud.RepairItem", "screen"));
            CharacterData saved = Saved();
            Assert.Equal(100f, Held(saved, "axe").GetResistanceLeft);
            Assert.Equal(2f, Held(saved, "hammer").GetResistanceLeft);
        }

        /// <summary>
        /// Ten-second frames fast-forward the calendar: FramesUntil steps up to 1000 frames, about
        /// 10000 game seconds, until the day turns.
        /// </summary>
        [Fact]
        public void FoodSpoilsDayByDayIntoOrganicTrash()
        {
            GameManager game = Begin();
            Walk("apple");
            Host.FrameSeconds = 10f;
            Assert.True(Host.FramesUntil(() => game.GetCurrentDate.day == 3, 1000));
            Host.FrameSeconds = 1f / 30f;
            // On day 3 the apple's details show one day left, ending inside the colour tag.
            Assert.Contains("1 days</color>", Select("Apple"));
            Run("seconds 1", "press Inventory");
            Host.FrameSeconds = 10f;
            Assert.True(Host.FramesUntil(() => game.GetCurrentDate.day == 4, 1000));
            Host.FrameSeconds = 1f / 30f;
            Select("Apple");
            // By day 4 the two apples have split: one spoiled into Organic trash, and one remains
            // with resistance 3 in the save.
            Assert.Contains("Apple +1", Grid());
            Assert.Contains("Organic trash +1", Grid());
            CharacterData saved = Saved();
            Assert.Equal(1, Held(saved, "apple").GetQuantity);
            Assert.Equal(3f, Held(saved, "apple").GetResistanceLeft);
            Assert.Equal(1, Held(saved, "organicTrash").GetQuantity);
        }

        /// <summary>Builds a prop from a tab of the creation menu at a spot of the building site; answers its name in the world.</summary>
        private static string Build(int tab, string shows, float x, float z)
        {
            // The tab index picks the creation menu's sub-menu (0 for the workbench and 1 for the
            // beehive below), and the handler named by shows is selected for placement.
            Run("press CreationMenu", "seconds 1", "click PlayerHud.CreationSubMenuOpen " + tab, "click UiCreationSelectHandler@" + shows + ".SelectCreation");
            // Projects the world spot, 0.2 above the ground, to screen pixels so the mouse can aim
            // the placement at it.
            Vector3 at = MyScripts.GameDesign.CameraSystem.CameraController.Instance.GetMyCamera.WorldToScreenPoint(new Vector3(x, 0.2f, z));
            // Action places the prop at the mouse, and the two UICancel/Back presses leave
            // placement and then the menu, a second apart.
            Run($"mouse {(int)at.x} {(int)at.y}", "frames 2", "press Action", "seconds 1", "press UICancel/Back", "seconds 1", "press UICancel/Back", "seconds 1");
            // Single throws when no prop, or more than one, has that clone name, so each test
            // builds one prop of a kind.
            return Object.FindObjectsOfType<InteractionHandler>().Single(p => p.name.StartsWith(shows + "(Clone)")).name;
        }

        /// <summary>Collects what a prop made (it falls by the player), then picks each piece up from the ground.</summary>
        private static void Collect(int pieces)
        {
            // Interaction takes the finished goods, and the six seconds let them fall by the
            // player.
            Run("press Interaction", "seconds 6");
            // Stops early once no Item(Clone) is left. Each round walks back to the island spawn
            // first, so the next goto is a fresh walk onto a piece.
            for (int i = 0; i < pieces && Object.FindObjectsOfType<PropComponentItem>().Any(p => p.name == "Item(Clone)"); i++)
                Run("goto PlayerIslandSpawn0 0", "frames 2", "goto Item(Clone) 0", "frames 5");
        }

        private static PropSaveData SavedProp(string name)
        {
            // Saves first so the prop data read below is what was written.
            Saved();
            // A built prop's world name ends in @ and its owned id, which matches it to its save
            // entry; Single throws unless exactly one entry matches.
            return PlayerManager.Instance.GetTempSpSavedWorldData[0].GetListOfPropsCreated.Single(p => name.EndsWith("@" + p.GetOwnedId));
        }

        /// <summary>
        /// On the first visit the hammer wants 2 of an ingredient held 0 times, and the backpack
        /// needs crafting level 3. After fetching wood and stone, asking for ten hammers caps the
        /// output at 2 and uses all the stone and four of the six wood. The two hammers come out
        /// after ten seconds, with +10 crafting XP.
        /// </summary>
        [Fact]
        public void AWorkbenchCraftsWhatItsIngredientsAndSkillAllowAndGivesItWhenDone()
        {
            GameManager game = Begin();
            string bench = Build(0, "Workbench", 6f, 20f);
            Run("goto " + bench, "seconds 1", "press Interaction", "seconds 1");
            Assert.Equal(GameState.CraftingMode, game.GetGameState);
            string screen = Run("click UiCraftingHandler@Hammer.ShowDetails", "click UiCraftingHandler@Hammer.SelectItemToCraft", "screen");
            Assert.Contains("uiCraftingMenuText: Workbench (All items)", screen);
            Assert.Contains("uiCraftingReqItemsQty0: 2 (0)", screen);
            Assert.Contains("sound: PlayerHud/audioItemCantUse", screen);
            screen = Run("seconds 1", "click UiCraftingHandler@Backpack.ShowDetails", "click UiCraftingHandler@Backpack.SelectItemToCraft", "screen");
            Assert.Contains("<color=#FF8000>Crafting [ 3 ]", screen);
            Assert.Contains("sound: PlayerHud/audioItemCantUse", screen);
            // Leaves the bench, picks up the beach wood and stone, and reopens the bench so the
            // recipes are read against the new stock.
            Run("seconds 1", "press UICancel/Back", "seconds 1", "goto wood 0", "goto stone 0", "goto " + bench, "seconds 1", "press Interaction", "seconds 1");
            screen = Run("click UiCraftingHandler@Hammer.SelectItemToCraft", "click GameManager.CraftingAdd10Items", "screen");
            Assert.Contains("uiCraftingOutputQtyTotal: 2", screen);
            Assert.Contains("Label: Not enough for that many.", screen);
            screen = Run("click GameManager.CraftingStartItem", "screen");
            Assert.Equal(GameState.Playing, game.GetGameState);
            Assert.Contains("uiQuantity: x2", screen);
            // The stone is gone and two wood remain, so the two hammers took two wood each.
            Assert.Equal((2, null), (Held(game.GetPlayerCharacterData, "wood").GetQuantity, Held(game.GetPlayerCharacterData, "stone")));
            Assert.Contains("ui3dText: It's not finished yet.", Run("seconds 1", "press Interaction", "screen"));
            // Crafting XP is read before the wait, so the +10 below is the gain across this batch.
            int xp = game.GetPlayerCharacterData.GetSkillListXp[(int)SkillType.Crafting];
            Run("seconds 10");
            Assert.Contains("uiProgressText: 100%", Run("screen"));
            Collect(2);
            Assert.Equal(2, game.GetPlayerCharacterData.GetItemsInventory.Count(i => i.GetItemDataId == Start.GameData.Item("hammer").GetItemDataId));
            Assert.Equal(xp + 10, game.GetPlayerCharacterData.GetSkillListXp[(int)SkillType.Crafting]);
            // After collection the bench's saved crafting item id is back to -1.
            Assert.Equal(-1, SavedProp(bench).GetCraftingItemId);
            Assert.Equal(2, PlayerManager.Instance.GetTempSpSavedPlayerData[0].GetCharacterData.GetItemsInventory.Count(i => i.GetItemDataId == Start.GameData.Item("hammer").GetItemDataId));
        }

        /// <summary>
        /// The beehive runs a 60-second job, and interacting early is refused. Once 61 seconds have
        /// passed, collecting gives two honey. The saved prop shows the honey job started again,
        /// with 60 seconds in total and 50 to 60 left.
        /// </summary>
        [Fact]
        public void ABeehiveGivesItsHoneyWhenItIsReadyAndStartsAgain()
        {
            GameManager game = Begin();
            string hive = Build(1, "Beehive", 9f, 20f);
            Assert.Contains("ui3dText: It's not finished yet.", Run("goto " + hive, "seconds 1", "press Interaction", "screen"));
            Wait(61);
            Collect(1);
            Assert.Equal(2, Held(game.GetPlayerCharacterData, "honey").GetQuantity);
            PropSaveData saved = SavedProp(hive);
            Assert.Equal((Start.GameData.Item("honey").GetItemDataId, 60f), (saved.GetCraftingItemId, saved.GetCraftingTotalTimer));
            Assert.InRange(saved.GetCraftingTimerLeft, 50f, 60f);
            Assert.Equal(2, Held(PlayerManager.Instance.GetTempSpSavedPlayerData[0].GetCharacterData, "honey").GetQuantity);
        }
    }
}
