// The farm's jobs (crops, animals, pets, power, staff, tourists) played from the start on Map-Global.
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Tourists;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts a new game with Begin and plays the farm's jobs with the host's scripted
    /// input.
    /// </summary>
    public class JobsFarmingTests : CampaignWorld
    {
        /// <summary>
        /// A new game, on a dry day: after the day's first look at the sky (a few seconds in), a rain that began is waited
        /// out (the host's frames a fifth of a second each), so that no rain waters the crops unasked.
        /// </summary>
        private static GameManager Begin()
        {
            GameManager game = NewGame();
            var weather = Object.FindObjectOfType<TimeWeatherManager>();
            // Up to 1000 frames at the usual 1/30 second, about 33 game seconds. The weather timer
            // must pass 10 before the day's first look at the sky has happened.
            Assert.True(Host.FramesUntil(() => Get<float>(weather, "weatherWaitTimer") > 10f, 1000));
            // From here each host frame is 0.2 game seconds, so the 5000 frames below allow up to
            // 1000 game seconds for a rain to stop.
            Host.FrameSeconds = 0.2f;
            try { Assert.True(Host.FramesUntil(() => !game.GetIfItIsRaining, 5000)); }
            finally { Host.FrameSeconds = 1f / 30f; }
            return game;
        }

        /// <summary>
        /// Builds from the creation menu's tab (CreationMainType) the prop whose button shows <paramref name="label"/> (a word
        /// of its name) on the farm's field at (x, z): walks to the field's gate, aims the mouse there, places it, closes the menu.
        /// </summary>
        private static InteractionHandler Build(int tab, string label, float x, float z)
        {
            // The props standing before the build are noted so that the new one can be told apart
            // afterwards.
            var before = Object.FindObjectsOfType<InteractionHandler>().ToList();
            Run("goto FarmGate", "seconds 1", "press CreationMenu", "seconds 1", $"click PlayerHud.CreationSubMenuOpen {tab}",
                $"click UiCreationSelectHandler@{label}.SelectCreation");
            // The aim is 0.2 above the ground at (x, z), turned into the screen point the mouse is
            // moved to.
            Vector3 at = CameraController.Instance.GetMyCamera.WorldToScreenPoint(new Vector3(x, 0.2f, z));
            // A point off the screen can't be reached with the mouse. The build would then land
            // somewhere else or not at all, so the test stops here with the coordinates.
            Assert.True(at.x >= 0 && at.x <= Screen.width && at.y >= 0 && at.y <= Screen.height, $"({x}, {z}) is off the screen");
            Run($"mouse {(int)at.x} {(int)at.y}", "frames 2", "press Action", "seconds 1", "press UICancel/Back", "seconds 1", "press UICancel/Back", "seconds 1");
            // Single throws if the build added no player-owned prop or more than one, so a
            // misplaced or doubled build fails here.
            return Object.FindObjectsOfType<InteractionHandler>().Single(h => h.IsPlayerOwned && !before.Contains(h)); // the prop just built
        }

        /// <summary>Picks up the farm shed's items of these names (walks onto each).</summary>
        private static void Pick(params string[] items)
        {
            foreach (string item in items) Run("goto " + item + " 0", "seconds 1");
        }

        /// <summary>Puts the inventory's item showing <paramref name="shows"/> on a quick slot (the inventory window's slot button) and takes it in hand.</summary>
        private static void Slot(string shows, int slot) =>
            Run("press Inventory", "seconds 1", $"click uiItemCreateParent/UiItemHandler@{shows}.SelectItem false", $"click PlayerHud.QuickSlotAssign {slot}",
                "seconds 1", "press Inventory", "seconds 1", $"press Quickslot{slot}", "seconds 1");

        /// <summary>Walks up to the prop, faces it and lets the look-and-press find it.</summary>
        private static void Face(Component prop) => Run("goto " + prop.name, "seconds 1");

        /// <summary>What the player's speech bubble says.</summary>
        private static string Says() => Run("screen").Split('\n').FirstOrDefault(l => l.StartsWith("ui3dText: "))?.Substring(10) ?? "";

        /// <summary>
        /// The quantities of every stack of that item are added up, and 0 when none is held.
        /// </summary>
        private static int Held(string nameId) =>
            GameManager.Instance.GetPlayerCharacterData.GetItemsInventory.Where(i => i.GetItemDataId == GameData.Item(nameId).GetItemDataId).Sum(i => i.GetQuantity);

        /// <summary>Saves from the pause menu, back to the game; answers the world as the save file holds it.</summary>
        private static SaveDataWorld SavedWorld()
        {
            Run("press Pause", "click MainMenu.InGameSaveGame", "click MainMenu.BackToGame");
            // The profiles are read again so the answer is the save file's content, not the live
            // world. Index 0 is taken as the game's only saved world.
            PlayerManager.Instance.LoadProfiles();
            return PlayerManager.Instance.GetTempSpSavedWorldData[0];
        }

        private static int FarmingXp => GameManager.Instance.GetPlayerCharacterData.GetSkillListXp[(int)SkillType.Farming];
        private static int ForagingXp => GameManager.Instance.GetPlayerCharacterData.GetSkillListXp[(int)SkillType.Foraging];
        /// <summary>
        /// First throws when no watering can is in the inventory.
        /// </summary>
        private static float Can => GameManager.Instance.GetPlayerCharacterData.GetItemsInventory.First(i => i.GetItemDataId == GameData.Item("wateringCan").GetItemDataId).GetResistanceLeft;

        /// <summary>Plants the ten tomato seeds (the start's five and the shed's) on a new plot.</summary>
        private static InteractionHandler Planted()
        {
            var plot = Build(2, "Crop", 42f, 6f);
            Pick("tomatoSeeds");
            Face(plot);
            // Quick slot 3 holds the tomato seeds from the start.
            Run("press Quickslot3", "seconds 1", "press Interaction", "seconds 3");
            return plot;
        }

        /// <summary>Sleeps in the bed for some hours (the game runs 4 times faster, the host's frames 8 a second) and gets up.</summary>
        private static void Sleep(GameManager game, int hours = 12)
        {
            Run("goto Bed", "seconds 1", "press Interaction", "frames 3", $"slider uiSleepingSlider {hours}", "click PlayerHud.SleepingHoursConfirm");
            // 0.125 seconds a frame is 8 frames a second. The 4000 frames below allow 500 game
            // seconds for the sleep to end.
            Host.FrameSeconds = 0.125f;
            try { Assert.True(Host.FramesUntil(() => !Get<bool>(game, "playerIsSleeping"), 4000)); }
            finally { Host.FrameSeconds = 1f / 30f; }
            // Waking opens the good-morning window, which must be closed before play goes on.
            Run("click PlayerHud.SleepingHoursCancel", "seconds 1"); // the good-morning window
        }

        /// <summary>Sleeps (12 hours at most at a time) until the next day's given hour.</summary>
        private static void NextDay(GameManager game, int hour = 8)
        {
            int day = game.GetCurrentDate.day;
            // The loop ends only once the day has changed and the hour is reached. From 20:00
            // toward 8 it sleeps (8 - 20 + 24) % 24 = 12 hours. At 6:30 on the same day it sleeps
            // ceil(1.5) = 2 hours, reaching 8:30. That is still the same day, so it then sleeps
            // min(12, ceil(23.5)) = 12, then 12 more, and lands at 8:30 the next day. Max(1, ...)
            // keeps it moving when the sum is 0, as at 8:00 sharp on the same day.
            while (game.GetCurrentDate.day == day || game.GetCurrentTime < hour)
                Sleep(game, System.Math.Max(1, System.Math.Min(12, (int)System.Math.Ceiling((hour - game.GetCurrentTime + 24f) % 24f))));
        }

        /// <summary>
        /// activeInHierarchy is false when a parent is hidden, so a shown indicator under a hidden
        /// parent reads as not shown.
        /// </summary>
        private static bool Shown(Component part, string field) => Get<GameObject>(part, field).activeInHierarchy;
        private static bool Powered(Component prop) => prop.GetComponent<InteractionHandler>().GetOwnedSaveData.IsEnergized;
        /// <summary>
        /// The light is searched among inactive children too. Its own activeSelf is what tells lit
        /// from dark, whatever its parents show.
        /// </summary>
        private static bool Lit(PropComponentLights lamp) => lamp.GetComponentInChildren<Light>(true).gameObject.activeSelf;

        /// <summary>Buys from the creation menu's tab the animal or pet whose button shows <paramref name="label"/>; answers the screen.</summary>
        private static string Buy(int tab, string label, int times = 1)
        {
            Run("press CreationMenu", "seconds 1", $"click PlayerHud.CreationSubMenuOpen {tab}");
            string screen = "";
            // Only the last click's screen is kept. With times > 1 the answer tells how the last
            // purchase went, as when the coop is full.
            for (int i = 0; i < times; i++) screen = Run($"click Ui-Creation--1/UiCreationSelectHandler@{label}.SelectCreation", "frames 5", "screen");
            Run("seconds 1", "press UICancel/Back", "seconds 1");
            return screen;
        }

        private static AnimalController[] Animals => Object.FindObjectsOfType<AnimalController>();

        /// <summary>
        /// Walks up to a creature that wanders and faces it, again (a moment later, from another side) until the look-and-press finds it (or, when
        /// <paramref name="alike"/> says so, another one standing at the same spot, as tourists do); answers the one found.
        /// </summary>
        private static T Approach<T>(T creature, System.Func<T, bool> alike = null) where T : Component
        {
            // At most ten tries, each from the next of the four sides in turn.
            for (int i = 0; i < 10; i++)
            {
                Run("goto " + creature.name, "frames 20");
                var found = Get<Transform>(GameManager.Instance.GetLocalPlayerController, "interactionTarget");
                // Either the very creature is under the look, or one that alike accepts. Without
                // alike, another creature in front of it never counts.
                if (found != null && found.GetComponent<T>() is T one && (one == creature || (alike?.Invoke(one) ?? false))) return one;
                // Another stands in the way: a moment later, from another side (a few steps north, east, south or west).
                Run("seconds 1", "key " + "WDSA"[i % 4] + " 30");
            }
            // Assert.Fail throws, so the return below is reached only to satisfy the compiler.
            Assert.Fail("could not reach " + creature.name);
            return null;
        }

        /// <summary>Lets the game run (the host's frames a tenth of a second each) until <paramref name="done"/> holds, at most that many game seconds.</summary>
        private static void Wait(System.Func<bool> done, float seconds)
        {
            Host.FrameSeconds = 0.1f;
            // Frames of 0.1 seconds, so the limit is ten frames per game second. A 120-second wait
            // is 1200 frames.
            try { Assert.True(Host.FramesUntil(done, (int)(seconds * 10))); }
            finally { Host.FrameSeconds = 1f / 30f; }
        }

        private static PetController[] Pets => Object.FindObjectsOfType<PetController>();

        /// <summary>
        /// Opens the island to tourism (the herbalist's quest: met on the first day, asked for two tomatoes the next, given
        /// the two lying west of the spawn); the tourists come the day after.
        /// </summary>
        private static void Tourism(GameManager game)
        {
            Run("goto Herbalist(Clone)", "seconds 1", "press Interaction", "seconds 3", "press Interaction", "seconds 3",
                "click GameManager.ChatChooseAnswer 0", "seconds 3", "press Interaction", "seconds 2");
            NextDay(game);
            Run("goto Herbalist(Clone)", "seconds 1", "press Interaction", "seconds 3");
            // The herbalist's talk takes a varying number of presses. Up to four more are tried
            // until quest 2 has been added.
            for (int i = 0; i < 4 && !game.Quest_CheckIfHasQuestAdded(2); i++) Run("press Interaction", "seconds 2");
            // The two tomatoes (tomato and tomato1) are picked up before going back, since the
            // quest asks for two.
            Run("goto tomato 0", "seconds 1", "goto tomato1 0", "seconds 1", "goto Herbalist(Clone)", "seconds 1", "press Interaction", "seconds 3",
                "click GameManager.ChatChooseAnswer 0", "seconds 3", "press Interaction", "seconds 2");
            Assert.True(game.Quest_CheckIfHasQuestCompleted(2));
            NextDay(game);
        }

        private static TouristController[] Tourists => Object.FindObjectsOfType<TouristController>();
        private static int Coins => GameManager.Instance.GetPlayerCharacterData.GetCoins;

        /// <summary>Opens the island to tourism, takes the work contracts in hand and walks up to a tourist.</summary>
        private static TouristController Hiring(GameManager game)
        {
            Tourism(game);
            Pick("workContract");
            Slot("Work", 5);
            // Any tourist found by the look will do. They gather at the same spot, so the one
            // approached may not be the one found.
            return Approach(Tourists.First(t => t.gameObject.activeSelf), t => true);
        }

        [Fact]
        public void PlantingTakesSixSeedsOfTheSeasonOnAPlot()
        {
            GameManager game = Begin();
            var plot = Build(2, "Crop", 42f, 6f);
            // Begin's game starts with 200 coins.
            Assert.Equal(180, game.GetPlayerCharacterData.GetCoins); // a plot costs 20

            Face(plot);
            Run("press Quickslot3", "seconds 1", "press Interaction", "seconds 1"); // the five tomato seeds of the start
            Assert.Equal("I need at least this many seeds: 6", Says());
            Pick("pumpkinSeeds", "tomatoSeeds");
            Face(plot);
            Run("press Quickslot4", "seconds 1", "press Interaction", "seconds 1"); // pumpkins grow in the fall
            Assert.Equal("This doesn't grow in this season.", Says());
            Assert.Equal(-1, plot.GetOwnedSaveData.GetCropItemIdPlanted);

            Run("press Quickslot3", "seconds 1", "press Interaction", "seconds 3"); // ten tomato seeds now
            // Ten seeds held, six planted, four left.
            Assert.Equal(4, Held("tomatoSeeds"));
            Assert.Contains("uiCropProgressText: 0%", Run("screen"));
            PropSaveData saved = SavedWorld().GetListOfPropsCreated.Single(p => p.GetOwnedId == plot.GetOwnedIdByPlayer);
            Assert.Equal(GameData.Item("tomatoSeeds").GetItemDataId, saved.GetCropItemIdPlanted);
            // Tomatoes need three days from planting.
            Assert.Equal(3, saved.GetCropDaysLeftToHarvest);
        }
    

        [Fact]
        public void TheCanWatersACropOnceAndIsFilledAtThePump()
        {
            GameManager game = Begin();
            var plot = Planted();
            Assert.False(game.GetIfItIsRaining);
            int xp = FarmingXp;
            Run("press Quickslot1", "seconds 1", "press Action 20", "seconds 2"); // the watering can's swing
            Assert.True(plot.GetOwnedSaveData.IsCropWatered);
            // A full can holds 100, and one watering takes 10.
            Assert.Equal(90f, Can);
            Assert.True(FarmingXp > xp);
            xp = FarmingXp;
            Run("press Action 20", "seconds 2"); // watered already: nothing spent, nothing learnt
            Assert.Equal(90f, Can);
            Assert.Equal(xp, FarmingXp);

            Run("goto WaterPump 0", "seconds 1", "press Interaction", "frames 5");
            Assert.Contains("sound: Player(Clone)/audioCollectWater", Run("screen"));
            Run("seconds 2");
            Assert.Equal(100f, Can);
            Assert.True(ForagingXp > 0); // filling a can that was not full
            Assert.True(SavedWorld().GetListOfPropsCreated.Single(p => p.GetOwnedId == plot.GetOwnedIdByPlayer).IsCropWatered);
        }
    

        [Fact]
        public void FertilizerShortensTheGrowthOnce()
        {
            GameManager game = Begin();
            Pick("fertilizer");
            var plot = Planted();
            Run("press Quickslot4", "seconds 1", "press Interaction", "seconds 3"); // the fertilizer
            Assert.True(plot.GetOwnedSaveData.IsCropFertilized);
            Assert.Equal(1, plot.GetOwnedSaveData.GetCropDaysLeftToHarvest); // 3 days less round(3 / 1.5)
            // Two of the three days are done once fertilized. The label shows 66, not 67.
            Assert.Contains("uiCropProgressText: 66%", Run("screen"));
            Assert.Equal(1, Held("fertilizer"));
            Run("press Quickslot4", "seconds 1", "press Interaction", "seconds 1");
            Assert.Equal("It is already fertilized.", Says());
            Assert.Equal(1, Held("fertilizer"));
        }

        [Fact]
        public void AWateredCropGrowsOvernightIsHarvestedAndRotsOutOfSeason()
        {
            GameManager game = Begin();
            Pick("fertilizer");
            var plot = Planted();
            Run("press Quickslot4", "seconds 1", "press Interaction", "seconds 3"); // one day left
            Run("press Quickslot1", "seconds 1", "press Action 20", "seconds 2");
            Assert.True(plot.GetOwnedSaveData.IsCropWatered);
            NextDay(game);
            Assert.Equal(2, game.GetCurrentDate.day);
            Assert.Equal(0, plot.GetOwnedSaveData.GetCropDaysLeftToHarvest);
            Face(plot);
            Assert.Contains("uiCropProgressText: 100%", Run("screen"));
            Run("press Quickslot0", "seconds 1", "press Interaction", "seconds 3");
            Run("goto Item(Clone) 0", "seconds 2"); // the harvest, dropped by the plot
            Assert.Equal(3, Held("tomato"));
            Assert.Equal(GameData.Item("tomatoSeeds").GetItemDataId, plot.GetOwnedSaveData.GetCropItemIdPlanted); // sown again
            Assert.Equal(3, plot.GetOwnedSaveData.GetCropDaysLeftToHarvest);
            Assert.False(plot.GetOwnedSaveData.IsCropFertilized);

            // Two months on (the debug window's next-month key, cheats on): the fall rots the tomatoes.
            foreach (KeyCode k in new[] { KeyCode.G, KeyCode.J, KeyCode.L }) Input.SetKey(k, true);
            Run("seconds 6");
            // The keys are released again, so later steps don't see them still held.
            foreach (KeyCode k in new[] { KeyCode.G, KeyCode.J, KeyCode.L }) Input.SetKey(k, false);
            // The debug window is opened, its toggle turned on and closed. Then F10 twice moves
            // two months on.
            Run("key F1", "toggle debugToggle on", "key F1", "key F10", "key F10", "seconds 4");
            Assert.Equal(Season.Fall, game.GetCurrentSeason);
            Assert.True(plot.GetComponentCrop.IsRotten);
            Face(plot);
            Run("press Interaction", "seconds 3", "goto Item(Clone) 0", "seconds 2");
            Assert.Equal(2, Held("rottenCrop"));
            Assert.Equal(-1, plot.GetOwnedSaveData.GetCropItemIdPlanted); // the plot is bare again
        }

        [Fact]
        public void APoweredSprinklerWatersTheCropsNearIt()
        {
            GameManager game = Begin();
            Pick("coal");
            var plot = Planted();
            var sprinkler = Build(2, "Sprinkler", 44f, 6f).GetPropComponentSprinkler;
            // Six seconds without power, to show the sprinkler waters nothing before the generator
            // is built.
            Run("seconds 6");
            Assert.False(plot.GetOwnedSaveData.IsCropWatered);
            Assert.True(Shown(sprinkler, "uiMissingEnergy"));

            var generator = Build(7, "Generator", 48f, 6f);
            Face(generator);
            Slot("Coal", 5);
            Run("press Interaction", "seconds 6");
            Assert.True(plot.GetOwnedSaveData.IsCropWatered);
            Assert.False(Shown(sprinkler, "uiMissingEnergy"));
            // 200 frames at 1/30 second is about 6.7 seconds, longer than the 5-second spray
            // period.
            Assert.True(Host.FramesUntil(() => Shown(sprinkler, "vfxSprinkler"), 200)); // its spray, every 5 seconds
        }

        [Fact]
        public void AGreenhouseGrowsSeedsOutOfSeason()
        {
            GameManager game = Begin();
            var greenhouse = Build(2, "Greenhouse", 40f, 10f);
            // 1.5 m west and 1.5 m south of the greenhouse's centre at (40, 10).
            var plot = Build(2, "Crop", 38.5f, 8.5f); // in the greenhouse's south-west corner
            Run("seconds 1");
            Pick("pumpkinSeeds");
            Face(plot);
            Assert.False(Shown(greenhouse.GetPropComponentGreenhouse, "_roofGraphics")); // the player is in it
            Run("press Quickslot4", "seconds 1", "press Interaction", "seconds 3");
            Assert.Equal(GameData.Item("pumpkinSeeds").GetItemDataId, plot.GetOwnedSaveData.GetCropItemIdPlanted);
            Assert.Equal(0, Held("pumpkinSeeds"));
            Run("seconds 4");
            Assert.False(plot.GetComponentCrop.IsRotten);
            Assert.Contains("uiCropProgressText: 0%", Run("goto " + plot.name, "seconds 1", "screen"));
            Run("goto FarmGate", "seconds 1");
            Assert.True(Shown(greenhouse.GetPropComponentGreenhouse, "_roofGraphics"));
        }

        [Fact]
        public void ChicksAreBoughtIntoACoopUntilItIsFull()
        {
            GameManager game = Begin();
            var coop = Build(2, "coop", 40f, 10f);
            // 200 - 150: the coop costs 50.
            Assert.Equal(150, game.GetPlayerCharacterData.GetCoins);
            Buy(2, "Chick", 4);
            // 150 - 4 × 25 = 50.
            Assert.Equal(50, game.GetPlayerCharacterData.GetCoins); // 25 a chick
            Assert.Equal(4, Animals.Length);
            Assert.All(Animals, a => Assert.Equal(coop.GetOwnedIdByPlayer, a.GetMyCreatureOwnedData.GetAnimalHomePropId));
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Buy(2, "Chick")); // a fifth: the coop is full
            Assert.Equal(4, Animals.Length);
            Assert.Equal(50, game.GetPlayerCharacterData.GetCoins);
            Face(coop);
            Assert.Contains("uiAnimalsInside: 4/4", Run("screen"));
            var saved = SavedWorld().GetAnimalList;
            Assert.Equal(4, saved.Count);
            Assert.All(saved, a => Assert.Equal((AnimalIds.Chick, false), (a.GetAnimalId, a.IsAdultAnimal)));
        }

        [Fact]
        public void TheCoopIsFedAndWateredAndItsEggsCollected()
        {
            GameManager game = Begin();
            var coop = Build(2, "coop", 40f, 10f);
            Buy(2, "Chick");
            Pick("grain", "bucket");
            Face(coop);
            Run("press Quickslot4", "seconds 1", "press Interaction", "seconds 2", "press Interaction", "seconds 2");
            Assert.Contains("uiFoodAvailable: 100%", Run("screen"));
            Assert.Equal(1, Held("grain"));
            Run("press Interaction", "seconds 2");
            Assert.Equal("It's full.", Says());
            Assert.Equal(1, Held("grain"));
            Run("press Quickslot5", "seconds 1", "press Interaction", "seconds 2"); // the bucket is empty
            Assert.Equal("There's not enough water.", Says());
            Run("goto WaterPump 0", "seconds 1", "press Interaction", "seconds 2");
            Face(coop);
            Run("press Interaction", "seconds 2");
            Assert.Contains("uiWaterAvailable: 100%", Run("screen"));
            Run("press Quickslot1", "seconds 1", "press Interaction", "seconds 1"); // the watering can is neither
            // Says keeps only the first line, so the list comes joined by " / ". Replacing that
            // with newlines lets it compare with the expected text.
            Assert.Equal("I need one of these in my hands:\nGrain, Bucket", Says().Replace(" / ", "\n"));

            // The chick grows into a chicken, which lays an egg in the coop.
            Wait(() => coop.GetOwnedSaveData.GetAnimalItemsAvailable > 0, 120);
            Face(coop);
            Assert.Contains("uiItemsAvailable: x1", Run("screen"));
            Run("press Quickslot0", "seconds 1", "press Interaction", "seconds 2", "goto Item(Clone) 0", "seconds 1");
            Assert.Equal(1, Held("egg"));
            Assert.Equal(0, coop.GetOwnedSaveData.GetAnimalItemsAvailable);
            // Food was filled to 100 and the chicken has eaten some since, so above 90 is
            // expected.
            Assert.True(SavedWorld().GetListOfPropsCreated.Single(p => p.GetOwnedId == coop.GetOwnedIdByPlayer).GetAnimalFoodQty > 90f);
        }

        [Fact]
        public void TheAnimalMenuShowsRenamesAndSellsAnAnimal()
        {
            GameManager game = Begin();
            Build(2, "coop", 40f, 10f);
            Buy(2, "Chick");
            AnimalController chick = Animals.Single();
            string name = chick.GetMyCreatureOwnedData.GetAnimalName;
            Approach(chick);
            Assert.Contains("uiAnimalInfo: " + name + " / happy", Run("screen")); // its label: name and mood
            Run("press Interaction", "frames 5");
            Assert.Equal(GameState.AnimalOptions, game.GetGameState);
            string screen = Run("click PlayerHud.AnimalOptions_ShowDetails", "screen");
            Assert.Contains("uiAnimalName: " + name, screen);
            Assert.Contains($"uiAnimalHappiness: Happiness: {chick.GetMyCreatureOwnedData.GetAnimalHappiness}%", screen); // hungry and thirsty: below 80
            Assert.Contains("uiAnimalDescription: A chick grows into a chicken that lays eggs.", screen);
            Run("click PlayerHud.AnimalOptions_EditName", "type uiAnimalInputName Bo", "click PlayerHud.AnimalOptions_ChangeName");
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Run("screen")); // too short
            Assert.Equal(name, chick.GetMyCreatureOwnedData.GetAnimalName);
            Run("type uiAnimalInputName Bella", "click PlayerHud.AnimalOptions_ChangeName");
            Assert.Contains("uiAnimalName: Bella", Run("screen"));
            Run("click PlayerHud.AnimalOptions_Pet", "frames 2");
            Assert.Equal(GameState.Playing, game.GetGameState);
            Assert.False(chick.GetAnimalIsBusy);

            int coins = game.GetPlayerCharacterData.GetCoins;
            Approach(chick);
            Run("press Interaction", "frames 5", "click PlayerHud.AnimalOptions_Sell", "click PlayerHud.AnimalOptions_SellConfirm", "frames 2");
            Assert.Equal(coins + 30, game.GetPlayerCharacterData.GetCoins);
            Assert.Empty(Animals);
            Assert.Equal(GameState.Playing, game.GetGameState);
            Assert.Empty(SavedWorld().GetAnimalList);
        }

        [Fact]
        public void ACowCalledToTheStanchionIsMilkedIntoABottle()
        {
            GameManager game = Begin();
            Build(2, "Barn", 42f, 12f);
            var stanchion = Build(2, "Milking", 48f, 6f);
            Buy(2, "Calf");
            Pick("milkBottle");
            // The calf grows into a cow, whose milk is ready after a while.
            Wait(() => Animals.Length == 1 && Animals[0].GetMyCreatureOwnedData.GetAnimalId == AnimalIds.Cow
                && Animals[0].GetMyCreatureOwnedData.GetMilkProgress >= 100f, 120);
            AnimalController cow = Animals[0];
            Face(stanchion);
            Run("press Quickslot0", "seconds 1", "press Interaction", "frames 3");
            Assert.Equal("Calling the cows!", Says());
            Wait(() => stanchion.GetComponentMilkStanchion.IsThereAnAnimalInside(), 30);
            Assert.True(cow.GetCowInsideStanchion);
            Face(stanchion);
            Run("press Interaction", "seconds 1"); // empty hands
            Assert.Equal("I need one of these in my hands:\nMilk bottle", Says().Replace(" / ", "\n"));
            Run("press Quickslot4", "seconds 1", "press Interaction", "seconds 2", "goto Item(Clone) 0", "seconds 1");
            Assert.Equal(1, Held("milk"));
            Assert.Equal(1, Held("milkBottle"));
            // Milking set the progress back. The few seconds since may have added a little, so
            // anything up to 20 passes.
            Assert.InRange(cow.GetMyCreatureOwnedData.GetMilkProgress, 0f, 20f); // milked out (and a few seconds since)
            Assert.False(stanchion.GetComponentMilkStanchion.IsThereAnAnimalInside());
            Assert.False(cow.GetCowInsideStanchion);
        }

        [Fact]
        public void AnimalsGrowProduceAndLoseHeartWithoutFoodAndWater()
        {
            GameManager game = Begin();
            var coop = Build(2, "coop", 40f, 10f);
            Buy(2, "Chick");
            string name = Animals.Single().GetMyCreatureOwnedData.GetAnimalName;
            Wait(() => Animals.Length == 1 && Animals[0].GetMyCreatureOwnedData.IsAdultAnimal, 60); // grown up: a chicken, the same name, the same home
            AnimalSaveData chicken = Animals[0].GetMyCreatureOwnedData;
            Assert.Equal((AnimalIds.Chicken, name, coop.GetOwnedIdByPlayer), (chicken.GetAnimalId, chicken.GetAnimalName, chicken.GetAnimalHomePropId));
            // No food, no water in the coop: each meal and drink missed costs it heart; below 40 it lays no more.
            Wait(() => chicken.GetAnimalHappiness < 40f, 300);
            int eggs = coop.GetOwnedSaveData.GetAnimalItemsAvailable;
            Assert.True(eggs > 0);
            float progress = chicken.GetAnimalItemProgress;
            Run("seconds 5");
            // Below 40 happiness the item progress stays still. Five seconds later it must be the
            // same.
            Assert.Equal(progress, chicken.GetAnimalItemProgress);
            Approach(Animals[0]);
            // The label reads sad from 30 up and very sad below 30.
            Assert.Contains("uiAnimalInfo: " + name + (chicken.GetAnimalHappiness >= 30f ? " / sad" : " / very sad"), Run("screen"));
            // Fed and watered, it cheers up.
            Pick("grain", "bucket");
            Run("goto WaterPump 0", "seconds 1", "press Quickslot5", "seconds 1", "press Interaction", "seconds 2");
            Face(coop);
            Run("press Interaction", "seconds 2", "press Quickslot4", "seconds 1", "press Interaction", "seconds 2");
            float sad = chicken.GetAnimalHappiness;
            // Up to 60 game seconds for the mood to rise by at least 10 once food and water are
            // in.
            Wait(() => chicken.GetAnimalHappiness >= sad + 10f, 60);
            Assert.Equal(chicken.GetAnimalHappiness, SavedWorld().GetAnimalList.Single().GetAnimalHappiness);
        }

        [Fact]
        public void AChickHeldInItsMenuHoldsBackOnlyItsOwnGrowth()
        {
            GameManager game = Begin();
            Build(2, "coop", 40f, 10f);
            Buy(2, "Chick", 2);
            // The first chick of the saved list is kept busy in its menu: the second one still grows into a chicken.
            int first = game.GetSavedDataWorld.GetAnimalList[0].GetAnimalUniqueId;
            AnimalController held = Animals.Single(a => a.GetMyCreatureOwnedData.GetAnimalUniqueId == first);
            // goto finds objects by name, and the two chicks share one.
            held.name = "HeldChick"; // the two chicks look alike: this one is walked up to by its own name
            Approach(held);
            Run("press Interaction", "frames 5");
            Assert.Equal(GameState.AnimalOptions, game.GetGameState);
            Wait(() => game.GetSavedDataWorld.GetAnimalList.Any(a => a.IsAdultAnimal), 60);
            Assert.False(game.GetSavedDataWorld.GetAnimalList.Single(a => a.GetAnimalUniqueId == first).IsAdultAnimal);
        }

        [Fact]
        public void APuppyIsBoughtIntoItsHouseFedPettedRenamedAndSold()
        {
            GameManager game = Begin();
            var house = Build(8, "Pet", 40f, 10f);
            Buy(8, "Puppy");
            // 200 - 40 - 50 = 110.
            Assert.Equal(110, game.GetPlayerCharacterData.GetCoins); // the house 40, the puppy 50
            Assert.Contains("sound: PlayerHud/audioItemCantUse", Buy(8, "Puppy")); // one pet a house
            Assert.Single(Pets);
            Assert.Equal(110, game.GetPlayerCharacterData.GetCoins);

            Pick("petFood");
            Face(house);
            Slot("Pet", 5);
            Run("press Interaction", "seconds 2");
            Assert.Contains("uiFoodAvailable: 50%", Run("screen"));
            Assert.Contains("uiPetsInside: 1/1", Run("screen"));
            Assert.Equal(1, Held("petFood"));

            PetController puppy = Pets.Single();
            string name = puppy.GetMySavedOwnedData.GetPetName;
            Approach(puppy);
            Run("press Interaction", "frames 5");
            Assert.Equal(GameState.PetOptions, game.GetGameState);
            string screen = Run("click PlayerHud.PetOptions_ShowDetails", "screen");
            Assert.Contains("uiPetName: " + name, screen);
            Assert.Contains("uiPetDescription: A loyal dog that loves to play fetch.", screen);
            Run("click PlayerHud.PetOptions_EditName", "type uiPetInputName Rex", "click PlayerHud.PetOptions_ChangeName");
            Assert.Contains("uiPetName: Rex", Run("screen"));
            float happiness = puppy.GetMySavedOwnedData.GetHappiness;
            Run("click PlayerHud.PetOptions_Pet", "seconds 3"); // the player crouches to pet it
            // One petting adds exactly 2 to the puppy's happiness.
            Assert.Equal(happiness + 2f, puppy.GetMySavedOwnedData.GetHappiness);
            Assert.Equal(GameState.Playing, game.GetGameState);

            int coins = game.GetPlayerCharacterData.GetCoins;
            Approach(puppy);
            Run("press Interaction", "frames 5", "click PlayerHud.PetOptions_Sell", "click PlayerHud.PetOptions_SellConfirm", "frames 2");
            Assert.Empty(Pets);
            Assert.Equal(coins, game.GetPlayerCharacterData.GetCoins); // a pet is given away, for nothing
            Assert.Empty(SavedWorld().GetPetList);
        }

        [Fact]
        public void ThePuppyFetchesTheThrownBall()
        {
            GameManager game = Begin();
            Build(8, "Pet", 40f, 10f);
            Buy(8, "Puppy");
            PetController puppy = Pets.Single();
            Pick("petBall");
            Approach(puppy); // it follows the player from now on
            Run("press Quickslot4", "seconds 1", "press Action 20", "frames 5");
            Assert.Equal(0, Held("petBall"));
            Assert.Single(Object.FindObjectsOfType<PropThrowablePetBall>());
            Assert.True(puppy.PetIsGoingAfterBall);
            // It runs after the ball, takes it in its mouth and drops it at the player's feet.
            Wait(() => Object.FindObjectsOfType<PropComponentItem>().Any(i => i.GetItemData == GameData.Item("petBall")), 20);
            Assert.Empty(Object.FindObjectsOfType<PropThrowablePetBall>());
            Assert.False(puppy.PetHasBall);
            Run("seconds 3", "goto Item(Clone) 0", "seconds 2"); // (what is dropped for the player waits a moment)
            Assert.Equal(1, Held("petBall"));
        }

        [Fact]
        public void AFuelledGeneratorPowersTheLampsSprinklersAndMachinesNearIt()
        {
            GameManager game = Begin();
            Pick("coal", "hay");
            var mill = Build(0, "Electric", 38f, 8f);
            var generator = Build(7, "Generator", 41f, 8f);
            var lamp = Build(3, "Lamp", 44f, 8f).GetComponentLights;
            // From the generator at (41, 8): sqrt(5² + 14²) = sqrt(221), about 14.9 m. The near
            // lamp is 3 m away.
            var farLamp = Build(3, "Lamp", 46f, 22f).GetComponentLights; // 15 m from the generator
            Face(mill);
            Run("press Interaction", "seconds 1", "click UiCraftingHandler@Grain.SelectItemToCraft", "click GameManager.CraftingStartItem", "seconds 3");
            Assert.Equal(GameData.Item("grain").GetItemDataId, mill.GetOwnedSaveData.GetCraftingItemId);
            // Ten seconds is the grain's full crafting time, untouched while unpowered.
            Assert.Equal(10f, mill.GetOwnedSaveData.GetCraftingTimerLeft); // no power, no progress
            Assert.True(Shown(mill.GetComponentCrafting, "uiMissingEnergy"));

            Face(generator);
            Run("press Quickslot0", "seconds 1", "press Interaction", "seconds 1");
            Assert.Equal("I need one of these in my hands:\nCoal", Says().Replace(" / ", "\n"));
            Slot("Coal", 5);
            Run("press Interaction", "seconds 3");
            // Coal was picked from the shed, and one piece fed to the generator leaves two held.
            Assert.Contains("uiEnergyTimeLeft: 40 %", Run("screen"));
            Assert.Equal(2, Held("coal"));
            Assert.True(mill.GetOwnedSaveData.GetCraftingTimerLeft < 10f);
            Assert.False(Shown(mill.GetComponentCrafting, "uiMissingEnergy"));
            Assert.True(Powered(lamp));
            Assert.False(Powered(farLamp));

            Sleep(game); // till the night
            Assert.True(game.GetIfItIsNight);
            Assert.True(Lit(lamp));
            Assert.False(Lit(farLamp));
            Assert.True(Shown(farLamp, "uiMissingEnergy"));
            // Fuel started at 40 and must have dropped but not run out while the lamp stayed lit.
            Assert.InRange(generator.GetOwnedSaveData.GetEnergyFuelLeft, 1f, 39f); // it burns its fuel
        }

        [Fact]
        public void ATouristSignsAWorkContractWhenAStaffHouseHasRoom()
        {
            GameManager game = Begin();
            var tourist = Hiring(game);
            Run("press Interaction", "seconds 1");
            Assert.Equal("There is no free staff house.", Says());
            Assert.Equal(2, Held("workContract"));
            var house = Build(5, "Staff", 40f, 10f);
            // The tourist may have been swapped for another during the build. Approach answers the
            // one actually faced.
            tourist = Approach(tourist, t => true);
            Run("press Interaction", "seconds 1");
            Assert.Equal(1, Held("workContract"));
            Assert.False(tourist.gameObject.activeSelf);
            // The staff controller type is named in full because its namespace isn't imported
            // above.
            var staff = Object.FindObjectsOfType<MyScripts.GameDesign.StaffSystem.StaffController>();
            Assert.Single(staff);
            Face(house);
            Assert.Contains("uiStaffText: 1/1", Run("screen"));
            var hired = SavedWorld().GetListOfStaffHired.Single();
            Assert.Equal((StaffType.Housekeeper, house.GetOwnedIdByPlayer), (hired.GetStaffType, hired.GetPropHouseId));
        }

        [Fact]
        public void TheStaffWindowChangesAJobFiresAndSalariesArePaidDaily()
        {
            GameManager game = Begin();
            var tourist = Hiring(game);
            Build(5, "Staff", 40f, 10f);
            Approach(tourist, t => true);
            Run("press Interaction", "seconds 1", "press StaffWindow", "frames 3");
            Assert.Equal(GameState.StaffWindowMode, game.GetGameState);
            var hired = game.GetSavedDataWorld.GetListOfStaffHired.Single();
            string screen = Run("screen");
            Assert.Contains("StaffName0: " + hired.GetStaffName, screen);
            Assert.Contains("StaffRole0: Housekeeper", screen);
            Assert.Contains("StaffSalary0: $50", screen);
            Run("dropdown StaffDropdown0 1", "frames 2");
            screen = Run("screen");
            Assert.Contains("StaffRole0: Seller", screen);
            Assert.Contains("StaffSalary0: $80", screen);
            Assert.Equal(StaffType.ShopWorker, hired.GetStaffType);
            Run("seconds 1", "press StaffWindow", "seconds 1");
            int coins = Coins;
            NextDay(game);
            // After the job change the salary is the seller's 80, taken at the turn of the day.
            Assert.Equal(coins - 80, Coins); // the seller's day
            Run("press StaffWindow", "frames 3", "click PlayerHud.ShowFireButton 0", "click PlayerHud.Staff_FireStaff 0", "frames 3");
            Assert.DoesNotContain("StaffName0", Run("screen"));
            Run("seconds 1", "press StaffWindow", "seconds 1");
            Assert.Empty(Object.FindObjectsOfType<MyScripts.GameDesign.StaffSystem.StaffController>());
            Assert.Empty(SavedWorld().GetListOfStaffHired);
        }

        [Fact]
        public void TouristsVisitTheShopAndBuyWhenServed()
        {
            GameManager game = Begin();
            Tourism(game);
            Run("goto coinPurse 0", "seconds 1", "goto BuildingSite", "seconds 1", "press CreationMenu", "seconds 1",
                "click PlayerHud.CreationSubMenuOpen 4", "click UiCreationSelectHandler@stall.SelectCreation");
            // The stall goes on the building site, not the farm field, so Build's steps are
            // repeated here with the site's coordinates.
            Vector3 at = CameraController.Instance.GetMyCamera.WorldToScreenPoint(new Vector3(14f, 0.2f, 27f));
            Run($"mouse {(int)at.x} {(int)at.y}", "frames 2", "press Action", "seconds 1", "press UICancel/Back", "seconds 1", "press UICancel/Back", "seconds 1");
            var shop = Object.FindObjectsOfType<PropComponentShop>().Single().GetComponent<InteractionHandler>();
            Face(shop);
            Run("press Interaction", "frames 3", "click PlayerHud.ShopTopMenuSelect 1", "click uiShopInventoryParent/UiItemHandler@seeds.SelectItem false",
                "click PlayerHud.ShopAddToChest true", "click PlayerHud.ShopTopMenuSelect 0", "click PlayerHud.ShopOpenToggleButton", "click GameManager.ShopClose");
            // The shop chest holds the five seeds moved in from the inventory.
            Assert.Equal(5, shop.GetOwnedSaveData.GetShopItemList.Single().GetQuantity);
            // Tourists come to look; now and then one wants to buy and waits for the seller.
            Wait(() => Tourists.Any(t => t.GetTouristAction == TouristAction.WaitingForSeller), 400);
            var buyer = Approach(Tourists.First(t => t.GetTouristAction == TouristAction.WaitingForSeller), t => t.GetTouristAction == TouristAction.WaitingForSeller);
            Assert.Contains("uiInfo: " + TouristManager.Instance.GetTouristNameById(buyer.GetTouristId), Run("screen")); // its name over its head
            Run("press Interaction", "seconds 1"); // served
            Assert.NotEqual(TouristAction.WaitingForSeller, buyer.GetTouristAction);
            int left = shop.GetOwnedSaveData.GetShopItemList.Sum(i => i.GetQuantity), earned = shop.GetOwnedSaveData.GetShopCoinsToCollect;
            // Five seeds were stocked. At least one was sold to the served tourist, so 0 to 4 are
            // left.
            Assert.InRange(left, 0, 4);
            Assert.True(earned > 0);
            PropSaveData saved = SavedWorld().GetListOfPropsCreated.Single(p => p.GetOwnedId == shop.GetOwnedIdByPlayer);
            Assert.Equal((left, earned), (saved.GetShopItemList.Sum(i => i.GetQuantity), saved.GetShopCoinsToCollect));
            int coins = Coins;
            // Once the last customers have left the stall, the shop window's coins button hands the takings to the player.
            Wait(() => Tourists.All(t => !t.gameObject.activeSelf || Vector3.Distance(t.transform.position, shop.transform.position) > 3f), 60);
            Face(shop);
            Assert.Contains("uiShopCoinsToCollect: $" + earned, Run("press Interaction", "frames 3", "screen"));
            Run("click GameManager.ShopCollectCoins", "click GameManager.ShopClose");
            Assert.Equal(coins + earned, Coins);
            Assert.Contains("uiCoinsTxt: $" + Coins, Run("frames 2", "screen"));
            Assert.Equal(0, SavedWorld().GetListOfPropsCreated.Single(p => p.GetOwnedId == shop.GetOwnedIdByPlayer).GetShopCoinsToCollect);
        }

        [Fact]
        public void VacancyHousesAreRentedAndPayEachDay()
        {
            GameManager game = Begin();
            var houses = new[] { Build(5, "Vacancy", 36f, 10f), Build(5, "Vacancy", 44f, 10f) };
            // 200 - 2 × 80 = 40.
            Assert.Equal(40, Coins); // 80 a house
            Face(houses[0]);
            string screen = Run("screen");
            Assert.Contains("uiRentValue: $800 per night", screen);
            Assert.Contains("Label: Free", screen);
            // Each night an empty house finds a guest half the time; a guest pays the next night.
            for (int day = 0; day < 6 && !houses.Any(h => h.GetOwnedSaveData.IsGuestInside); day++) NextDay(game);
            int rented = houses.Count(h => h.GetOwnedSaveData.IsGuestInside), coins = Coins;
            Assert.True(rented > 0);
            NextDay(game);
            // Each rented house pays its 800 for the night just passed.
            Assert.Equal(coins + 800 * rented, Coins);
            Face(houses.First(h => h.GetOwnedSaveData.IsGuestInside));
            Assert.Contains("Label: Rented", Run("screen"));
        }
    }
}
