using System.Linq;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.Airship;
using MyScripts.GameDesign.CameraSystem;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.DiarySystem;
using MyScripts.GameDesign.DragIconSystem;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameDesign.Tourists;
using MyScripts.GameDesign.TreasureSystem;
using MyScripts.GameDesign.Tutorial;
using MyScripts.GameDesign.Ui;
using MyScripts.GameDesign.VacancySystem;
using MyScripts.Multiplayer;
using Photon.Pun;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static partial class Scenes
    {
        /// <summary>The island sub-map that Map-Global loads additively (its interiors call back GameManager).</summary>
        public const string PlayerIslandScene = "Map-PlayerIsland";

        /// <summary>
        /// The campaign: GameManager with the managers it looks up, the HUD, the pause menu, the cameras, and the
        /// data it reads (items, spawn points). The player, props and items come from prefabs when the game makes them.
        /// </summary>
        private static void MapGlobal()
        {
            Core();
            Kit.Add<RewiredEventSystem>("EventSystem");
            var hud = Kit.Add<PlayerHud>("PlayerHud");
            var game = Kit.Add<GameManager>("GameManager");
            // Kept as its own step: the HUD is created before the game.
            hud.transform.SetParent(game.transform, false); // the HUD lives under the game: its creation buttons and pre-views find the game in their parents
            var menu = Kit.Add<MainMenu>("PauseMenu");
            MenuWindows(menu);
            Kit.Array(menu, "gameModeWindows", 2);
            var support = Kit.Add<MainMenuSupport>("MainMenuSupport");
            // Two gender slots, and a single character body.
            support.characterGenderScript = new MainMenuCharacter[2];
            support.characterBody = new Transform[1];
            Kit.Array(support, "characterGender", 2);
            Kit.Set(menu, "mainMenuSupport", support);

            Kit.Add<TimeWeatherManager>("TimeWeatherManager");
            Kit.Add<QuestManager>("QuestManager");
            Kit.Add<TutorialSystem>("TutorialSystem");
            Kit.Add<TutorialManager>("TutorialManager");
            Kit.Add<DiaryManager>("DiaryManager");
            Kit.Add<GameEventsManager>("GameEventsManager");
            Kit.Add<AchievementsManager>("AchievementsManager");
            var items = Kit.Add<ItemManager>("ItemManager");
            Kit.Add<NpcManager>("NpcManager");
            Kit.Add<PetsManager>("PetsManager");
            Kit.Add<StaffManager>("StaffManager");
            var tourists = Kit.Add<TouristManager>("TouristManager");
            Kit.Set(tourists, "touristsPrefabs", new[] { Prefabs.Tourist });
            Kit.Set(tourists, "maxNumberOfTourists", 4);
            // Four first names and four surnames, matching the tourist limit of 4.
            Kit.Set(tourists, "_touristsFirstName", new[] { "Alex", "Maria", "Joao", "Lena" });
            Kit.Set(tourists, "_touristsSurname", new[] { "Silva", "Costa", "Moreau", "Berg" });
            Kit.Add<VacancyHouseManager>("VacancyHouseManager");
            House(Kit.Add<PlayerHouseManager>("PlayerHouseManager"));
            var vfx = Kit.Add<VfxSystem>("VfxSystem");
            // The effects it pools: one blank object each, by VfxId and by SceneGroundType.
            Kit.Array(vfx, "vfxPrefabs", VfxId.ExplosionCreature + 1);
            // One slot per SceneGroundType name.
            Kit.Array(vfx, "vfxGroundTypePrefabs", System.Enum.GetNames(typeof(SceneGroundType)).Length);
            Kit.Add<CreaturesManager>("CreaturesManager");
            Kit.Add<PropsManager>("PropsManager");
            Kit.Add<TreasurePlaceManager>("TreasurePlaceManager");
            Kit.Add<AirshipTradeManager>("AirshipTradeManager");
            Kit.Add<DragUIManager>("DragUIManager").gameObject.AddComponent<DragIconRemapper>();
            Kit.Add<UiGamePadHelper>("UiGamePadHelper");
            Kit.Add<UiVirtualKeyboard>("UiVirtualKeyboard");
            Kit.Add<GamepadInputEventHandler>("GamepadInputEventHandler");
            Kit.Add<AutoCheckPastBugs>("AutoCheckPastBugs");
            var bugs = Kit.Add<MyScripts.GameDesign.BugReport.BugReportHandler>("BugReportHandler");
            // The bug report form, in the pause window: it shows while the game is paused.
            Kit.Into(Kit.Get<GameObject>(bugs, "_uiBugReportWindow"), bugs, "_titleField", "_descriptionField", "_feedbackField");
            // Index 1 is the pause window, the same one Gamepad gives a resume button.
            Kit.Into(Kit.Get<MainMenuData[]>(menu, "uiMenuWindows")[1].mainWindow, bugs, "_uiBugReportWindow", "_uiSendingBugWindow");
            Kit.Add<TerrainPainter>("TerrainPainter");
            Kit.Add<CameraController>("CameraController");
            Kit.Add<CameraMiniMap>("CameraMiniMap");
            var online = Kit.Object("Multiplayer");
            // The PhotonView sits on the same object as the match, core and stats components.
            online.AddComponent<PhotonView>();
            online.AddComponent<MultiplayerCore>();
            online.AddComponent<MultiplayerMatch>();
            online.AddComponent<MultiplayerStats>();

            // The item data is filled before the parts run; GroundItem looks items up by nameId
            // through GameData.
            GameData.Fill(items);
            Hud(hud);
            // PlayerIsland reads this list's first entry to size its interiors, so it must exist
            // before that scene loads.
            SpawnPoints(game);
            Kit.Set(game, "playerPrefab", Prefabs.Player);
            Weather(Kit.Find<TimeWeatherManager>());
            Kit.Array(game, "_audioForSeasons", 4);
            // One cover per place. InputArea refills it only if it is empty.
            Kit.Array(game, "uiMapsCovers", System.Enum.GetNames(typeof(WorldScenesAndPoints)).Length);
            Kit.Set(game, "_loadingScreenPrefab", Prefabs.LoadingScreen);
            Kit.Set(menu, "loadingScreenPrefab", Prefabs.LoadingScreen);
            // Alerts: a buff (PlayerBuffs order) at or past its limit warns the player.
            Kit.Set(game, "playerBuffLimits", new[] { 80f, 80f, 80f, 80f, 80f, 80f });
            // The chat's colours: orange for what is featured (or still missing), green for what the player has enough of.
            Kit.Set(game, "_chatFeaturedColor", new Color(1f, 0.5f, 0f));
            Kit.Set(game, "_chatConfirmColor", Color.green);
            // The events list is an empty array, so no game events are listed.
            Kit.Set(Kit.Find<GameEventsManager>(), "_gameEventsList", Kit.Asset<GameEventDataList>("GameEvents", ("EventsList", new GameEventData[0])));
            var saveButton = Kit.Get<UnityEngine.UI.Button>(menu, "_saveGameButton").gameObject;
            if (!saveButton.GetComponent<UiButtonAnimator>()) saveButton.AddComponent<UiButtonAnimator>();
            // The player's house: a building the player can rebase, shown by its pre-view in the creation menu (the house's
            // shape, its levels' buildings in it; off until the house is rebased), placed on the terrain outdoors.
            Kit.Set(game, "_playerHouseCreationData", Kit.Asset<CreationData>("PlayerHouse", ("nameId", "playerHouse"), ("propIdLinked", 0),
                ("buildRegion", CreationRegion.ExteriorEnabled), ("propLayersToBuild", (LayerMask)(1 << GameLayers.Terrain))));
            var houseManager = Kit.Find<PlayerHouseManager>();
            // Named "0" like the pre-views MenuProp names by id. The shape is the box House gave
            // the house, so House must run first.
            var houseView = PreView(hud, "0", Kit.Get<Transform>(houseManager, "_playerHouseParent").GetComponent<BoxCollider>());
            houseView.SetActive(false);
            Kit.Into(houseView, houseManager, "_creationHouseRebaseObjs");
            Kit.Get<UnityEngine.Rendering.Universal.ScriptableRendererData>(menu, "graphicsRenderer").rendererFeatures
                .Add(ScriptableObject.CreateInstance<UnityEngine.Rendering.Universal.ScriptableRendererFeature>());
            InventoryArea(game, hud);
            BuildingArea(game, hud);
            WorldArea(game, hud);
            FarmingArea(game, hud); // after the world's: it adds the pet ball to the throwables the world sets
            StoryArea(game, hud);
            InputArea(game, hud);
            Kit.Wire();
            Kit.AddMissing(hud);
            Kit.Into(Kit.Get<GameObject>(hud, "uiInventoryWindow"), hud, "uiPopupManagementItem"); // the popups just made sit in their windows
            Kit.Into(Kit.Get<GameObject>(hud, "uiTradeWindow"), hud, "_uiPopupManagementTradeItem");
            // The HUD's windows and texts sit under its canvas object, which F11 hides and shows; its sounds, the creation
            // pre-views and the world map's camera stay outside it.
            Transform canvas = Kit.Get<GameObject>(hud, "uiCanvasParent").transform;
            // The canvas is in the list so it is never moved under itself.
            var outside = new[] { canvas, Kit.Get<Transform>(hud, "uiCreationPreVizParent"), Kit.Get<Transform>(hud, "_uiMapCameraParent"), Kit.Get<Camera>(hud, "_uiMapCamera").transform };
            // A snapshot, because moving children while enumerating the HUD's transform would
            // change what is enumerated.
            foreach (Transform part in hud.transform.Cast<Transform>().ToArray())
                if (!outside.Contains(part) && !part.GetComponent<AudioSource>()) part.SetParent(canvas, false);
            Kit.Wire();
            // The sounds' clips: blank, a second long, so that a sound that plays is heard (and shown) for a second.
            foreach (AudioSource sound in Object.FindObjectsOfType<AudioSource>(true)) sound.clip ??= AudioClip.Create("blank", 44100, 1, 44100, false);
        }

        // What each part of the island adds to the scene (the Scenes/MapGlobal.*.cs files): props, NPCs, data, widgets.
        static partial void InventoryArea(GameManager game, PlayerHud hud);
        static partial void BuildingArea(GameManager game, PlayerHud hud);
        static partial void FarmingArea(GameManager game, PlayerHud hud);
        static partial void WorldArea(GameManager game, PlayerHud hud);
        static partial void StoryArea(GameManager game, PlayerHud hud);
        static partial void InputArea(GameManager game, PlayerHud hud);

        /// <summary>The HUD's lists and the UI elements it instantiates.</summary>
        private static void Hud(PlayerHud hud)
        {
            // Thirty catalogue slots.
            Kit.Set(hud, "_catalogueItemsAvailable", new ItemData[30]);
            Kit.Set(hud, "_uiCatalogueBtnPrefab", Prefabs.Ui<UiCatalogueHandler>());
            Kit.Set(hud, "_uiWeddingBtnPrefab", Prefabs.Ui<UiCalendarHandler>());
            // Calendar and wedding buttons share one prefab.
            Kit.Set(hud, "uiCalendarBtnPrefab", Prefabs.Ui<UiCalendarHandler>());
            Kit.Set(hud, "uiItemCollectedPrefab", Prefabs.ItemCollected);
            Kit.Set(hud, "uiMsgToShowPrefab", Prefabs.Ui<UnityEngine.UI.Button>());
            Kit.Set(hud, "uiMsgPrefab", Prefabs.Ui<UiMsgHandler>());
            Kit.Set(hud, "uiQuestItemPrefab", Prefabs.Ui<UiQuestHandler>());
            Kit.Set(hud, "uiQuestPinedPrefab", Prefabs.Ui<UiQuestPined>());
            foreach (string f in new[] { "uiInventoryItemPrefab", "uiShopItemPrefab", "uiStorageItemPrefab", "uiTradeItemPrefab" })
                Kit.Set(hud, f, Prefabs.Ui<UiItemHandler>());
            Kit.Set(hud, "uiTradeVehicleBtnPrefab", Prefabs.Ui<UiVehicleTradeHandler>());
            Kit.Set(hud, "uiCreationButtonPrefab", Prefabs.Ui<UiCreationSelectHandler>());
            // The lists the HUD indexes: by item type (+1 for "all"), colours, windows, quick slots, buffs, seasons, places, characters.
            int itemTypes = (int)ItemType.Special + 2, characters = System.Enum.GetValues(typeof(CharacterIds)).Cast<int>().Distinct().Count();
            foreach ((string field, int n) in new[] { ("uiInventorySubMenuBtns", itemTypes), ("uiInventorySubMenuImgs", itemTypes),
                ("uiShopColorButtons", 9), ("uiShopColorsImg", 9), ("uiShopColorsSelectOptions", 9), ("uiShopIconsSelectOptions", 9),
                ("topMenuButtons", 12), ("uiShopMenuButton", 3), ("uiCraftingItems", 20), ("uiCraftingItemTypesBtns", itemTypes),
                ("uiChatAnswersOptions", 4), ("uiChatAnswersOptionsBtn", 4), ("uiSeasonImgs", 4), ("uiSailingDestinations", 16),
                ("uiNpcRelationshipsList", characters), ("_uiScrollBars", 1), ("uiInventoryEquippedImg", 6),
                ("uiCraftingReqItemsObj", 4), ("uiCraftingReqItemsPic", 4), ("uiCraftingReqItemsName", 4), ("uiCraftingReqItemsQty", 4),
                ("_uiCraftingReqItemsFromStorageIcon", 4), ("uiCreationReqItemsObj", 4), ("uiCreationReqItemsPic", 4),
                ("uiCreationReqItemsName", 4), ("uiCreationReqItemsQty", 4), ("uiCreationDataList", 9),
                ("uiBuffersList", 6), ("uiBuffersImgToFillList", 6), ("uiQuickSlotButtons", 10), ("uiQuickSlotsBg", 10),
                ("uiQuickSlotsResBar", 10), ("uiItemQuickSlots", 10), ("uiQuickSlotsBorder", 10), ("uiQuickSlotsResistance", 10),
                ("uiQuickSlotsTxt", 10) })
                Kit.Array(hud, field, n);
            foreach (GameObject buff in Kit.Get<GameObject[]>(hud, "uiBuffersList")) buff.AddComponent<Animator>();
            foreach (GameObject craft in Kit.Get<GameObject[]>(hud, "uiCraftingItems")) craft.AddComponent<UiCraftingHandler>();
            // Indexed by CharacterIds (its aliases of the player share index 0).
            Kit.Set(hud, "charactersNames", System.Enum.GetValues(typeof(CharacterIds)).Cast<int>().Distinct()
                .Select(v => v == 0 ? "Player" : ((CharacterIds)v).ToString()).ToArray());
            foreach (UiCreationData menu in Kit.Get<UiCreationData[]>(hud, "uiCreationDataList")) Kit.AddMissing(hud, menu);
            var skills = Kit.Get<UiSkillsData>(hud, "uiSkillsData");
            // Ten skills, each handler told its own id from 0 to 9 and given ten stars.
            foreach (string f in new[] { "skillHandlers", "skillXpBars", "skillXpProgress" }) Kit.Array(hud, f, 10, skills);
            for (int i = 0; i < skills.skillHandlers.Length; i++)
            {
                Kit.Set(skills.skillHandlers[i], "uiSkillId", i);
                Kit.Array(skills.skillHandlers[i], "uiSkillStars", 10);
            }
        }

        /// <summary>Time and weather: the seasons' looks, weather sounds and the island's terrain data.</summary>
        private static void Weather(TimeWeatherManager weather)
        {
            // Four seasons and two special looks; the sounds and terrain data have one entry each.
            foreach ((string field, int n) in new[] { ("seasonPostProcessing", 4), ("postProcessingSpecials", 2), ("weatherRainClips", 1),
                ("weatherSnowClips", 1), ("weatherThunderClips", 1), ("weatherRainDetailsPerTerrain", 1), ("terrainLayersNormal", 1),
                ("terrainLayersFall", 1), ("terrainLayersSnow", 1), ("terrainDataList", 1) })
                Kit.Array(weather, field, n);
        }

        /// <summary>
        /// The player's house: three levels, the coins each upgrade costs, their buildings and pictures. It stands south-west
        /// of the spawn: a solid box on the prop layer behind its base point (where the player stands to move it: rebase),
        /// its levels' buildings, its door on the west side (into its room, spawn id 1) and its mailbox by the door on it.
        /// </summary>
        private static void House(PlayerHouseManager house)
        {
            // The first level costs nothing, then 1500 and 4000 coins: one entry per level.
            Kit.Set(house, "_upgradeCosts", new[] { 0, 1500, 4000 });
            foreach (string f in new[] { "_houseBuildings", "_upgradePictures", "_creationHouseRebaseObjs", "_wallMaterials", "_roofMaterials", "_wallPillarMaterials", "_floorMaterials" })
                Kit.Array(house, f, 3);
            var home = FixedProp("PlayerHouse", InteractionType.NoInteraction, new Vector3(-20f, 0f, -28f));
            home.gameObject.tag = "PropNormal";
            var box = home.GetComponent<BoxCollider>();
            (box.size, box.center) = (new Vector3(4f, 3f, 4f), new Vector3(0f, 1.45f, -2f));
            Kit.Set(home, "_special_isPlayerHouse", true);
            Kit.Set(house, "_playerHouseParent", home.transform);
            Kit.Into(home.gameObject, house, "_houseBuildings");
            // The door keeps its world position when it moves under the house.
            Door("HouseDoor", new Vector3(-22.5f, 1f, -30f), WorldScenesAndPoints.PlayerIsland, HouseRoom, true).transform.SetParent(home.transform, true);
            Place("PropStatic_MailboxPlayer", StoryPlaces["Mailbox"]).SetParent(home.transform, true); // the day's letter stands in it
        }

        /// <summary>Where players appear: the player island (its sub-map scene, a spawn point outdoors, what sailing home costs).</summary>
        private static void SpawnPoints(GameManager game)
        {
            // One spawn entry; PlayerIsland reads its first element.
            var spawns = (PlayerSpawnPointData[])Kit.Array(game, "playerSpawnList", 1);
            spawns[0].SceneName = PlayerIslandScene;
            spawns[0].WorldScenePoint = WorldScenesAndPoints.PlayerIsland;
            spawns[0].SpawnPointsTransform = new[] { Spawn("PlayerIslandSpawn0", 0f) };
            spawns[0].SpawnSceneAmbientType = new[] { SceneAmbientType.Outdoor };
            spawns[0].BoatToRePosition = "PlayerIslandPier";
            // The boat sails home from the other islands: the trip back costs what the trip to Coral Island does.
            (spawns[0].BoatSailAvailable, spawns[0].TravelFuelCosts, spawns[0].TravelAttrition) = (true, 30f, 20f);
            // Two online spawns, 2 m apart at x 5 and 7.
            Kit.Set(game, "_multiplayerSpawnPlaces", new[] { Spawn("HomeSpawn0", 5f), Spawn("HomeSpawn1", 7f) });
        }

        /// <summary>A spawn point standing on the ground (a body's feet are a metre below its centre).</summary>
        private static Transform Spawn(string name, float x)
        {
            Transform t = Kit.Object(name).transform;
            t.position = new Vector3(x, 1f, 0f);
            return t;
        }

        /// <summary>The player island's own scene: its interiors (by spawn id, off until the player goes in) hand themselves to GameManager.</summary>
        private static void PlayerIsland()
        {
            var interiors = Kit.Add<SubMapInteriorHandler>("PlayerIslandInteriors");
            Kit.Set(interiors, "_enableAllInteriorsForOnline", false);
            // One interior slot per spawn point: one here, since SpawnPoints gives one.
            Kit.Set(interiors, "sceneInteriors", new GameObject[GameManager.Instance.GetPlayerSpawnList[0].SpawnPointsTransform.Length]);
            // The name must match the spawn entry's BoatToRePosition.
            Kit.Object("PlayerIslandPier");
            // The ground: a wide solid box on the terrain layer, its top at height 0.
            var ground = Kit.Add<BoxCollider>("Ground");
            ground.gameObject.layer = GameLayers.Terrain;
            ground.size = new Vector3(2000f, 1f, 2000f);
            // The box is 1 m thick and centred at -0.5, so its top is at 0 and spawns at height 1
            // stand a metre above it.
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            WorldIsland();
            InventoryIsland();
        }

        /// <summary>
        /// A prop of the creation menu: its prefab joins the props list (its id is its place there; the first place is the
        /// player house's), its creation data the game's list, and its pre-view (the prefab's shape, shown while placing
        /// it) the HUD's, named by its id and by each other name given.
        /// </summary>
        private static int MenuProp(GameManager game, PlayerHud hud, GameObject prefab, CreationData data, params string[] preViews)
        {
            var props = Kit.Find<PropsManager>();
            var list = (Kit.Get<GameObject[]>(props, "listOfPropsPrefabs") ?? new GameObject[0]).ToList();
            // An empty list first gets the house spot, so id 0 always belongs to the house.
            if (list.Count == 0) list.Add(Prefabs.HouseSpot);
            // A prefab already listed keeps its first id; it is never added twice.
            if (!list.Contains(prefab)) list.Add(prefab);
            int id = list.IndexOf(prefab);
            Kit.Set(props, "listOfPropsPrefabs", list.ToArray());
            Kit.Set(prefab.GetComponent<InteractionHandler>(), "prefabInstanceId", id);
            Kit.Set(data, "propIdLinked", id);
            Offer(game, data);
            // The pre-view named by the id comes first, then any other names given.
            foreach (string name in preViews.Prepend(id.ToString())) PreView(hud, name, prefab.GetComponent<BoxCollider>());
            return id;
        }

        /// <summary>The creation data joins the game's list (what the creation menu shows).</summary>
        private static void Offer(GameManager game, CreationData data) =>
            Kit.Set(game, "creationDataObjsList", (Kit.Get<CreationData[]>(game, "creationDataObjsList") ?? new CreationData[0]).Append(data).ToArray());

        /// <summary>A pre-view the HUD holds by name: the shape shown while placing (a trigger on a still body that tells the game where it fits).</summary>
        private static GameObject PreView(PlayerHud hud, string name, BoxCollider shape)
        {
            var preViz = Kit.Object(name, Kit.Get<Transform>(hud, "uiCreationPreVizParent"));
            var box = preViz.AddComponent<BoxCollider>();
            (box.size, box.center) = shape != null ? (shape.size, shape.center) : (Vector3.one * 0.5f, Vector3.up * 0.3f);
            preViz.AddComponent<Rigidbody>().isKinematic = true;
            preViz.AddComponent<CreationPreVizHandler>();
            return preViz;
        }

        /// <summary>An item lying on the ground: the item prefab with its data, quantity and what is left of its resistance (a bucket's: the water it holds).</summary>
        private static void GroundItem(string nameId, Vector3 at, int quantity, float? resistance = null)
        {
            var item = Object.Instantiate(Prefabs.Item, at, Quaternion.identity).GetComponent<PropComponentItem>();
            item.name = nameId;
            item.SetItemData(GameData.Item(nameId));
            // Only a null resistance falls back to the item's base; 0 is kept.
            item.SetResistanceLeft(resistance ?? GameData.Item(nameId).GetBaseResistance);
            Kit.Set(item, "dropQuantity", quantity);
        }

        /// <summary>A townsperson in the NPC manager's lists, which are indexed by CharacterIds: its data (with its prefab) and where it spawns.</summary>
        private static void Townsperson(NpcLogicData data, Transform home)
        {
            var manager = Kit.Find<NpcManager>();
            // Slots cover ids 0 to Pilot; a larger id would fall outside both lists.
            int size = (int)CharacterIds.Pilot + 1;
            var list = Kit.Get<System.Collections.Generic.List<NpcLogicData>>(manager, "npcList") ?? new System.Collections.Generic.List<NpcLogicData>();
            while (list.Count < size) list.Add(null);
            var spawns = (Kit.Get<Transform[]>(manager, "npcSpawnStart") ?? new Transform[0]).ToList();
            while (spawns.Count < size) spawns.Add(null);
            Kit.Set(data, "npcPrefab", Prefabs.Npc(data));
            // A second call with the same id replaces the first.
            list[(int)data.GetNpcId] = data;
            spawns[(int)data.GetNpcId] = home;
            Kit.Set(manager, "npcList", list);
            Kit.Set(manager, "npcSpawnStart", spawns.ToArray());
        }

        /// <summary>What the world's part puts on the island's own scene (MapGlobal.World.cs).</summary>
        static partial void WorldIsland();
        /// <summary>What the inventory's part puts on the island's own scene (MapGlobal.Inventory.cs).</summary>
        static partial void InventoryIsland();
    }
}
