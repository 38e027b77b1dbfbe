// The world's jobs (combat, bugs, fishing, treasures, vehicles, the airship, places), played from the
// start as a person does: walking up to things (goto), the Rewired actions, the HUD's buttons and the island's triggers.
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.TreasureSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts a new game and drives it through the text commands passed to Run, such as
    /// goto, press, click, seconds, frames and screen. It then checks the game's state, the
    /// player's data and the lines that the "screen" command returns.
    /// </summary>
    public class JobsWorldTests : CampaignWorld
    {
        /// <summary>A new game, past the wake-up on the beach.</summary>
        private static GameManager Play()
        {
            GameManager game = NewGame();
            Run("seconds 8");
            return game;
        }

        /// <summary>
        /// Adds up the quantity of every inventory stack whose item data id matches the game-data
        /// item named nameId, so an item split over several stacks counts once in total and an
        /// absent item gives 0.
        /// </summary>
        private static int Held(string nameId) => GameManager.Instance.GetPlayerCharacterData.GetItemsInventory
            .Where(i => i.GetItemDataId == Start.GameData.Item(nameId).GetItemDataId).Sum(i => i.GetQuantity);

        /// <summary>
        /// Reads one general stat from the saved player data, indexing the stats list by the enum's
        /// integer value.
        /// </summary>
        private static int Stat(PlayerStat stat) => GameManager.Instance.GetSavedDataPlayer.GetGeneralStats[(int)stat];

        /// <summary>
        /// Reads a skill's experience the same way, indexing the skill XP list by the SkillType's
        /// integer value.
        /// </summary>
        private static int Xp(SkillType skill) => GameManager.Instance.GetPlayerCharacterData.GetSkillListXp[(int)skill];

        /// <summary>
        /// The local player's world position, read again on each access so it always reflects where
        /// the last goto or transition left the player.
        /// </summary>
        private static Vector3 Me => GameManager.Instance.GetLocalPlayerController.transform.position;

        /// <summary>Frames until the game plays again (after a transition, a fade, a revive).</summary>
        private static void UntilPlaying() => Assert.True(Host.FramesUntil(() => GameManager.Instance.GetGameState == GameState.Playing, 3000));

        [Fact]
        public void WalkingIntoAPlaceDiscoversItOnceAndShowsItsName()
        {
            GameManager game = Play();
            // The "screen" command makes Run return the visible HUD text, one "element: text" line
            // each, and the assertions search that text.
            string screen = Run("goto OldLighthouse 0", "frames 2", "screen");
            Assert.Contains("uiPoiTriggerMsg: The old lighthouse", screen);
            Assert.Contains("sound: PlayerHud/audioPoiTrigger", screen);
            Assert.Equal(1, Stat(PlayerStat.PlacesDiscovered));
            Assert.True(Xp(SkillType.Exploration) > 0);
            // Walks ten units off, waits, and walks back in, so the second assertion checks that
            // entering the same trigger again does not count a second discovery.
            Run("goto OldLighthouse 10", "seconds 6", "goto OldLighthouse 0", "frames 2");
            Assert.Equal(1, Stat(PlayerStat.PlacesDiscovered));
            // Saves through the pause menu and reloads the profiles, so the last assertion reads
            // the discovered place from saved data rather than from live game state.
            Run("press Pause", "click MainMenu.InGameSaveGame", "click MainMenu.BackToGame");
            PlayerManager.Instance.LoadProfiles();
            Assert.Equal(new[] { "poi_oldLighthouse" }, PlayerManager.Instance.GetTempSpSavedWorldData[0].GetPlacesDiscovered);
        }

        [Fact]
        public void TheShopsDoorTakesThePlayerInAndOutByDayAndIsShutAtNight()
        {
            GameManager game = Play();
            Assert.Null(GameObject.Find("ShopInterior")); // the shop's inside is off until the player goes in
            // Entering the door switches the game into the GoingInsideOrOutside state first, and
            // only then teleports the player, so UntilPlaying must wait before the position is
            // checked.
            Assert.Contains("sound: Player(Clone)/audioDoorOpen", Run("goto ShopDoor 0", "frames 2", "screen"));
            Assert.Equal(GameState.GoingInsideOrOutside, game.GetGameState);
            UntilPlaying();
            // The interior sits at a fixed spot far from the island; the exit door puts the player
            // back at z -27 outside.
            Assert.Equal(new Vector3(10f, 1f, -200f), Me);
            Assert.NotNull(GameObject.Find("ShopInterior"));
            Run("goto ShopExitDoor 0");
            UntilPlaying();
            Assert.Equal(new Vector3(10f, 1f, -27f), Me);

            // With one-second frames, the 3000-frame limit covers up to 3000 game seconds, enough
            // to reach night. The step is then set back to 1/30 s for the rest of the test.
            Host.FrameSeconds = 1f;
            Assert.True(Host.FramesUntil(() => game.GetIfItIsNight, 3000));
            Host.FrameSeconds = 1f / 30f;
            Assert.Contains("ui3dText: It's too late to visit.", Run("goto ShopDoor 0", "frames 2", "screen"));
            Run("seconds 2");
            Assert.Equal(GameState.Playing, game.GetGameState);
            // The player is refused and left standing outside the door. The precision argument 1
            // compares z rounded to one decimal place.
            Assert.Equal(-30f, Me.z, 1);
        }

        [Fact]
        public void TheBridgeLoadsTheIslandOfSixAndUnloadsTheIslandAndBack()
        {
            GameManager game = Play();
            Run("goto BridgeToIslandOfSix 0", "frames 2");
            // Crossing the bridge puts the game in LoadingSubMaps before it returns to Playing.
            Assert.Equal(GameState.LoadingSubMaps, game.GetGameState);
            UntilPlaying();
            Assert.Equal(WorldScenesAndPoints.IslandOfSix, game.GetLastWorldScenePoint);
            // Lists the names of all loaded scenes, so the test can show that the island of six
            // was loaded and the player's island was unloaded in its place.
            string[] scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
            Assert.Contains(Start.Scenes.IslandOfSixScene, scenes);
            Assert.DoesNotContain(Start.Scenes.PlayerIslandScene, scenes);
            // The lighthouse belongs to the player's island scene, so Find returns null while that
            // scene is unloaded and finds it again after the trip back.
            Assert.Null(GameObject.Find("OldLighthouse"));

            Run("goto BridgeToPlayerIsland 0");
            UntilPlaying();
            Assert.Equal(WorldScenesAndPoints.PlayerIsland, game.GetLastWorldScenePoint);
            Assert.NotNull(GameObject.Find("OldLighthouse"));
            Assert.Equal(1f, Me.y, 1);
        }

        /// <summary>Picks the item that shows <paramref name="shows"/> in the inventory (opened first) and uses it.</summary>
        private static void Use(string shows) =>
            Run(GameManager.Instance.GetGameState == GameState.InventoryMode ? "frames 1" : "press Inventory",
                "click uiItemCreateParent/UiItemHandler@" + shows + ".SelectItem false", "click PlayerHud.UseItem", "seconds 1");

        /// <summary>Walks onto the item that fell nearest to the player (once it has landed) and picks it up.</summary>
        private static void PickUpNearest()
        {
            // Three seconds let a dropped item land. If no "Item(Clone)" object exists the method
            // does nothing, and a later Held assertion reports the miss.
            Run("seconds 3");
            if (GameObject.Find("Item(Clone)") != null) Run("goto Item(Clone) 0", "seconds 1");
        }

        [Fact]
        public void ThreeMapsMarkThreeSpotsTheFourthIsKeptAndThreeShovelHitsRaiseAChest()
        {
            GameManager game = Play();
            Run("goto treasureMap 0", "seconds 1");
            // The map is used four times, yet one stays held and three spots are marked, so the
            // test expects only three of the four uses to spend a map.
            for (int i = 0; i < 4; i++) Use("Treasure");
            Assert.Equal(1, Held("treasureMap"));
            // Closes the inventory, opens the map, and keeps only the screen lines that start with
            // "TreasureSpot", one for each marked spot.
            string[] marked = Run("press Inventory", "seconds 1", "press Map", "seconds 1", "screen").Split('\n').Where(l => l.StartsWith("TreasureSpot")).ToArray();
            Assert.Equal(3, marked.Length);
            Run("press Map", "seconds 1");
            Assert.Equal(GameState.Playing, game.GetGameState);

            // Takes the first handler whose dig place is active. First throws if the maps marked
            // no spot.
            TreasureHandler spot = Object.FindObjectsOfType<TreasureHandler>().First(t => t.IsDigPlaceActive);
            Run("press Quickslot2", "frames 3", "goto " + spot.name, "press Action 3", "seconds 1.5");
            // After one shovel hit the chest is not out yet, and interacting says so.
            Assert.Contains("ui3dText: Not yet.", Run("press Interaction", "frames 2", "screen"));
            // Two more hits make three in all. Each round walks back to the spot first, because
            // the swing may move the player.
            for (int i = 0; i < 2; i++) Run("seconds 1", "goto " + spot.name, "press Action 3", "seconds 1.5");
            Assert.True(spot.IsTreasureOut);
            Run("goto " + spot.name, "press Interaction", "seconds 1");
            Assert.False(spot.IsTreasureOut);
            Assert.False(spot.IsDigPlaceActive);
            PickUpNearest();
            // Exactly one reward is expected: a golden pearl, a coin pouch, or coins that pushed
            // the purse above 200. Each case adds 1 to the sum.
            Assert.Equal(1, Held("goldenPearl") + Held("coinPouch") + (game.GetPlayerCharacterData.GetCoins > 200 ? 1 : 0));
        }

        [Fact]
        public void ARodNeedsBaitAndAFishIsPulledInByHittingActionAtTheAlerts()
        {
            GameManager game = Play();
            // Casting with no bait in the inventory shows the bait message and does not start
            // fishing.
            Run("goto fishingRod 0", "seconds 1", "press Quickslot4", "frames 3", "goto Pond 6", "press Action 5");
            Assert.Contains("ui3dText: I need bait for this rod: Fishing bait", Run("screen"));
            Run("seconds 2", "goto fishingBait 0", "seconds 1", "goto Pond 6", "press Action 5");
            var hud = game.GetPlayerHud;
            var canvas = Get<GameObject>(hud, "_uiFishingCanvas");
            // The fishing canvas appears within 400 frames of the cast, and by then one bait has
            // been used, leaving 2 held.
            Assert.True(Host.FramesUntil(() => canvas.activeSelf, 400));
            Assert.Equal(2, Held("fishingBait"));
            // Each round waits up to 300 frames for the "!" alert or for the canvas to close, then
            // presses Action. The loop ends when the fish is landed and the canvas goes off.
            while (canvas.activeSelf)
            {
                Assert.True(Host.FramesUntil(() => !canvas.activeSelf || Run("screen").Contains("fishingHitAlert: !"), 300));
                Run("press Action");
            }
            Assert.Equal(1, Stat(PlayerStat.FishCaught));
            Assert.Equal(5, Xp(SkillType.Fishing));
            // One catch takes one point of resistance off the rod in quick slot 4, leaving it at
            // 99.
            Assert.Equal(99f, game.GetPlayerCharacterData.GetItemsInventory.First(i => i.GetQuickSlot == 4).GetResistanceLeft);
            PickUpNearest();
            Assert.Equal(1, Held("fish"));
        }

        [Fact]
        public void ASwordAndABombDefeatTheCrabsThatComeOutOnTheBeach()
        {
            GameManager game = Play();
            Run("goto sword 0", "seconds 0.5", "goto bomb 0", "seconds 0.5", "goto CrabBeach 10");
            CreatureController crab = null;
            // The lambda assigns the first creature found to crab, so the test keeps the one that
            // came out and can reach its name.
            Assert.True(Host.FramesUntil(() => (crab = Object.FindObjectOfType<CreatureController>()) != null, 300));
            Run("press Quickslot4", "frames 3", "goto " + crab.name, "press Action 3", "seconds 0.5");
            Assert.Contains("uiCreatureInfo: Spiky crab", Run("screen"));
            // The first sword hit shows the crab's info panel and a damage number.
            Assert.Contains("uiDmgValue: ", Run("screen"));
            float health = game.GetPlayerCharacterData.GetCurrentHealth;
            // Waits up to 300 frames for the player's health to drop below its value before the
            // bite.
            Assert.True(Host.FramesUntil(() => game.GetPlayerCharacterData.GetCurrentHealth < health, 300)); // it bites back
            // Up to four more hits, stopping as soon as the crab's object is deactivated, so no
            // hit is wasted on a defeated crab.
            for (int i = 0; i < 4 && crab.gameObject.activeSelf; i++) Run("goto " + crab.name, "press Action 3", "seconds 1");
            Assert.False(crab.gameObject.activeSelf);
            Run("goto CrabRocks 10");
            Assert.True(Host.FramesUntil(() => (crab = Object.FindObjectOfType<CreatureController>()) != null, 300));
            // The bomb is thrown from six units away, and four seconds pass before the crab is
            // checked. One bomb is spent and one stays held.
            Run("press Quickslot5", "frames 3", "goto " + crab.name + " 6", "press Action 3", "seconds 4");
            Assert.False(crab.gameObject.activeSelf);
            Assert.Equal(1, Held("bomb"));
            Assert.Equal(2, Stat(PlayerStat.CreaturesDefeated));
            // Two defeated crabs give 30 combat XP and leave a crab shell among the dropped items.
            Assert.Equal(30, Xp(SkillType.Combat));
            Assert.Contains(Object.FindObjectsOfType<PropComponentItem>(), i => i.GetItemData == Start.GameData.Item("crabShell"));
        }

        [Fact]
        public void ThornsHurtMushroomsPoisonAFaintCostsCoinsAndWakesThePlayerAtHome()
        {
            GameManager game = Play();
            var me = game.GetPlayerCharacterData;
            Assert.Contains("uiHealthTxt: ", Run("goto ThornBush 0", "frames 2", "screen"));
            // A single brush with the thorns takes between 10 and 19 health off a full 100, and
            // the health text shows the exact value.
            Assert.InRange(me.GetCurrentHealth, 81f, 90f);
            Assert.Contains("uiHealthTxt: " + me.GetCurrentHealth + "/100", Run("screen"));
            float health = me.GetCurrentHealth;
            Run("goto PoisonMushrooms 0", "frames 2");
            // The Poisoned buffer holds a value above zero, and each later check of health shows
            // damage still being taken.
            Assert.True(me.GetBuffersList[(int)PlayerBuffs.Poisoned] > 0);
            Assert.InRange(health - me.GetCurrentHealth, 3f, 6f);
            health = me.GetCurrentHealth;
            Run("seconds 3.5");
            Assert.True(me.GetCurrentHealth < health); // the poison goes on hurting
            Run("press Jump", "frames 1");
            // A jump takes 4 off a full 100 stamina.
            Assert.Equal(96f, me.GetCurrentStamina);

            // Each round steps three units away and back into the bush, so the trigger is entered
            // again. It stops once the player faints, or after 20 rounds.
            for (int i = 0; i < 20 && game.GetGameState != GameState.PlayerFainted; i++) Run("goto ThornBush 3", "seconds 1.1", "goto ThornBush 0");
            Assert.Equal(GameState.PlayerFainted, game.GetGameState);
            // Fainting leaves the player with 140 coins and counts one faint. After the transition
            // the player wakes with 25 health and full stamina.
            Assert.Equal(140, me.GetCoins);
            Assert.Equal(1, Stat(PlayerStat.TimesFainted));
            UntilPlaying();
            Assert.Equal(new Vector3(-10f, 1f, -200f), Me); // the house's room
            Assert.Equal(25f, me.GetCurrentHealth);
            Assert.Equal(100f, me.GetCurrentStamina);
        }

        [Fact]
        public void TheNetCatchesAButterflyAndASwingNearALandedBirdScaresItAway()
        {
            GameManager game = Play();
            Run("goto bugNet 0", "seconds 0.5", "press Quickslot4", "frames 3", "goto ButterflyMeadow 8");
            EnvAnimalController insect = null;
            // Polls up to 900 frames for a butterfly among the environment animals that the meadow
            // spawns.
            Assert.True(Host.FramesUntil(() => (insect = Object.FindObjectsOfType<EnvAnimalController>().FirstOrDefault(a => a.GetAnimalId == EnvAnimalId.Insect_butterfly)) != null, 900));
            Run("goto " + insect.name, "press Action 3", "seconds 1");
            // A net swing deactivates the butterfly and drops it as an item, which PickUpNearest
            // collects.
            Assert.False(insect.gameObject.activeSelf);
            PickUpNearest();
            Assert.Equal(1, Held("butterfly"));

            Run("goto BirdPerch 3");
            EnvAnimalController bird = null;
            // Waits up to 3600 frames for any animal that has decided to land.
            Assert.True(Host.FramesUntil(() => (bird = Object.FindObjectsOfType<EnvAnimalController>().FirstOrDefault(a => a.GetBirdWillLand)) != null, 3600));
            // Waits until the bird is within one unit of the perch or gives up landing. If the
            // perch is not found, the null-conditional result becomes Vector3.zero, the distance
            // is 0, and the wait ends at once.
            Assert.True(Host.FramesUntil(() => (bird.transform.position - GameObject.Find("BirdPerch")?.transform.position ?? Vector3.zero).magnitude < 1f || !bird.GetBirdWillLand, 900));
            // Swinging the tool in quick slot 2 near the perch makes the bird drop its landing.
            Run("press Quickslot2", "frames 3", "goto Boulder", "press Action 3", "seconds 1");
            Assert.False(bird.GetBirdWillLand);
        }

        [Fact]
        public void ABicycleBuiltAtAGarageIsRiddenBrakedLeftRepairedAndCalledBack()
        {
            GameManager game = Play();
            var me = game.GetPlayerCharacterData;
            Run("goto BuildingSite", "seconds 1"); // the mouse on a free spot of the site before the garage is picked
            // Projects a free world point on the building site to screen pixels. The mouse command
            // takes the truncated integers, so the garage is placed at that spot.
            Vector3 at = MyScripts.GameDesign.CameraSystem.CameraController.Instance.GetMyCamera.WorldToScreenPoint(new Vector3(22f, 0.2f, 28f));
            Run($"mouse {(int)at.x} {(int)at.y}", "press CreationMenu", "seconds 1", "click PlayerHud.CreationSubMenuOpen 6", "click UiCreationSelectHandler@Garage.SelectCreation");
            Run("frames 2", "press Action", "seconds 1");
            // The garage brings the coins to 80, and the bicycle brings them to 20, so the bicycle
            // costs 60.
            Assert.Equal(80, me.GetCoins); // placed at the first press
            Run("press UICancel/Back", "seconds 1", "press UICancel/Back", "seconds 1");
            Run("press CreationMenu", "seconds 1", "click PlayerHud.CreationSubMenuOpen 6", "click UiCreationSelectHandler@Bicycle.SelectCreation", "seconds 1", "press UICancel/Back", "seconds 1");
            Assert.Equal(20, me.GetCoins);
            var bike = Object.FindObjectOfType<MyScripts.GameDesign.Vehicles.VehicleLandController>();
            // Keeps the bicycle's spawn position so the final recall can be checked against it.
            Vector3 home = bike.transform.position;

            Assert.Contains("uiVehicleRepairTxt: 100/100", Run("goto " + bike.name, "seconds 1", "press Interaction", "seconds 1", "screen"));
            Assert.True(game.GetLocalPlayerController.IsDriving);
            // At the 1/30 s frame step, 930 frames of forward input last 31 seconds.
            Run("press Vertical 930"); // 31 seconds
            Assert.True(bike.GetMyVelocity > 2f);
            Assert.True((bike.transform.position - home).magnitude > 50f);
            Assert.Contains("uiVehicleRepairTxt: 99/100", Run("screen")); // a hull point for each 30 s on the move
            // Holding Jump for 20 frames brakes the bike below 0.1 speed, and only then does
            // Interaction dismount.
            Run("press Jump 20");
            Assert.True(bike.GetMyVelocity < 0.1f);
            Run("press Interaction", "seconds 1");
            Assert.False(game.GetLocalPlayerController.IsDriving);

            // Using the repair kit in quick slot 4 on the bike restores its resistance to 100 and
            // spends one of the two kits.
            Run("goto repairKit 0", "seconds 1", "press Quickslot4", "frames 3", "goto " + bike.name, "seconds 1", "press Interaction", "frames 2");
            Assert.Contains("ui3dText: Good as new.", Run("screen"));
            Assert.Equal(100f, bike.GetVehicleSaveData.GetResistanceLeft);
            Assert.Equal(1, Held("repairKit"));
            // A second repair on the undamaged bike only shows a message.
            Assert.Contains("ui3dText: It isn't damaged.", Run("seconds 2", "press Interaction", "frames 2", "screen"));

            // Interacting with the garage calls the bike back to the exact position it was built
            // at.
            Run("goto " + Object.FindObjectOfType<PropComponentGarage>().name, "seconds 1", "press Interaction", "seconds 1");
            Assert.Equal(home, bike.transform.position);
        }

        /// <summary>What the sailing window shows.</summary>
        private static string Sailing() => string.Join("\n", Run("screen").Split('\n').Where(l => l.StartsWith("uiSailing")));

        /// <summary>
        /// Calls VehicleGetBoat on the world save each time it is read, so the fuel and resistance
        /// checks see the values after each trip.
        /// </summary>
        private static MyScripts.GameDesign.Vehicles.VehicleSaveData Boat => GameManager.Instance.GetSavedDataWorld.VehicleGetBoat();

        [Fact]
        public void TheBoatBoughtFromTheCaptainSailsToCoralIslandIsRefuelledRepairedAndSailsHome()
        {
            GameManager game = Play();
            // The docks' window says that no boat is owned until one is bought from the captain.
            Assert.Contains("uiSailingMsgText: You don't have a boat.", Run("goto Docks", "seconds 1", "press Interaction", "seconds 1", "screen"));
            Run("click GameManager.VehicleMenuClose", "seconds 1");
            var captain = Object.FindObjectsOfType<MyScripts.GameDesign.Characters.NpcController>().First(n => n.GetNpcIdType == CharacterIds.Captain);
            Run("goto " + captain.name, "seconds 1", "press Interaction", "seconds 1", "click GameManager.ChatOptions_SetTrade", "seconds 1",
                "click PlayerHud.TradeVehicleBuy", "click PlayerHud.TradeVehicleBuyConfirm", "seconds 1", "click PlayerHud.TradeVehicleClose", "click GameManager.ChatOptions_SetCancel");
            // Buying the boat leaves 50 coins. The gas can and repair kit are then picked up for
            // use at Coral Island.
            Assert.Equal(50, game.GetPlayerCharacterData.GetCoins);
            Run("goto gasCan 0", "goto repairKit 0", "seconds 1");

            // Destination 3 is Coral Island, which needs 30 fuel and costs 20 points of wear.
            string window = Run("goto Docks", "seconds 1", "press Interaction", "seconds 1", "click PlayerHud.SailingSelectDestiny 3", "screen");
            foreach (string shown in new[] { "uiSailingBoatFuel: 100 / 100", "uiSailingDestinyName: Coral Island", "uiSailingDestinyFuel: 30", "uiSailingDestinyAttrition: 20", "uiSailingMsgText: Ready to sail." })
                Assert.Contains(shown, window);
            Run("click PlayerHud.SailingStartTravel");
            // The arrival is waited for by position, with the player past z 500, and then by
            // UntilPlaying for any fade after it.
            Assert.True(Host.FramesUntil(() => game.GetGameState == GameState.Playing && Me.z > 500f, 3000));
            UntilPlaying();
            Assert.Equal(WorldScenesAndPoints.Island1, game.GetLastWorldScenePoint);
            // One trip takes 100 - 30 = 70 fuel and 100 - 20 = 80 resistance, matching the values
            // the window showed.
            Assert.Equal((70f, 80f), (Boat.GetFuelLeft, Boat.GetResistanceLeft));
            Assert.Equal(1, Stat(PlayerStat.BoatTravels));
            Assert.Equal(100f, game.GetPlayerCharacterData.GetCurrentStamina);

            Assert.Contains("uiSailingMsgText: The boat is refuelled.", Run("goto Island1Docks", "seconds 1", "press Interaction", "seconds 1", "click PlayerHud.VehicleRefuelCall", "screen"));
            Assert.Contains("uiSailingMsgText: The boat is repaired.", Run("click PlayerHud.VehicleRepairCall", "screen"));
            Assert.Equal((100f, 100f), (Boat.GetFuelLeft, Boat.GetResistanceLeft));
            // Refuelling and repairing spend one gas can and one repair kit, and one of each is
            // left.
            Assert.Equal((1, 1), (Held("gasCan"), Held("repairKit")));
            // Refuelling a full tank only shows "The tank is full." and the fuel stays at 100.
            window = Run("click PlayerHud.VehicleRefuelCall", "screen");
            Assert.Contains("uiSailingMsgText: The tank is full.", window);
            Assert.Contains("uiSailingBoatFuel: 100 / 100", window);
            Assert.Contains("uiSailingDestinyName: Your island", Run("click PlayerHud.SailingSelectDestiny 0", "screen"));
            Assert.True(Get<UnityEngine.UI.Button>(game.GetPlayerHud, "uiSailingDestinyTravelBtn").interactable);
            Run("click PlayerHud.SailingStartTravel");
            Assert.True(Host.FramesUntil(() => game.GetGameState == GameState.Playing && Me.z < 100f, 3000));
            UntilPlaying();
            Assert.Equal(new Vector3(0f, 1f, 40f), Me); // the island's pier
            // The trip home costs the same 30 fuel and 20 wear, so the boat is back at 70 and 80.
            Assert.Equal((70f, 80f), (Boat.GetFuelLeft, Boat.GetResistanceLeft));
            Assert.Equal(1, Stat(PlayerStat.BoatTravels)); // trips home are not counted
        }
        [Fact]
        public void TheAirshipInPortAfterTheOldWellTakesThePlayerToCloudPeakForCoinsAndHomeForFree()
        {
            GameManager game = Play();
            // Each trigger of the old well is visited, and Interaction is pressed twice with waits
            // in between.
            foreach (string zone in new[] { "OldWellTrigger", "OldWellBottomTrigger" }) // the old well's quest, which brings the airship
                Run("goto " + zone, "seconds 1", "press Interaction", "seconds 3", "press Interaction", "seconds 1");
            Assert.True(game.Quest_CheckIfHasQuestCompleted(1));
            // Sleeps twelve hours at a time until the date reaches day 4. Each round waits for the
            // wake-up window and closes it.
            while (game.GetCurrentDate.day < 4) // three days pass: twelve hours of sleep at a time
            {
                Run("goto Bed", "seconds 1", "press Interaction", "seconds 1", "slider uiSleepingSlider 12", "click PlayerHud.SleepingHoursConfirm");
                Assert.True(Host.FramesUntil(() => Get<GameObject>(game.GetPlayerHud, "uiSleepingWokeUpWindow").activeSelf, 3000));
                Run("click PlayerHud.SleepingHoursCancel", "seconds 1");
            }
            GameObject gangway = GameObject.Find("AirshipGangway");
            // The first Find may run before the airship lands, so the gangway is looked up again
            // for up to 1800 frames.
            Assert.True(Host.FramesUntil(() => (gangway = GameObject.Find("AirshipGangway")) != null, 1800)); // it lands on the hill

            string window = Run("goto AirshipGangway", "seconds 1", "press Interaction", "seconds 1", "click PlayerHud.SailingAirshipDestiny", "screen");
            Assert.Contains("uiSailingDestinyNameAirship: Cloud Peak", window);
            // The fare is 2000 coins, and the travel button stays off while the player holds
            // fewer.
            Assert.Contains("uiSailingAirshipCoins: $2000", window);
            var travel = Get<UnityEngine.UI.Button>(game.GetPlayerHud, "uiSailingDestinyTravelBtn");
            Assert.False(travel.interactable); // too few coins
            Run("click GameManager.VehicleMenuClose", "seconds 1");

            game.PlayerAddOrRemoveCoins(2000, FinanceTransaction.IncomeMisc); // what a season of selling brings
            // Takes the balance after the 2000 grant, so the fare is checked as an exact
            // deduction.
            int coins = game.GetPlayerCharacterData.GetCoins;
            Run("goto AirshipGangway", "seconds 1", "press Interaction", "seconds 1", "click PlayerHud.SailingAirshipDestiny");
            Assert.True(travel.interactable);
            Run("click PlayerHud.SailingStartTravel");
            // Arrival is judged by the player being past x 500 while the game is Playing.
            Assert.True(Host.FramesUntil(() => game.GetGameState == GameState.Playing && Me.x > 500f, 3000));
            Assert.Equal(WorldScenesAndPoints.Island2, game.GetLastWorldScenePoint);
            Assert.Equal(coins - 2000, game.GetPlayerCharacterData.GetCoins);

            window = Run("goto Island2Gangway", "seconds 1", "press Interaction", "seconds 1", "click PlayerHud.SailingAirshipBackHome", "screen");
            // The flight home is shown at $0, and the balance stays at coins - 2000 after landing
            // on the hill.
            Assert.Contains("uiSailingAirshipCoins: $0", window);
            Run("click PlayerHud.SailingStartTravel");
            Assert.True(Host.FramesUntil(() => game.GetGameState == GameState.Playing && Me.x < 100f, 3000));
            Assert.Equal(new Vector3(-40f, 1f, 40f), Me); // the hill
            Assert.Equal(coins - 2000, game.GetPlayerCharacterData.GetCoins);
        }
    }
}
