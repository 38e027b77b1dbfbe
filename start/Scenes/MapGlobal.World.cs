using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Airship;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.TreasureSystem;
using MyScripts.GameDesign.Ui;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The world's part: the places of the island and the sub-maps around it (a point of interest, a shop's doors, a
    /// bridge to the Island of Six, the pier with the captain and the docks, the airship's hill), what lives there
    /// (crabs, butterflies, birds, fish), what is found there (treasure, things lying about) and the vehicles.
    /// Names are ids of the language file (sections poi, item, creation, text).
    /// </summary>
    public static partial class Scenes
    {
        public const string IslandOfSixScene = "Map-IslandOfSix", Island1Scene = "Map-Island1", Island2Scene = "Map-Island2";

        /// <summary>Spawn ids on the player island: 1 the house's room (revive), 2 in the shop, 3 at its door, 4 at the bridge, 5 at the house's door, 10 the pier, 18 the airship's hill.</summary>
        public const int HouseRoom = 1, ShopInside = 2, ShopOutside = 3, BridgeEnd = 4, HouseFront = 5, PierArrival = 10, HillArrival = 18;

        static partial void WorldArea(GameManager game, PlayerHud hud)
        {
            Host.RegisterScene(IslandOfSixScene, IslandOfSix);
            Host.RegisterScene(Island1Scene, () => OtherIsland("Island1", new Vector3(0f, 0f, 600f)));
            Host.RegisterScene(Island2Scene, () =>
            {
                OtherIsland("Island2", new Vector3(600f, 0f, 600f));
                FixedProp("Island2Gangway", InteractionType.SailFromAirship, new Vector3(600f, 0.5f, 596f));
            });
            WorldSpawnPoints(game);
            Kit.Set(game, "placeDiscoveredSkill", SkillType.Exploration);
            // The weather heard indoors: rain and snow on a house's roof (1), rain in a cave (2).
            var weather = Kit.Find<TimeWeatherManager>();
            if (Kit.Get<AudioClip[]>(weather, "weatherRainClips").Length < 3) Kit.Array(weather, "weatherRainClips", 3);
            if (Kit.Get<AudioClip[]>(weather, "weatherSnowClips").Length < 2) Kit.Array(weather, "weatherSnowClips", 2);
            TreasureSpots();
            Creatures();
            Vehicles(game, hud);
            Sailing(hud);
            Townspeople();
            Airship();
            Kit.Set(game, "throwableItemsPrefabs", new[] { Prefabs.Bomb });
            GroundItem("treasureMap", new Vector3(-30f, 0.5f, -30f), 4);
            GroundItem("sword", new Vector3(-40f, 0.5f, 20f), 1);
            GroundItem("bomb", new Vector3(-40f, 0.5f, 24f), 2);
            GroundItem("bugNet", new Vector3(50f, 0.5f, 20f), 1);
            GroundItem("fishingRod", new Vector3(30f, 0.5f, -55f), 1);
            GroundItem("fishingBait", new Vector3(30f, 0.5f, -65f), 3);
            // The fishing alert (the moment to pull): its mark.
            Kit.Add<TMPro.TextMeshProUGUI>("fishingHitAlert", Kit.Get<GameObject>(hud, "_uiFishingHitAlert").transform).text = "!";
        }

        /// <summary>
        /// The creatures and wild animals: a beach and rocks north-west where a spiky crab comes out when the player is near; a
        /// meadow north-east where butterflies walk towards its edge, a tree birds come from, a perch they land on and a
        /// boulder next to it (a swing that hits it scares them away).
        /// </summary>
        private static void Creatures()
        {
            var creatures = Kit.Find<CreaturesManager>();
            Kit.Set(creatures, "creatureEnemyList", new[] { Kit.Get<CreatureEnemyData>(Prefabs.Crab.GetComponent<CreatureController>(), "myCreatureData") });
            Kit.Set(creatures, "maxCreaturesByType", 2);
            foreach ((string name, float z) in new[] { ("CrabBeach", 40f), ("CrabRocks", 80f) })
            {
                var beach = Kit.Add<CreatureRegionHandler>(name, creatures.transform);
                beach.transform.position = new Vector3(-60f, 0.5f, z);
                Kit.Set(beach, "creaturesManager", creatures);
                Kit.Set(beach, "region", WorldScenesAndPoints.PlayerIsland);
                Kit.Set(beach, "enemiesToSpawn", new[] { CreatureEnemyId.SpikyCrab });
                Kit.Set(beach, "maxEnemiesToActivate", 1);
                Kit.Set(beach, "_enemiesLevel", CreatureLevel.Level1);
            }

            Kit.Set(creatures, "spawnEnvAnimals", true);
            Kit.Set(creatures, "maxEnvAnimalsPooling", 2);
            Kit.Set(creatures, "maxAnimalsAliveOnScene", new[] { 1, 1, 1 });
            Kit.Set(creatures, "envAnimalsSpawnParent", Kit.Object("WildAnimals").transform);
            Kit.Set(creatures, "envAnimalsToSpawn", Enumerable.Range(0, (int)EnvAnimalId.Insect_butterfly + 1)
                .Select(i => new EnvAnimalsVariations { AnimalType = (EnvAnimalId)i, AnimalPrefabs = new[] { Prefabs.WildAnimal((EnvAnimalId)i) } }).ToArray());
            WildSpot("ButterflyMeadow", new Vector3(60f, 0.5f, 30f), EnvAnimalId.Insect_butterfly, false);
            Point("MeadowEdge", new Vector3(70f, 0.5f, 30f)).tag = "EnvAnimalGroundDestinations";
            WildSpot("BirdTree", new Vector3(60f, 4f, 60f), EnvAnimalId.Bird, true);
            Point("BirdsAway", new Vector3(30f, 6f, 30f)).tag = "EnvAnimalFlyDestinations";
            var perch = Kit.Add<BoxCollider>("BirdPerch");
            perch.transform.position = new Vector3(52f, 0.5f, 52f);
            perch.gameObject.layer = Prefabs.BirdPerchLayer;
            var rock = FixedProp("Boulder", InteractionType.ResourceStone, new Vector3(54f, 0.5f, 52f));
            rock.gameObject.tag = "PropNormal";
            Kit.Set(rock, "indestructible", true);
            Kit.Set(rock, "sceneryPropId", 14002);
        }

        /// <summary>
        /// The vehicles: the boat and the bicycle in the game's list, the boat's fuel and repair items, its model at the
        /// pier; the garage and the bicycle in the creation menu's Vehicles tab (their pre-views); gas and repair kits
        /// lying by the building site.
        /// </summary>
        private static void Vehicles(GameManager game, PlayerHud hud)
        {
            Kit.Set(game, "vehiclesList", new[] { Prefabs.BoatData, Prefabs.BicycleData });
            Kit.Set(game, "vehicleFuelId", GameData.Item("gasCan").GetItemDataId);
            Kit.Set(game, "vehicleRepairKitId", GameData.Item("repairKit").GetItemDataId);
            Kit.Array(game, "boatsAtThePier", 1);
            MenuProp(game, hud, Prefabs.Garage, Prefabs.GarageData, Prefabs.BicycleData.name); // (a garage's box for the bicycle's pre-view too)
            Offer(game, Prefabs.BicycleBuild);
            GroundItem("repairKit", new Vector3(30f, 0.5f, 20f), 2);
            GroundItem("gasCan", new Vector3(30f, 0.5f, 16f), 2);
            Kit.Into(Kit.Get<GameObject>(hud, "_uiVehicleHudWindow"), hud, "_uiVehicleRepairTxt"); // the vehicle's HUD shows only while driving
            Kit.Into(Kit.Get<GameObject>(hud, "_uiVehicleFuelWindow"), hud, "_uiVehicleFuelTxt");
        }

        /// <summary>The sailing window: a button per map (the boat's destinations), its texts inside it (the boat's, the trip's, its message); the trip's loading screens' texts in them.</summary>
        private static void Sailing(PlayerHud hud)
        {
            foreach (GameObject destination in Kit.Get<GameObject[]>(hud, "uiSailingDestinations"))
            {
                destination.AddComponent<UnityEngine.UI.Button>();
                destination.AddComponent<UiButtonAnimator>();
                destination.AddComponent<Animator>();
            }
            Kit.Into(Kit.Get<GameObject>(hud, "uiSailingWindow"), hud, "uiSailingBoatFuel", "uiSailingBoatResistance", "uiSailingMsgBg",
                "uiSailingDestinyWindow", "_uiSailingFuelBtn", "_uiSailingRepairBtn", "_uiSailingAirshipDestination", "_uiSailingAirshipBackHome");
            Kit.Into(Kit.Get<GameObject>(hud, "uiSailingMsgBg"), hud, "uiSailingMsgText");
            Kit.Into(Kit.Get<GameObject>(hud, "uiSailingDestinyWindow"), hud, "uiSailingDestinyFuel", "uiSailingDestinyAttrition",
                "uiSailingDestinyName", "uiSailingDestinyNameAirship", "uiSailingAirshipCoins");
            Kit.Into(Kit.Get<GameObject>(hud, "uiTransitionLoading"), hud, "uiTransitionText"); // the trip's loading screens
            Kit.Into(Kit.Get<GameObject>(hud, "sceneLoadingBg"), hud, "sceneLoadingText");
        }

        /// <summary>
        /// The townspeople of the world's part, in the NPC manager's list: the captain, who sells the boat at the pier
        /// (working there all day), and the airship's pilot, who stays by the hill.
        /// </summary>
        private static void Townspeople()
        {
            foreach ((CharacterIds id, Vector3 at, bool trader) in new[] { (CharacterIds.Captain, new Vector3(4f, 1f, 44f), true), (CharacterIds.Pilot, new Vector3(-37f, 1f, 40f), false) })
            {
                Transform home = Point(id + "Place", at);
                NpcLogicData data = Kit.Asset<NpcLogicData>(id.ToString(), ("npcId", id), ("chatAvatars", new Sprite[5]), ("favoriteFood", GameData.Item("fish")),
                    ("bedParentObject", home.name), ("routes", new[] { new NpcRoutesData { destination = home.name, setWorking = trader } }),
                    ("chatDataList", new NpcChatData[0]), ("canTradeAtWork", trader), ("tradeIsVehicles", trader), ("vehiclesToSell", new[] { Prefabs.BoatData }), ("_birthdayEvent", Birthday(id)));
                Townsperson(data, home);
                if (id == CharacterIds.Pilot) Kit.Set(Kit.Find<NpcManager>(), "_pilotNewSpawnPoint", home);
            }
        }

        /// <summary>
        /// The airship: it waits high south of the hill and flies north to it (its waypoints), where its sail prop (the
        /// way aboard) shows when it lands.
        /// </summary>
        private static void Airship()
        {
            var airship = Kit.Add<AirshipController>("Airship");
            airship.transform.position = new Vector3(-40f, 6f, -20f);
            Kit.Set(airship, "_waypointsToHill", new[] { Point("AirshipOverHill", new Vector3(-40f, 6f, 36f)) });
            Kit.Set(airship, "_waypointsToHome", new[] { Point("AirshipAway", new Vector3(-40f, 6f, -20f)) });
            var trade = Kit.Find<AirshipTradeManager>();
            Kit.Set(trade, "_airship", airship);
            Kit.Set(trade, "_sailProp", FixedProp("AirshipGangway", InteractionType.SailFromAirship, new Vector3(-40f, 0.5f, 38f)).gameObject);
        }

        /// <summary>
        /// A prop standing in this scene (not built, not saved): a box on the prop layer with its interaction, such as the
        /// way aboard the airship (its trips) or the docks a boat sails from.
        /// </summary>
        private static InteractionHandler FixedProp(string name, InteractionType kind, Vector3 at, Transform parent = null)
        {
            var box = Kit.Add<BoxCollider>(name, parent);
            box.transform.position = at;
            box.gameObject.layer = GameLayers.Prop;
            var prop = box.gameObject.AddComponent<InteractionHandler>();
            Kit.Set(prop, "interactionType", kind);
            Kit.Set(prop, "fixedInScene", true);
            return prop;
        }

        /// <summary>Where wild animals of a kind come from, by day.</summary>
        private static void WildSpot(string name, Vector3 at, EnvAnimalId kind, bool flying)
        {
            var spot = Kit.Add<EnvAnimalSpawnHold>(name);
            spot.transform.position = at;
            spot.tag = "EnvAnimalSpawnPoint";
            spot.TypeOfEnvAnimalId = kind;
            spot.IsFlying = flying;
            spot.DaySpawn = true;
        }


        /// <summary>
        /// The places a treasure map can mark (four, west of the spawn): a dig spot with its ground mark and its mark on
        /// the world map, and the chest buried under it that gives a golden pearl or a coin pouch.
        /// </summary>
        private static void TreasureSpots()
        {
            var spots = new TreasureHandler[4];
            var manager = Kit.Find<TreasurePlaceManager>();
            for (int i = 0; i < spots.Length; i++)
            {
                var spot = Kit.Add<BoxCollider>("TreasureSpot" + i);
                spot.transform.position = new Vector3(-30f - 4f * i, 0.5f, -40f);
                var handler = spots[i] = spot.gameObject.AddComponent<TreasureHandler>();
                Kit.Set(handler, "_treasurePlaceManager", manager);
                Kit.Set(handler, "_buryHeights", new[] { -0.3f, -0.15f, 0f });
                var mapMark = Kit.Add<TMPro.TextMeshProUGUI>(spot.name, Kit.Get<GameObject>(handler, "_miniMapIcon").transform);
                mapMark.text = "X";
                Kit.Get<GameObject>(handler, "_miniMapIcon").transform.SetParent(Kit.Get<GameObject>(handler, "_miniMapParent").transform, false);

                var prop = FixedProp("TreasureChest" + i, InteractionType.TreasurePlace, spot.transform.position, spot.transform);
                var treasure = prop.gameObject.AddComponent<PropComponentTreasure>();
                Kit.Set(treasure, "_itemsToGive", new[] { GameData.Item("goldenPearl"), GameData.Item("coinPouch") });
                Kit.Set(treasure, "_treasureHandler", handler);
                Kit.Set(prop, "_propComponentTreasure", treasure);
                Kit.Set(handler, "_propAsTreasure", prop.gameObject);
            }
            Kit.Set(manager, "_treasureSpotList", spots);
            Kit.Set(manager, "_mapItemData", GameData.Item("treasureMap"));
        }

        /// <summary>
        /// The spawn points of the maps the world's jobs go to: the player island's own (up to the airship's hill),
        /// the Island of Six (by the bridge), Island 1 (by boat) and Island 2 (by airship); each map's scene and name.
        /// </summary>
        private static void WorldSpawnPoints(GameManager game)
        {
            var spawns = Kit.Get<PlayerSpawnPointData[]>(game, "playerSpawnList").ToList();
            while (spawns.Count <= (int)WorldScenesAndPoints.Island2) spawns.Add((PlayerSpawnPointData)Host.NewSerialized(typeof(PlayerSpawnPointData), game));
            Kit.Set(game, "playerSpawnList", spawns.ToArray());

            PlayerSpawnPointData island = spawns[0];
            var points = island.SpawnPointsTransform.ToList();
            var ambients = island.SpawnSceneAmbientType.ToList();
            (string name, Vector3 at, SceneAmbientType ambient)[] own =
            {
                ("HouseRoom", new Vector3(-10f, 1f, -200f), SceneAmbientType.IndoorHouse),
                ("ShopInside", new Vector3(10f, 1f, -200f), SceneAmbientType.IndoorHouse),
                ("ShopOutside", new Vector3(10f, 1f, -27f), SceneAmbientType.Outdoor),
                ("BridgeEnd", new Vector3(93f, 1f, 0f), SceneAmbientType.Outdoor),
                ("HouseFront", new Vector3(-25f, 1f, -30f), SceneAmbientType.Outdoor),
            };
            for (int id = points.Count; id <= HillArrival; id++)
            {
                (string name, Vector3 at, SceneAmbientType ambient) p = id - 1 < own.Length ? own[id - 1]
                    : id == PierArrival ? ("PierArrival", new Vector3(0f, 1f, 40f), SceneAmbientType.Outdoor)
                    : id == HillArrival ? ("HillArrival", new Vector3(-40f, 1f, 40f), SceneAmbientType.Outdoor)
                    : (null, default, SceneAmbientType.Outdoor);
                points.Add(p.name == null ? points[0] : Point(p.name, p.at));
                ambients.Add(p.ambient);
            }
            points[HouseFront].SetParent(Kit.Get<Transform>(Kit.Find<PlayerHouseManager>(), "_playerHouseParent"), true); // it moves with the house
            island.SpawnPointsTransform = points.ToArray();
            island.SpawnSceneAmbientType = ambients.ToArray();
            island.PoiName = string.IsNullOrEmpty(island.PoiName) ? "poi_playerIsland" : island.PoiName;
            // The island's terrain in the global scene (shown while the player is on the island): what things lying in
            // this scene rest on before the island's own scene has loaded.
            var terrain = Kit.Add<BoxCollider>("PlayerIslandTerrain");
            terrain.gameObject.layer = GameLayers.Terrain;
            terrain.size = new Vector3(2000f, 1f, 2000f);
            terrain.transform.position = new Vector3(0f, -0.5f, 0f);
            island.Terrains = island.Terrains.Append(terrain.gameObject).ToArray();

            Map(spawns[(int)WorldScenesAndPoints.IslandOfSix], IslandOfSixScene, "poi_islandOfSix", Point("IslandOfSixArrival", new Vector3(100f, 1f, 0f)), false);
            Map(spawns[(int)WorldScenesAndPoints.Island1], Island1Scene, "poi_island1", Point("Island1Arrival", new Vector3(0f, 1f, 600f)), true, 30f, 20f);
            Map(spawns[(int)WorldScenesAndPoints.Island2], Island2Scene, "poi_island2", Point("Island2Arrival", new Vector3(600f, 1f, 600f)), false);
        }

        /// <summary>A map's entry: its scene, its name, where the player arrives, whether a boat may sail there and what a trip costs.</summary>
        private static void Map(PlayerSpawnPointData map, string scene, string poi, Transform arrival, bool sail, float fuel = 0f, float hull = 0f)
        {
            if (!string.IsNullOrEmpty(map.SceneName) && map.SceneName != scene) return;
            map.SceneName = scene;
            map.PoiName = poi;
            map.BoatToRePosition = scene.Substring(4) + "Pier";
            map.BoatSailAvailable = sail;
            map.TravelFuelCosts = fuel;
            map.TravelAttrition = hull;
            map.SpawnPointsTransform = new[] { arrival };
            map.SpawnSceneAmbientType = new[] { SceneAmbientType.Outdoor };
        }

        /// <summary>A spot in the world (its feet on the ground).</summary>
        private static Transform Point(string name, Vector3 at)
        {
            Transform t = Kit.Object(name).transform;
            t.position = at;
            return t;
        }

        /// <summary>A trigger zone (a sphere) with the game's component that reacts to the player walking in.</summary>
        private static T Zone<T>(string name, Vector3 at, float radius) where T : Component
        {
            var zone = Kit.Add<SphereCollider>(name);
            zone.isTrigger = true;
            zone.radius = radius;
            zone.transform.position = at;
            return zone.gameObject.AddComponent<T>();
        }

        /// <summary>The island's own places: a point of interest, a shop's doors, the pond, the docks, a thorn bush and poisonous mushrooms, the bridge to the Island of Six.</summary>
        static partial void WorldIsland()
        {
            Kit.Set(Zone<PoiTrigger>("OldLighthouse", new Vector3(0f, 1f, -30f), 3f), "poiId", "poi_oldLighthouse");

            Door("ShopDoor", new Vector3(10f, 1f, -30f), WorldScenesAndPoints.PlayerIsland, ShopInside, true);
            Door("ShopExitDoor", new Vector3(10f, 1f, -203f), WorldScenesAndPoints.PlayerIsland, ShopOutside, false).transform.SetParent(Interior(ShopInside, "ShopInterior"), true);
            Door("HouseExitDoor", new Vector3(-10f, 1f, -203f), WorldScenesAndPoints.PlayerIsland, HouseFront, false).transform.SetParent(Interior(HouseRoom, "HouseRoomInterior"), true);

            Pond();
            FixedProp("Docks", InteractionType.SailFromDocks, new Vector3(0f, 0.5f, 46f));
            Kit.Set(Zone<PropDamagePlayer>("ThornBush", new Vector3(20f, 1f, -30f), 0.8f), "normalDamage", 10f);
            var mushrooms = Zone<PropDamagePlayer>("PoisonMushrooms", new Vector3(24f, 1f, -30f), 0.8f);
            Kit.Set(mushrooms, "_hasPoisonDamage", true);
            Kit.Set(mushrooms, "poisonTimer", 20f);

            var bridge = Zone<SubMapTransition>("BridgeToIslandOfSix", new Vector3(100f, 1f, 0f), 1f);
            Kit.Set(bridge, "pointToGo", WorldScenesAndPoints.IslandOfSix);
            Kit.Set(bridge, "playerSpawnPointId", 0);
        }

        /// <summary>
        /// A pond east of the lighthouse: its water (a trigger tagged Water, which the bait lands in) and a spot under
        /// it where fish are (a scenery prop on the fish spot layer), the same fish all year.
        /// </summary>
        private static void Pond()
        {
            var water = Kit.Add<BoxCollider>("Pond");
            water.isTrigger = true;
            water.tag = "Water";
            water.size = new Vector3(10f, 2f, 10f);
            water.transform.position = new Vector3(40f, 0f, -60f);
            var spot = Kit.Add<BoxCollider>("FishSpot");
            spot.isTrigger = true;
            spot.size = new Vector3(2f, 0.5f, 2f);
            spot.transform.position = new Vector3(40f, -0.5f, -60f);
            spot.gameObject.layer = Prefabs.FishSpotLayer;
            var prop = spot.gameObject.AddComponent<InteractionHandler>();
            Kit.Set(prop, "interactionType", InteractionType.FishingSpot);
            Kit.Set(prop, "sceneryPropId", 14001);
            Kit.Set(prop, "fixedInScene", true);
            var fish = spot.gameObject.AddComponent<PropComponentFishSpot>();
            var seasons = new ArrayListPerSeason[4];
            for (int i = 0; i < seasons.Length; i++) seasons[i] = new ArrayListPerSeason { ListOfObjects = new GameObject[0], ListOfItems = new[] { GameData.Item("fish") } };
            Kit.Set(fish, "_fishListPerSeason", seasons);
            Kit.Set(prop, "_propComponentFishSpot", fish);
        }

        /// <summary>A building's door: walking into it takes the player in (or out) to a spawn point of the map.</summary>
        private static BuildingInteriorTrigger Door(string name, Vector3 at, WorldScenesAndPoints map, int spawn, bool goingIn)
        {
            var door = Zone<BuildingInteriorTrigger>(name, at, 1f);
            door.tag = "InOrOutTrigger";
            Kit.Set(door, "destinyWorldScenePoint", map);
            Kit.Set(door, "destinyId", spawn);
            Kit.Set(door, "goingIn", goingIn);
            return door;
        }

        /// <summary>A building's inside on the player island: the island's interiors hold it at the spawn id its door leads to.</summary>
        private static Transform Interior(int spawn, string name)
        {
            var inside = Kit.Object(name);
            Kit.Get<GameObject[]>(GameObject.Find("PlayerIslandInteriors").GetComponent<SubMapInteriorHandler>(), "sceneInteriors")[spawn] = inside;
            return inside.transform;
        }

        /// <summary>A sub-map's scene: its interiors (none: an empty slot for its one spawn point, outdoors), its ground on the terrain layer and its pier.</summary>
        private static void OtherIsland(string name, Vector3 centre)
        {
            Kit.Set(Kit.Add<SubMapInteriorHandler>(name + "Interiors"), "sceneInteriors", new GameObject[1]);
            Point(name + "Pier", centre + new Vector3(0f, 0f, 5f));
            FixedProp(name + "Docks", InteractionType.SailFromDocks, centre + new Vector3(0f, 0.5f, 4f));
            var ground = Kit.Add<BoxCollider>(name + "Ground");
            ground.gameObject.layer = GameLayers.Terrain;
            ground.size = new Vector3(200f, 1f, 200f);
            ground.transform.position = centre + new Vector3(0f, -0.5f, 0f);
        }

        /// <summary>The Island of Six, east of the bridge: its way back over the bridge.</summary>
        private static void IslandOfSix()
        {
            OtherIsland("IslandOfSix", new Vector3(180f, 0f, 0f));
            var back = Zone<SubMapTransition>("BridgeToPlayerIsland", new Vector3(94f, 1f, 0f), 1f);
            Kit.Set(back, "pointToGo", WorldScenesAndPoints.PlayerIsland);
            Kit.Set(back, "playerSpawnPointId", BridgeEnd);
        }
    }
}
