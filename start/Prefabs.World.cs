using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace Start
{
    /// <summary>The world's prefabs: what the player fights and swings with, creatures, wild animals, throwables, vehicles.</summary>
    public static partial class Prefabs
    {
        /// <summary>A blank child object of a prefab (or of a scene object), as its hierarchy holds it.</summary>
        private static GameObject Child(Component owner, string name, Vector3 local = default)
        {
            // The child is named from `name` and hangs under `owner`; the local offset is applied
            // after it is placed there, so it is relative to `owner`'s transform.
            var go = (GameObject)Host.Placeholder(typeof(GameObject), name, owner);
            go.transform.localPosition = local;
            return go;
        }

        /// <summary>
        /// What the world's jobs need on the player: the body on the Player layer; the face that frowns at a swing (its
        /// looks, one per face type); each hand graphic a hit box in front of the body (off until a swing's clip turns
        /// it on), with a sword's and a bug net's added; the clips that call the animation events (the hit box on and
        /// off, the shovel in and out of the ground); the fishing (the bait thrown from the rod, where fish are looked for).
        /// </summary>
        private static void PlayerWorld(GameObject go, CharacterHandler body, PlayerController player)
        {
            go.layer = GameLayers.Player;
            var face = go.AddComponent<CharacterFaceHandler>();
            Kit.Set(face, "_characterHandler", body);
            // Four face types for the player, each filled below with five face textures.
            var looks = (FaceType[])Kit.Array(face, "_faceTypes", 4);
            for (int i = 0; i < looks.Length; i++)
            {
                // The element is boxed, filled through the box, then written back. If FaceType is
                // a value type, filling `looks[i]` directly would only change a copy.
                object look = looks[i];
                Kit.Array(face, "FaceTextures", 5, look);
                looks[i] = (FaceType)look;
            }
            Kit.Set(body, "_characterFaceHandler", face);
            Transform facing = Kit.Get<Transform>(body, "characterGraphicsRoot");
            // ToList copies the body's array, so the sword and net appended here reach the body
            // only through the write-back further down.
            var hands = Kit.Get<GameObject[]>(body, "itemsGraphicsHands").ToList();
            // The sword and the bug net are always the last two entries, in this order. The
            // indexing below and SwordGraphic/NetGraphic rely on it.
            hands.Add(Child(body, "sword"));
            hands.Add(Child(body, "bugNet"));
            foreach (GameObject hand in hands)
            {
                // Parenting to the graphics root with worldPositionStays false lets each hit box
                // turn with the body's facing. It sits 0.9 in front of that root.
                hand.transform.SetParent(facing, false);
                hand.transform.localPosition = new Vector3(0f, 0f, 0.9f);
                var box = hand.AddComponent<BoxCollider>();
                box.isTrigger = true;
                // Each box starts off. The swing clips' AttackCallStart/AttackCallEnd events
                // switch it on and off, so a hit only lands inside that window.
                box.enabled = false;
                var weapon = hand.AddComponent<AttackWeaponCollider>();
                Kit.Set(weapon, "playerController", player);
                // Every hand box searches only the EnvAnimal layer; the mask has just that layer's
                // bit set.
                Kit.Set(weapon, "_areaLayers", (LayerMask)(1 << GameLayers.EnvAnimal));
            }
            // Count - 2 is the sword: it alone can also hit creatures and land vehicles.
            Kit.Set(hands[hands.Count - 2].GetComponent<AttackWeaponCollider>(), "canHitCreatures", true);
            Kit.Set(hands[hands.Count - 2].GetComponent<AttackWeaponCollider>(), "canHitLandVehicles", true);
            // Count - 1 is the bug net: it catches insects and never hits props.
            Kit.Set(hands[hands.Count - 1].GetComponent<AttackWeaponCollider>(), "_canCatchInsects", true);
            Kit.Set(hands[hands.Count - 1].GetComponent<AttackWeaponCollider>(), "_cannotHitProps", true);
            Kit.Set(body, "itemsGraphicsHands", hands.ToArray());

            var animator = Kit.Get<Animator>(body, "myAnimator");
            // Animation events reach components on the Animator's own GameObject, so the event
            // receiver goes there and not on the root.
            Kit.Set(animator.gameObject.AddComponent<CharacterAnimationEvents>(), "characterHandler", body);
            foreach (string swing in new[] { "Attack", "ChopWood", "Mining", "ShovelGround", "HammerFix", "Watering" })
            {
                // Every tool swing has the same hit window, opened at 0.2 and closed at 0.5 of the
                // clip.
                animator.AddClipEvent(swing, 0.2f, "AttackCallStart");
                animator.AddClipEvent(swing, 0.5f, "AttackCallEnd");
            }
            // The shovel goes in at 0.3 and out at 0.6, so it enters the ground inside the hit
            // window and leaves it after.
            animator.AddClipEvent("ShovelGround", 0.3f, "ShovelGroundIn");
            animator.AddClipEvent("ShovelGround", 0.6f, "ShovelGroundOut");

            var fishing = go.AddComponent<MyScripts.GameDesign.Fishing.FishingPlayerHandler>();
            Kit.Set(fishing, "_playerController", player);
            Kit.Set(player, "_fishingPlayerHandler", fishing);
            // Created under the body, then moved under the facing root with its local offset kept.
            // The bait leaves 0.5 up and 1 ahead of wherever the player faces.
            Kit.Set(fishing, "_baitPositionToSpawn", Child(body, "baitThrow", new Vector3(0f, 0.5f, 1f)).transform);
            Kit.Get<Transform>(fishing, "_baitPositionToSpawn").SetParent(facing, false);
            // The fish lookout is 1 down and 5 ahead of the facing, in the water in front of the
            // player.
            Kit.Set(fishing, "_fishSpotPosition", Child(body, "fishLookout", new Vector3(0f, -1f, 5f)).transform);
            Kit.Get<Transform>(fishing, "_fishSpotPosition").SetParent(facing, false);
            Kit.Set(fishing, "_fishSpotLayer", (LayerMask)(1 << FishSpotLayer));
            Kit.Set(fishing, "_throwExtraDirection", new Vector3(0f, 0.5f, 0f));
            // The bait is the only bait type. Its small trigger sphere and 50 mass go with the
            // throw's extra upward push of 0.5.
            GameObject bait = Child(body, "bait");
            bait.AddComponent<SphereCollider>().radius = 0.1f;
            bait.GetComponent<SphereCollider>().isTrigger = true;
            bait.AddComponent<Rigidbody>().mass = 50f;
            Kit.Set(bait.AddComponent<MyScripts.GameDesign.Fishing.FishingBaitHandler>(), "_fishingPlayerHandler", fishing);
            Kit.Set(fishing, "_fishingBaitsTypes", new[] { bait.transform });
            // Runs last so every AudioSource added above, on children too, gets a clip.
            Sounds(go);
        }

        /// <summary>Each sound of a prefab gets a clip of a second (as the scenes' sounds get theirs).</summary>
        private static void Sounds(GameObject go)
        {
            // 44100 samples of one channel at 44100 Hz is one second. Inactive children are
            // included, and sources that already have a clip keep it.
            foreach (AudioSource sound in go.GetComponentsInChildren<AudioSource>(true)) sound.clip ??= AudioClip.Create("blank", 44100, 1, 44100, false);
        }

        /// <summary>
        /// Each prefab and asset below is built once, on first use, and cached in these fields.
        /// </summary>
        private static GameObject _crab, _bomb;
        private static readonly System.Collections.Generic.Dictionary<EnvAnimalId, GameObject> Wild = new System.Collections.Generic.Dictionary<EnvAnimalId, GameObject>();

        /// <summary>The layer creatures are on (what explosions hit).</summary>
        public static int CreatureLayer => LayerMask.NameToLayer("Creature");

        /// <summary>
        /// A spiky crab (creature 0): the game's controller walking on its navigation agent, a solid body that can be
        /// hit and pushed back, its idle sounds, its animator whose attack clip calls the bite, its name, health and
        /// damage widgets. Its data: health 60, a bite of 8-12, a crab shell and a coin pouch when it dies.
        /// </summary>
        public static GameObject Crab => _crab ??= Host.CreatePrefab("SpikyCrab", go =>
        {
            // On the Creature layer, so a bomb's blast reaches it.
            go.tag = "Enemy";
            go.layer = CreatureLayer;
            go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            var rb = go.AddComponent<Rigidbody>();
            // Heavy with a high drag (mass 100, drag 5), so a push from a hit dies out quickly.
            rb.mass = 100f;
            rb.drag = 5f;
            go.AddComponent<BoxCollider>();
            var sounds = go.AddComponent<MyScripts.GameDesign.Creatures.CreatureSoundController>();
            var crab = go.AddComponent<MyScripts.GameDesign.Creatures.CreatureController>();
            Kit.Set(crab, "_idleSoundController", sounds);
            Kit.Array(crab, "_uiLevelStars", 3);
            // The animator is on the "body" child, so the bite's event receiver goes on that child
            // too.
            var animator = Child(crab, "body").AddComponent<Animator>();
            Kit.Set(animator.gameObject.AddComponent<MyScripts.GameDesign.Creatures.CreatureAnimationEvents>(), "creatureController", crab);
            animator.AddClipEvent("Attack", 0.4f, "AttackTrigger");
            Kit.Set(crab, "myAnimator", animator);
            // The data points back at this prefab. Worked numbers: 60 health, bites of 8 to 12, 15
            // xp, one crab shell always, a coin pouch as the random drop, 20 to 40 coins.
            var data = Kit.Asset<MyScripts.GameDesign.Creatures.CreatureEnemyData>("SpikyCrabData", ("creatureId", CreatureEnemyId.SpikyCrab),
                ("creaturePrefab", go), ("healthMax", 60f), ("attackDamageMin", 8f), ("attackDamageMax", 12f), ("xpOnDeath", 15),
                ("itemsToDropOnDeath", new[] { new MyScripts.GameDesign.ItemSystem.ItemDataQuantity { TheItem = GameData.Item("crabShell"), Quantity = 1 } }),
                ("_itemsRndToDropOnDeath", new[] { new MyScripts.GameDesign.ItemSystem.ItemDataQuantity { TheItem = GameData.Item("coinPouch"), Quantity = 1 } }),
                ("_minCoinsToGive", 20), ("_maxCoinsToGive", 40));
            Kit.Set(crab, "myCreatureData", data);
            Sounds(go);
        });

        /// <summary>A bomb as thrown (the game's throwable 0): a heavy ball that falls and rolls, and blows up three seconds later, hitting players, props and creatures within three metres; online, a network object.</summary>
        public static GameObject Bomb => _bomb ??= Host.CreatePrefab("Bomb", go =>
        {
            var rb = go.AddComponent<Rigidbody>();
            rb.mass = 75f;
            rb.drag = 2f;
            go.AddComponent<SphereCollider>().radius = 0.2f;
            var bomb = go.AddComponent<PropThrowableWeapon>();
            Kit.Set(bomb, "itemReference", GameData.Item("bomb"));
            Kit.Set(bomb, "extraDirection", new Vector3(0f, 0.3f, 0f));
            // Three bits in one mask: the Player, Creature and Prop layers together.
            Kit.Set(bomb, "layersToHit", (LayerMask)((1 << GameLayers.Player) | (1 << CreatureLayer) | (1 << GameLayers.Prop)));
            // Online, a thrown bomb is a network object: its view and the helper that gives it its id in the room.
            go.AddComponent<Photon.Pun.PhotonView>();
            Kit.Set(bomb, "_multiplayerThrowableItem", go.AddComponent<MyScripts.Multiplayer.MultiplayerThrowableItem>());
        });

        /// <summary>
        /// A wild animal of the island (one per kind, in the kinds' order): the game's controller on a trigger body on the
        /// EnvAnimal layer; insects walk slowly on their agent and turn into their item when caught; birds fly at a
        /// height and land on perches near the player.
        /// </summary>
        public static GameObject WildAnimal(EnvAnimalId kind) => Wild.TryGetValue(kind, out GameObject p) ? p : Wild[kind] = Host.CreatePrefab(kind.ToString(), go =>
        {
            go.tag = "EnvAnimal";
            go.layer = GameLayers.EnvAnimal;
            var body = go.AddComponent<SphereCollider>();
            body.isTrigger = true;
            body.radius = 0.3f;
            go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            var sounds = go.AddComponent<MyScripts.GameDesign.Creatures.CreatureSoundController>();
            var animal = go.AddComponent<MyScripts.GameDesign.Creatures.EnvAnimalController>();
            Kit.Set(animal, "animalId", kind);
            Kit.Set(animal, "soundController", sounds);
            // 0.5 is the walking speed of every non-bird; the bird raises it to 1 below.
            Kit.Set(animal, "maxVelocity", 0.5f);
            GameObject look = Child(animal, "body");
            look.AddComponent<Animator>();
            // Only the butterfly turns into an item when caught.
            if (kind == EnvAnimalId.Insect_butterfly) Kit.Set(animal, "_insectAsItem", GameData.Item("butterfly"));
            // Everything after this line is for birds only.
            if (kind != EnvAnimalId.Bird) return;
            Kit.Set(animal, "isFlying", true);
            Kit.Set(animal, "maxVelocity", 1f);
            Kit.Set(animal, "birdCanLand", true);
            Kit.Set(animal, "birdsLayersToLand", (LayerMask)(1 << BirdPerchLayer));
            // The height mover goes on the "body" child, so it works on the look rather than on
            // the root that walks.
            Kit.Set(animal, "birdsMoveToHeight", look.AddComponent<MyScripts.GameDesign.Creatures.MoveToHeight>());
        });

        private static GameObject _garage, _bicycle;
        private static CreationData _garageData, _bicycleBuild;
        private static MyScripts.GameDesign.Vehicles.VehicleData _bicycleData, _boatData;

        /// <summary>A small garage (a prop the player builds, 120 coins): where its vehicle stands, three metres in front of it.</summary>
        public static GameObject Garage => _garage ??= Host.CreatePrefab("Garage", go =>
        {
            go.layer = GameLayers.Prop;
            go.tag = "PropNormal";
            GarageShape(go);
            var prop = go.AddComponent<InteractionHandler>();
            Kit.Set(prop, "interactionType", InteractionType.Garage);
            var garage = go.AddComponent<PropComponentGarage>();
            Kit.Set(prop, "componentGarage", garage);
            // The vehicle appears 3 in front of the garage and 0.5 up.
            Kit.Get<Transform>(garage, "_vehicleSpawnPlace").localPosition = new Vector3(0f, 0.5f, 3f);
        });

        /// <summary>The garage's shape: a two-metre box standing on its base point, its foot a little into the ground it stands on.</summary>
        public static void GarageShape(GameObject go)
        {
            var box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(2f, 2f, 2f);
            // A 2-high box centred at 0.95 spans -0.05 to 1.95, so its foot sits 5 cm below the
            // base point.
            box.center = new Vector3(0f, 0.95f, 0f);
        }

        /// <summary>
        /// 120 coins, from the vehicles menu, outdoors only, and only on the Terrain layer.
        /// </summary>
        public static CreationData GarageData => _garageData ??= Kit.Asset<CreationData>("garage", ("nameId", "garage"),
            ("mainTypeMenu", CreationMainType.Vehicles), ("coinsRequired", 120),
            ("buildRegion", CreationRegion.ExteriorEnabled), ("propLayersToBuild", (LayerMask)(1 << GameLayers.Terrain)));

        /// <summary>
        /// A bicycle: the game's controller on a solid body on the Vehicle layer, a seat the rider sits on, a steering front
        /// axle and a driven rear one (their wheels), its motor sounds and icon; a repair kit is left when it breaks.
        /// </summary>
        public static GameObject Bicycle => _bicycle ??= Host.CreatePrefab("Bicycle", go =>
        {
            go.layer = GameLayers.Vehicle;
            go.tag = "Vehicle";
            var rb = go.AddComponent<Rigidbody>();
            rb.mass = 100f;
            rb.drag = 1f;
            var body = go.AddComponent<BoxCollider>();
            // 0.6 wide, 1 tall, 1.6 long, centred on the root.
            body.size = new Vector3(0.6f, 1f, 1.6f);
            var audio = go.AddComponent<MyScripts.GameDesign.Vehicles.VehicleLandAudio>();
            var bike = go.AddComponent<MyScripts.GameDesign.Vehicles.VehicleLandController>();
            Kit.Set(bike, "_vehicleLandAudio", audio);
            // The rider's seat is 1 above the root.
            Kit.Get<Transform>(bike, "_playerPosToMoveParent").localPosition = new Vector3(0f, 1f, 0f);
            Kit.Set(bike, "_itemsOnDestroy", new[] { GameData.Item("repairKit") });
            var axles = new System.Collections.Generic.List<MyScripts.GameDesign.Vehicles.AxleInfo>();
            // Front axle 0.7 ahead and steering; rear axle 0.7 behind and driven. Each wheel is
            // 0.2 below the root.
            foreach ((string name, float z, bool motor) in new[] { ("front", 0.7f, false), ("rear", -0.7f, true) })
            {
                var axle = (MyScripts.GameDesign.Vehicles.AxleInfo)Host.NewSerialized(typeof(MyScripts.GameDesign.Vehicles.AxleInfo), bike);
                Kit.Set(axle, "_leftWheel", Child(bike, name + "Wheel", new Vector3(0f, -0.2f, z)).AddComponent<WheelCollider>());
                // An axle has one wheel here, so both of its sides name the same collider.
                Kit.Set(axle, "_rightWheel", Kit.Get<WheelCollider>(axle, "_leftWheel"));
                Kit.Set(axle, "_isMotor", motor);
                // Steering and drive never fall on the same axle.
                Kit.Set(axle, "_isSteering", !motor);
                axles.Add(axle);
            }
            Kit.Set(bike, "_axleInfos", axles);
            Sounds(go);
        });

        /// <summary>The bicycle's data (its resistance 100, no fuel) and the creation menu's entry that builds it at a free garage (60 coins).</summary>
        public static MyScripts.GameDesign.Vehicles.VehicleData BicycleData => _bicycleData ??= Kit.Asset<MyScripts.GameDesign.Vehicles.VehicleData>("bicycle",
            ("_vehicleType", VehicleType.Bicycle), ("_localizationName", "bicycle"), ("_vehiclePrefab", Bicycle), ("_maxResistance", 100f), ("_worthValue", 60));

        public static CreationData BicycleBuild => _bicycleBuild ??= Kit.Asset<CreationData>("bicycleBuild", ("nameId", "bicycle"),
            ("mainTypeMenu", CreationMainType.Vehicles), ("coinsRequired", 60), ("vehicleData", BicycleData), ("propIdLinked", -1),
            ("buildRegion", CreationRegion.ExteriorEnabled));

        /// <summary>The boat the captain sells: 100 litres of fuel, a hull of 100, the first boat model at the pier.</summary>
        public static MyScripts.GameDesign.Vehicles.VehicleData BoatData => _boatData ??= Kit.Asset<MyScripts.GameDesign.Vehicles.VehicleData>("boat",
            ("_vehicleType", VehicleType.Boat), ("_localizationName", "boat_1"), ("_boatArrayId", 0), ("_fuelCapacity", 100f), ("_maxResistance", 100f), ("_worthValue", 150));


        /// <summary>The layer of the perches birds land on.</summary>
        public static int BirdPerchLayer => LayerMask.NameToLayer("BirdPerch");

        /// <summary>The layer of the places in the water where fish are.</summary>
        public static int FishSpotLayer => LayerMask.NameToLayer("FishSpot");

        /// <summary>The hand graphic of the sword and of the bug net (after the body's own hand graphics).</summary>
        public static int SwordGraphic => Kit.Get<GameObject[]>(Player.GetComponent<CharacterHandler>(), "itemsGraphicsHands").Length - 2;
        public static int NetGraphic => SwordGraphic + 1;
    }
}
