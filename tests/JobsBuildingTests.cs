// Building, storage, shop, trade, bank, museum, house and wardrobe jobs, played from the start on Map-Global.
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.GameLogic;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test drives a fresh campaign only through Run command strings and frame waits. Its
    /// asserts read live GameManager state, the "screen" dump's lines such as "name: value" and
    /// "sound: ...", and, through SavedWorld, the world as reloaded from the save file.
    /// </summary>
    public class JobsBuildingTests : CampaignWorld
    {
        /// <summary>
        /// A new game holds 200 coins, and the four planks come on top. A wooden chest takes 50
        /// coins and 2 planks, so from here exactly two chests can be built: 200 → 150 → 100 coins
        /// and 4 → 2 → 0 planks.
        /// </summary>
        private static GameManager Begin()
        {
            GameManager game = NewGame();
            Run("seconds 1", "goto plank 0", "seconds 1"); // the four planks at the building site's edge
            return game;
        }

        /// <summary>
        /// Read through GameManager.Instance on each use, so it always shows the running game's
        /// character and never a copy.
        /// </summary>
        private static int Coins => GameManager.Instance.GetPlayerCharacterData.GetCoins;

        /// <summary>
        /// Sums the quantity of every inventory entry with that item's data id, so an item that is
        /// not held gives 0 and split entries are added together.
        /// </summary>
        private static int Held(string nameId) =>
            GameManager.Instance.GetPlayerCharacterData.GetItemsInventory.Where(i => i.GetItemDataId == GameData.Item(nameId).GetItemDataId).Sum(i => i.GetQuantity);

        /// <summary>Moves the mouse onto a spot of the building site (as the camera shows it).</summary>
        private static void Aim(float x, float z)
        {
            // The spot is taken at a height of 0.2, the same y the saved chests have. The screen
            // point is cut to whole pixels, so a prop lands near (x, z) and not exactly on it,
            // which is why the tests compare rounded x and z.
            Vector3 at = CameraController.Instance.GetMyCamera.WorldToScreenPoint(new Vector3(x, 0.2f, z));
            Run($"mouse {(int)at.x} {(int)at.y}", "frames 2");
        }

        /// <summary>
        /// Counts every storage prop in the scene. The tests expect none before the first build,
        /// since Assert.Single passes after one chest.
        /// </summary>
        private static InteractionHandler[] Chests => Object.FindObjectsOfType<PropComponentStorage>().Select(c => c.GetComponent<InteractionHandler>()).ToArray();

        /// <summary>Opens the creation menu's Essentials and picks the wooden chest (answers the screen).</summary>
        private static string PickChest() =>
            Run("press CreationMenu", "seconds 1", "click PlayerHud.CreationSubMenuOpen 7", "click UiCreationSelectHandler@chest.SelectCreation", "screen");

        /// <summary>
        /// The first UICancel/Back leaves placing for the creation menu, and the second closes the
        /// menu. The rebase test shows that a single placement ends in Playing only after both
        /// presses.
        /// </summary>
        private static void BuildChest(float x, float z)
        {
            PickChest();
            Aim(x, z);
            Run("press Action", "seconds 1", "press UICancel/Back", "seconds 1", "press UICancel/Back", "seconds 1");
        }

        /// <summary>Saves from the pause menu, back to the game; answers the world as the save file holds it.</summary>
        private static SaveDataWorld SavedWorld()
        {
            // Saving and then LoadProfiles re-reads the profiles, so slot 0's world is what the
            // file holds and not the live SaveDataWorld.
            Run("press Pause", "click MainMenu.InGameSaveGame", "click MainMenu.BackToGame");
            PlayerManager.Instance.LoadProfiles();
            return PlayerManager.Instance.GetTempSpSavedWorldData[0];
        }

        /// <summary>
        /// Single fails when the save holds more than one chest, so it is only used after a single
        /// chest has been built.
        /// </summary>
        private static PropSaveData SavedChest(SaveDataWorld world) => world.GetListOfPropsCreated.Single(p => p.GetPrefabId == Prefabs.ChestData.GetPropIdLinked);

        [Fact]
        public void BuildingAChestPaysItsCoinsAndPlanksAndRefusesWhatCantBeBuilt()
        {
            GameManager game = Begin();
            Run("press CreationMenu", "seconds 1");
            // The stall's details show its price, $250, more than the 200 coins a new game starts
            // with.
            Assert.Contains("$250", Run("click PlayerHud.CreationSubMenuOpen 4", "click UiCreationSelectHandler@stall.ShowDetails", "screen"));
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Run("click UiCreationSelectHandler@stall.SelectCreation", "screen")); // 200 coins: too few
            // A refused pick stays in the menu and never enters CreationBuild.
            Assert.Equal(GameState.CreationMode, game.GetGameState);
            Assert.Contains("uiCreationReqItemsName0: Plank", Run("click PlayerHud.CreationSubMenuOpen 7", "click UiCreationSelectHandler@chest.ShowDetails", "screen")); // what the chest takes
            Run("click UiCreationSelectHandler@chest.SelectCreation");
            Assert.Equal(GameState.CreationBuild, game.GetGameState);
            Aim(6f, 20f);
            // RotateObjects before placing turns the chest a quarter turn. Assert.Equal with
            // precision 1 compares the yaw rounded to one decimal.
            Run("press RotateObjects", "press Action", "seconds 1");
            InteractionHandler chest = Assert.Single(Chests);
            Assert.Equal(90f, chest.transform.rotation.eulerAngles.y, 1);
            // One chest paid: 200 − 50 = 150 coins and 4 − 2 = 2 planks.
            Assert.Equal((150, 2), (Coins, Held("plank")));
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Run("press Action", "screen")); // on the chest just built
            // The refused press on the chest builds nothing more.
            Assert.Single(Chests);
            Aim(9f, 21f);
            Run("press Action", "seconds 1");
            // The second chest: 150 − 50 = 100 coins and 2 − 2 = 0 planks, with two chests
            // standing. Without planks the game drops back from placing to the menu.
            Assert.Equal((100, 0, 2), (Coins, Held("plank"), Chests.Length));
            Assert.Equal(GameState.CreationMode, game.GetGameState); // no planks for a third
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Run("click UiCreationSelectHandler@chest.SelectCreation", "screen"));
            Assert.Equal(GameState.CreationMode, game.GetGameState);

            Run("press CreationMenu", "seconds 1");
            // The saved chests are compared in order with the two aimed spots, so the save must
            // keep them in build order.
            var saved = SavedWorld().GetListOfPropsCreated.Where(p => p.GetPrefabId == Prefabs.ChestData.GetPropIdLinked).ToList();
            Assert.Equal(new[] { new Vector3(6f, 0.2f, 20f), new Vector3(9f, 0.2f, 21f) }.Select(v => (Mathf.Round(v.x), Mathf.Round(v.z))),
                saved.Select(p => (Mathf.Round(p.GetPosition().x), Mathf.Round(p.GetPosition().z))));
        }

        [Fact]
        public void RebasingAChestAndTheHouseMovesThemForFree()
        {
            GameManager game = Begin();
            BuildChest(6f, 20f);
            InteractionHandler chest = Chests.Single();
            // RebaseObj on a prop already standing puts it back into placing mode, the same
            // CreationBuild a new build uses.
            Run("goto " + chest.name, "seconds 1", "press RebaseObj", "frames 2");
            Assert.Equal(GameState.CreationBuild, game.GetGameState);
            Aim(8f, 22f);
            Run("press Action", "seconds 1");
            // The chest itself moved: the same object now stands at the new spot, and no second
            // chest was made.
            Assert.Equal((8f, 22f), (Mathf.Round(chest.transform.position.x), Mathf.Round(chest.transform.position.z)));
            Run("goto PlayerHouse", "seconds 1", "press RebaseObj", "frames 2");
            Assert.Equal(GameState.CreationBuild, game.GetGameState);
            Aim(20f, 20f);
            Run("press Action", "seconds 1");
            // Placing the rebased house ends in Playing with no menu to close, unlike a new build.
            Assert.Equal(GameState.Playing, game.GetGameState);
            // Still the numbers after one chest, so neither move cost coins or planks.
            Assert.Equal((150, 2), (Coins, Held("plank")));
            // The day's letter goes along to the mailbox by the house's door.
            Vector3 letter = Object.FindObjectsOfType<InteractionHandler>().Single(h => h.name.StartsWith("Letter")).transform.position;
            Assert.Equal((16f, 15f), (Mathf.Round(letter.x), Mathf.Round(letter.z)));
            SaveDataWorld world = SavedWorld();
            Vector3 saved = SavedChest(world).GetPosition(), house = world.GetHousePosition;
            // Both moves are saved: the chest in the props list, the house in its own position
            // field.
            Assert.Equal((8f, 22f, 20f, 20f), (Mathf.Round(saved.x), Mathf.Round(saved.z), Mathf.Round(house.x), Mathf.Round(house.z)));
        }

        [Fact]
        public void AChestTakesAndGivesItemsKeepsItsNameAndIsSaved()
        {
            GameManager game = Begin();
            BuildChest(6f, 20f);
            Run("goto " + Chests.Single().name, "seconds 1", "press Interaction", "frames 3");
            Assert.Equal(GameState.CheckingStorage, game.GetGameState);
            // Three of the start's five tomato seeds go into the chest, which is now at bag level
            // 01.
            string screen = Run("click uiStorageInventoryParent/UiItemHandler@seeds.SelectItem false", "slider uiStorageSlider 3",
                "click PlayerHud.StorageAddToChest false", "screen");
            Assert.Contains("uiStorageChestBagLevelCurrent: 01", screen);
            Run("click uiStorageChestParent/UiItemHandler@seeds.SelectItem false", "slider uiStorageSlider 1", "click PlayerHud.StorageAddToInventory false");
            // One seed comes back: 5 − 3 + 1 = 3 held, 2 left in the chest.
            Assert.Equal(3, Held("tomatoSeeds"));
            // Confirming a rename with nothing typed is refused with the can't-use sound.
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Run("click PlayerHud.Storage_EditName true", "click PlayerHud.Storage_ChangeName", "screen"));
            Assert.Contains("uiStorageTitleText: Seeds", Run("click PlayerHud.Storage_EditName true", "type uiStorageEditChestInput Seeds",
                "click PlayerHud.Storage_ChangeName", "screen"));
            Assert.DoesNotContain("uiStorage", Run("press Interaction", "frames 3", "screen")); // closed, the storage window shows nothing of it
            Assert.Equal(GameState.Playing, game.GetGameState);

            PropSaveData saved = SavedChest(SavedWorld());
            Assert.Equal("Seeds", saved.GetCustomName);
            // The save keeps the new name and a single stack of 2 seeds.
            Assert.Equal((GameData.Item("tomatoSeeds").GetItemDataId, 2), (saved.GetStorageItemList.Single().GetItemDataId, saved.GetStorageItemList.Single().GetQuantity));
        }

        [Fact]
        public void TheAtmKeepsDepositsPaysDailyInterestAndGivesNoMoreThanHeld()
        {
            GameManager game = NewGame();
            Run("goto Atm", "seconds 1", "press Interaction", "frames 3");
            Assert.Equal(GameState.BankingWindow, game.GetGameState);
            // The deposit slider is capped at the coins held: asking 999 shows 200.
            Assert.Contains("uiBankingSlider <200>", Run("click PlayerHud.Banking_CheckMode 0", "slider uiBankingSlider 999", "screen")); // no more than the 200 held
            string screen = Run("slider uiBankingSlider 120", "click PlayerHud.Banking_ConfirmTransaction", "screen");
            Assert.Contains("uiBankingStoredCoins: $ 120.00", screen);
            Assert.Contains("uiBankingInterest: 1.50 %", screen);
            // 200 − 120 = 80 coins are left in hand.
            Assert.Equal(80, Coins);
            // Sleeps in the bed until the next day (the wake-up window's button gets up).
            Run("click GameManager.Banking_Close");
            // One 12-hour sleep may not cross midnight from the hour the game starts, so the
            // player sleeps again until the date moves past day 1.
            while (game.GetCurrentDate.day == 1)
            {
                Run("goto Bed", "seconds 1", "press Interaction", "seconds 1", "slider uiSleepingSlider 12", "click PlayerHud.SleepingHoursConfirm");
                // Sleeping runs frames until the wake-up window shows, at most 5000 frames, and
                // the assert fails otherwise.
                Assert.True(Host.FramesUntil(() => Kit.Get<GameObject>(game.GetPlayerHud, "uiSleepingWokeUpWindow").activeSelf, 5000));
                Run("click PlayerHud.SleepingHoursCancel", "seconds 1");
            }
            Run("goto Atm", "seconds 1", "press Interaction", "frames 3");
            Assert.Contains("uiBankingStoredCoins: $ 122.00", Run("screen")); // 120 + 1.5%
            // In withdraw mode the slider is capped at the 122 stored.
            Assert.Contains("uiBankingSlider <122>", Run("click PlayerHud.Banking_CheckMode 1", "slider uiBankingSlider 500", "screen"));
            Run("slider uiBankingSlider 100", "click PlayerHud.Banking_ConfirmTransaction", "click GameManager.Banking_Close");
            // 100 withdrawn: 80 + 100 = 180 in hand, 122 − 100 = 22 left in the bank.
            Assert.Equal((180, 22), (Coins, game.GetSavedDataPlayer.GetBankCoinsDeposited));
        }

        [Fact]
        public void APedestalTakesItsItemAndTheCatalogueShowsIt()
        {
            GameManager game = NewGame();
            // Menu 11 is the catalogue. Before any donation it shows no fossil.
            Run("click PlayerHud.PlayerMenusToggle 11", "click UiCatalogueHandler.SelectItem");
            Assert.DoesNotContain("uiCatalogueItemName: Fossil", Run("screen"));
            Run("press UICancel/Back", "seconds 1", "goto Pedestal_0", "seconds 1", "press Interaction", "seconds 1");
            // Without the item, the pedestal only answers with a line and opens no window.
            Assert.Contains("I don't have this item", Run("screen"));
            // Walking onto the fossil picks it up, so this time the interaction opens
            // PedestalWindow.
            Run("goto fossil 0", "seconds 1", "goto Pedestal_0", "seconds 1", "press Interaction", "frames 3");
            Assert.Equal(GameState.PedestalWindow, game.GetGameState);
            Run("click PlayerHud.PedestalConfirmFinish", "frames 3");
            // Confirming takes the fossil out of the inventory and saves its data id on pedestal
            // 0.
            Assert.Equal((0, GameData.Item("fossil").GetItemDataId), (Held("fossil"), game.Pedestal_GetSavedItemFromId(0)));
            Assert.Contains("uiCatalogueItemName: Fossil", Run("click PlayerHud.PlayerMenusToggle 11", "click UiCatalogueHandler.SelectItem", "screen"));
        }

        [Fact]
        public void TheHouseUpgradesOnlyWithEnoughCoins()
        {
            GameManager game = NewGame();
            Run("goto HouseUpgradeBoard", "seconds 1", "press Interaction", "frames 3");
            Assert.Equal(GameState.HouseUpgradeWindow, game.GetGameState);
            // With 200 coins the purchase does nothing: the level stays 0 and the window still
            // shows the $1500 cost.
            string screen = Run("click PlayerHouseManager.UiBuyHouseUpgrade", "screen");
            Assert.Contains("uiCostsText: $1500", screen);
            Assert.Contains("uiPlayerCoinsText: $200", screen);
            Assert.Equal((0, 200), (game.GetSavedDataWorld.GetHouseLevel, Coins));
            // Walking onto the coin purse adds 2000 coins, so the board then shows 200 + 2000 =
            // $2200.
            Run("click PlayerHouseManager.UiCloseUpgradeWindow", "goto coinPurse 0", "seconds 1");
            Run("goto HouseUpgradeBoard", "seconds 1", "press Interaction", "frames 3");
            Assert.Contains("uiPlayerCoinsText: $2200", Run("screen"));
            Run("click PlayerHouseManager.UiBuyHouseUpgrade");
            // 2200 − 1500 = 700 left, house level 1, and a successful purchase closes the window
            // back to Playing.
            Assert.Equal((1, 700, GameState.Playing), (game.GetSavedDataWorld.GetHouseLevel, Coins, game.GetGameState));
            // Reopened, the board shows the next level's cost.
            Assert.Contains("uiCostsText: $4000", Run("seconds 1", "press Interaction", "frames 3", "screen")); // the next level's
        }

        [Fact]
        public void TheWardrobeChangesTheLookOfTheSavedCharacter()
        {
            GameManager game = NewGame();
            Run("goto Wardrobe", "seconds 1", "press Interaction", "frames 3");
            Assert.Equal(GameState.WardrobeChecking, game.GetGameState);
            // The wardrobe uses MainMenu's new-game look setters, and
            // GameManager.WardRobe_ApplyChanges writes them into the character.
            Run("click MainMenu.NewGame_SetGender 1", "click MainMenu.NewGame_SetHairType 2", "click MainMenu.NewGame_SetHairColor 3",
                "click MainMenu.NewGame_SetSkinColor 2", "click MainMenu.NewGame_SetFaceType 1", "click GameManager.WardRobe_ApplyChanges");
            Assert.Equal(GameState.Playing, game.GetGameState);
            Run("press Pause", "click MainMenu.InGameSaveGame", "click MainMenu.BackToGame");
            PlayerManager.Instance.LoadProfiles();
            var look = PlayerManager.Instance.GetTempSpSavedPlayerData[0].GetCharacterData;
            // The chosen values come back from the save file through LoadProfiles, not from the
            // live character.
            Assert.Equal((1, 2, ColorTypes.Brown, ColorTypes.Black, 1), (look.GetGender, look.GetHairType, look.GetHairColor, look.GetSkinColor, look.GetFaceType));
        }

        /// <summary>Walks up to the NPC, talks and picks "Trade" among the options.</summary>
        private static void TradeWith(CharacterIds who)
        {
            // Takes the first NPC in the scene with that id and walks to it by its object name.
            var npc = Object.FindObjectsOfType<MyScripts.GameDesign.Characters.NpcController>().First(n => n.GetNpcIdType == who);
            Run("goto " + npc.name, "seconds 1", "press Interaction", "seconds 1");
            // Talking opens the chat's options in ChatTrade. Choosing Trade then opens the item or
            // vehicle trade, depending on the NPC.
            Assert.Equal(GameState.ChatTrade, GameManager.Instance.GetGameState);
            Run("click PlayerHud.ChatOptions_SetTrade", "frames 2");
        }

        [Fact]
        public void TheTraderSellsAndBuysAtTheGamesPricesAndRefusesWhatCantBePaid()
        {
            GameManager game = NewGame();
            TradeWith(CharacterIds.Trader);
            Assert.Equal(GameState.TradingItems, game.GetGameState);
            // A plank is worth 5: he sells at 150% (8), buys at 70% (4).
            Assert.Contains("uiTradeItemsValue: $24", Run("click uiTradeChestParent/UiItemHandler@Plank.SelectItem false", "slider _uiTradeQtySlider 3",
                "click PlayerHud.TradeSliderUpdate", "screen"));
            // Three planks bought at 8 each: 200 − 24 = 176.
            Run("click PlayerHud.TradeBuyItem");
            Assert.Equal((176, 3), (Coins, Held("plank")));
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Run("click uiTradeChestParent/UiItemHandler@Plank.SelectItem false",
                "slider _uiTradeQtySlider 100", "click PlayerHud.TradeBuyItem", "screen")); // $800
            Assert.Equal((176, 3), (Coins, Held("plank")));
            // The inventory side prices a sale: 2 planks at 4 each give $8.
            Assert.Contains("uiTradeItemsValue: $8", Run("click uiTradeInventoryParent/UiItemHandler@Plank.SelectItem false", "slider _uiTradeQtySlider 2",
                "click PlayerHud.TradeSliderUpdate", "screen"));
            Assert.Contains("uiTradeInvCoins: $184", Run("click PlayerHud.TradeSellItem", "screen"));
            // 176 + 8 = 184 coins and 3 − 2 = 1 plank.
            Assert.Equal((184, 1), (Coins, Held("plank")));
            Run("click GameManager.TradeClose", "frames 2");
            Assert.Equal(GameState.Playing, game.GetGameState);
        }

        [Fact]
        public void TheCaptainSellsTheBoatOnlyToWhoCanPay()
        {
            GameManager game = NewGame();
            TradeWith(CharacterIds.Captain);
            Assert.Equal(GameState.TradingVehicles, game.GetGameState);
            var hud = game.GetPlayerHud;
            // The cost shows green while it is affordable, and the buy button asks for a
            // confirmation first.
            Assert.Contains("uiTradeVehicleCosts: <color=green>$150</color>", Run("click UiVehicleTradeHandler.SelectVehicle", "click PlayerHud.TradeVehicleBuy", "screen"));
            Assert.True(Get<GameObject>(hud, "uiTradeVehicleConfirmBuy").activeSelf);
            Run("click PlayerHud.TradeVehicleBuyConfirm");
            // 200 − 150 = 50 coins, and the world now holds the boat with array id 0.
            Assert.Equal((50, 0), (Coins, game.GetSavedDataWorld.VehicleGetBoat().GetBoatArrayId));
            Assert.True(Get<GameObject>(hud, "uiTradeVehicleBoatBought").activeSelf);
            // With $50 left, the same boat's cost shows red and its buy button can't be pressed.
            Assert.Contains("uiTradeVehicleCosts: <color=red>$150</color>", Run("click UiVehicleTradeHandler.SelectVehicle", "screen"));
            Assert.False(Get<UnityEngine.UI.Button>(hud, "uiTradeVehicleBuyBtn").interactable); // $50 left
            Run("click GameManager.TradeClose", "frames 2");
            Assert.Equal(GameState.Playing, game.GetGameState);
        }

        [Fact]
        public void AShopIsStockedFromTheBagOpenedAndKeptInTheSave()
        {
            GameManager game = Begin();
            // The coin purse adds 2000 coins, enough for the $250 stall.
            Run("goto coinPurse 0", "seconds 1", "goto BuildingSite", "seconds 1", "press CreationMenu", "seconds 1",
                "click PlayerHud.CreationSubMenuOpen 4", "click UiCreationSelectHandler@stall.SelectCreation");
            Aim(14f, 27f);
            Run("press Action", "seconds 1", "press UICancel/Back", "seconds 1", "press UICancel/Back", "seconds 1");
            // 200 + 2000 − 250 = 1950 coins.
            Assert.Equal(1950, Coins);
            var shop = Object.FindObjectsOfType<PropComponentShop>().Single().GetComponent<InteractionHandler>();
            Run("goto " + shop.name, "seconds 1", "press Interaction", "frames 3");
            Assert.Equal(GameState.CheckingShop, game.GetGameState);
            // A new shop has no takings, and its collect button is disabled.
            Assert.Contains("uiShopCoinsToCollect: $0", Run("screen"));
            Assert.False(Get<UnityEngine.UI.Button>(game.GetPlayerHud, "uiShopCoinsButton").interactable);
            // The two adds from the inventory, the second passing true, move all five of the
            // start's tomato seeds into the stall.
            Assert.Contains("uiShopChestBagLevelCurrent: 01", Run("click PlayerHud.ShopTopMenuSelect 1", "click uiShopInventoryParent/UiItemHandler@seeds.SelectItem false",
                "click PlayerHud.ShopAddToChest false", "click uiShopInventoryParent/UiItemHandler@seeds.SelectItem false", "click PlayerHud.ShopAddToChest true", "screen"));
            Assert.Equal(0, Held("tomatoSeeds"));
            Run("click uiShopChestParent/UiItemHandler@seeds.SelectItem false", "click PlayerHud.ShopAddToInventory false"); // one back
            Assert.Equal(1, Held("tomatoSeeds"));
            // Back on tab 0, the toggle opens the shop for customers before the window closes.
            Run("click PlayerHud.ShopTopMenuSelect 0", "click PlayerHud.ShopOpenToggleButton", "click GameManager.ShopClose");
            Assert.Equal(GameState.Playing, game.GetGameState);

            PropSaveData saved = SavedWorld().GetListOfPropsCreated.Single(p => p.GetPrefabId == Prefabs.ShopData.GetPropIdLinked);
            Assert.True(saved.GetShopIsOpen);
            // The save keeps the open state and a single stack of 5 − 1 = 4 seeds.
            Assert.Equal((GameData.Item("tomatoSeeds").GetItemDataId, 4), (saved.GetShopItemList.Single().GetItemDataId, saved.GetShopItemList.Single().GetQuantity));
        }
    }
}
