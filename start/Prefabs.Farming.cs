using System;
using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.StaffSystem;
using UnityEngine;
using UnityEngine.AI;

namespace Start
{
    /// <summary>The farm's prefabs: the props a player builds (crops, animal and pet houses, power, staff and vacancy houses), animals, pets and staff.</summary>
    public static partial class Prefabs
    {
        /// <summary>
        /// Built prefabs by name: each one is built once, on its first request.
        /// </summary>
        private static readonly Dictionary<string, GameObject> Farm = new Dictionary<string, GameObject>();

        /// <summary>
        /// A repeated name returns the cached prefab and never runs the new build, so names must be
        /// unique across all farm prefabs.
        /// </summary>
        private static GameObject FarmOnce(string name, Action<GameObject> build) =>
            Farm.TryGetValue(name, out GameObject p) ? p : Farm[name] = Host.CreatePrefab(name, build);

        /// <summary>
        /// A prop the player builds: a solid box on the prop layer with its interaction (kind) and the game's component
        /// for it, which the interaction names in <paramref name="field"/>. Its prefab id is its place in the props list.
        /// </summary>
        public static GameObject FarmProp<T>(string name, InteractionType kind, string field, Action<T> more = null) where T : Component =>
            FarmOnce(name, go =>
            {
                go.layer = GameLayers.Prop;
                go.tag = "PropNormal";
                // This is the default 1 m box; a later FarmShape call in more resizes this same
                // collider instead of adding a second one.
                FarmShape(go, 1f);
                var prop = go.AddComponent<InteractionHandler>();
                Kit.Set(prop, "interactionType", kind);
                var component = go.AddComponent<T>();
                // The interaction gets the component through the field named for its kind, so
                // field must match the interaction's field for T.
                Kit.Set(prop, field, component);
                more?.Invoke(component);
                // This runs after more, so it sees any fields that more has set.
                CanvasHolds(component);
            });

        /// <summary>A prop's or creature's world canvas holds its labels and icons (they show only while it is open); the missing-power sign stays apart.</summary>
        private static void CanvasHolds(Component part)
        {
            // These are only private or protected fields declared on the component's own type;
            // inherited and public fields are not searched.
            var fields = part.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            var canvas = fields.FirstOrDefault(f => f.Name == "uiCanvas" || f.Name == "_uiCanvas")?.GetValue(part) as GameObject;
            // If there is no canvas field, or it holds no GameObject, nothing is moved under a
            // canvas.
            if (canvas == null) return;
            // A field qualifies when its name, without leading underscores, starts with "ui" (e.g.
            // _uiEmpty). Canvas fields are left out, and so is exactly uiMissingEnergy.
            Kit.Into(canvas, part, fields.Where(f => f.Name.TrimStart('_').StartsWith("ui") && !f.Name.EndsWith("Canvas") && f.Name != "uiMissingEnergy"
                && (typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject))).Select(f => f.Name).ToArray());
        }

        /// <summary>A prop's box: <paramref name="width"/> metres square and as high (at most 2 m), standing on the ground it is built on.</summary>
        public static BoxCollider FarmShape(GameObject go, float width)
        {
            var box = go.GetComponent<BoxCollider>();
            if (box == null) box = go.AddComponent<BoxCollider>();
            // The height is capped at 2 m. Width 1 gives a 0.9 m cube centred at y 0.4; width 6
            // gives 5.9 x 1.9 x 5.9 centred at y 0.9.
            float high = Mathf.Min(width, 2f) - 0.1f;
            // Each side is 5 cm inside the width; a width of 0.1 or less gives a zero or negative
            // size.
            box.size = new Vector3(width - 0.1f, high, width - 0.1f);
            // This puts the bottom of the box 5 cm below the pivot, whatever the height.
            box.center = new Vector3(0f, high / 2f - 0.05f, 0f);
            return box;
        }

        /// <summary>A crop plot: the seeds grow on it; a rotten crop gives the rotten-crop item.</summary>
        public static GameObject CropPlot => FarmProp<PropComponentCrop>("CropPlot", InteractionType.CropInteraction, "componentCrop",
            crop => Kit.Set(crop, "_itemRottenIdToCreate", GameData.Item("rottenCrop").GetItemDataId));

        /// <summary>
        /// A greenhouse: a glass house (its box a trigger, on a still rigidbody) whose roof hides while a player is inside;
        /// the props standing in it grow out of season.
        /// </summary>
        public static GameObject Greenhouse => FarmProp<PropComponentGreenhouse>("Greenhouse", InteractionType.NoInteraction, "_propComponentGreenhouse", house =>
        {
            var glass = FarmShape(house.gameObject, 6f);
            // As a trigger, the box lets players walk into the house.
            glass.isTrigger = true;
            Kit.Set(house, "_myCollider", glass); // off while building, so that props can be built inside
            // A trigger reports overlaps only when a rigidbody is involved; kinematic keeps the
            // house from falling or being pushed.
            house.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        });

        /// <summary>A sprinkler that needs power: it waters the crops within 3 m while a fuelled generator is near.</summary>
        public static GameObject Sprinkler => FarmProp<PropComponentSprinkler>("Sprinkler", InteractionType.SprinklerType, "_propComponentSprinkler", sprinkler =>
        {
            Kit.Set(sprinkler, "requiresEnergy", true);
            Kit.Set(sprinkler, "rotationPart", Kit.Add<RotateTarget>("Head", sprinkler.transform));
        });

        /// <summary>A fuel generator: it powers what needs energy within 11 m while it has fuel.</summary>
        public static GameObject Generator => FarmProp<PropComponentPowerGenerator>("Generator", InteractionType.PowerGenerator, "componentPowerGenerator");

        /// <summary>A lamp post that needs power: its light (a lamp with a light) shines at night while it is powered.</summary>
        public static GameObject Lamp => FarmProp<PropComponentLights>("LampPost", InteractionType.NoInteraction, "componentLights", lamp =>
        {
            var lights = Kit.Object("Lamp", lamp.transform);
            lights.AddComponent<MeshRenderer>();
            Kit.Add<Light>("Light", lights.transform);
            Kit.Set(lamp, "lampLights", lights);
            Kit.Set(lamp, "lampEmissionColor", Color.yellow);
        });

        /// <summary>A water pump standing on the farm: walking up to it lets a can or bucket be filled.</summary>
        public static GameObject WaterPump => FarmOnce("WaterPump", go =>
        {
            // This is built without FarmProp, so it has no InteractionHandler, prop layer, tag or
            // box; the 1.5 m trigger is its only collider.
            var trigger = go.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 1.5f;
            go.AddComponent<Rigidbody>().isKinematic = true;
            go.AddComponent<PropComponentGetWater>();
        });
    

        /// <summary>A child object of a prop at a local place (where animals sleep, staff live, a cow stands to be milked).</summary>
        private static Transform Spot(Component owner, string name, Vector3 local)
        {
            Transform spot = Kit.Object(name, owner.transform).transform;
            // The spot is in the prop's local space, so it turns with the prop; -2 on z is 2 m
            // toward the prop's local back.
            spot.localPosition = local;
            return spot;
        }

        /// <summary>An animal building for these animals (the first names its kind): they sleep at its door; their produce is the adult's.</summary>
        private static GameObject AnimalHouse(string name, AnimalIds[] animals, Func<AnimalData> adult) =>
            FarmProp<PropComponentAnimalFarm>(name, InteractionType.AnimalBuilding, "componentAnimalProp", house =>
            {
                // This widens FarmProp's box to 3 m, which gives a 2.9 x 2.9 x 2.9 box.
                FarmShape(house.gameObject, 3f);
                Kit.Set(house, "animalsThatCanLiveHere", animals);
                // adult is a Func so the game data is looked up only when the prefab is first
                // built.
                Kit.Set(house, "_animalForItemCreation", adult());
                Kit.Set(house, "placeToSleep", Spot(house, "SleepSpot", new Vector3(0f, 0f, -2f)));
                Kit.Array(house, "graphicsFood", 4);
            });

        /// <summary>A chicken coop (chicks and chickens, 4 at most).</summary>
        public static GameObject Coop => AnimalHouse("Coop", new[] { AnimalIds.Chick, AnimalIds.Chicken }, () => GameData.Animal(AnimalIds.Chicken));

        /// <summary>A barn (calves and cows, 4 at most).</summary>
        public static GameObject Barn => AnimalHouse("Barn", new[] { AnimalIds.Calf, AnimalIds.Cow }, () => GameData.Animal(AnimalIds.Cow));

        /// <summary>A milking stanchion: it calls the cows whose milk is ready; a cow in it is milked into a bucket.</summary>
        public static GameObject MilkingStanchion => FarmProp<PropComponentMilking>("MilkingStanchion", InteractionType.MilkingStanchion, "componentMilkStanchion", stanchion =>
        {
            Kit.Set(stanchion, "animalToSearch", AnimalIds.Cow);
            // The layer index becomes a bit mask: layer n sets bit n, so layer 9 gives 512. The
            // index must be 0 to 31.
            Kit.Set(stanchion, "animalLayer", (LayerMask)(1 << GameLayers.Animal));
            Kit.Set(stanchion, "itemToCreate", GameData.Item("milk"));
            Kit.Set(stanchion, "animalSlotPosition", Spot(stanchion, "CowSpot", new Vector3(0f, 0f, -1.5f)));
        });

        /// <summary>A pet house (one dog): food and water for it, its bed at the door.</summary>
        public static GameObject PetHouse => FarmProp<PropComponentPetHouse>("PetHouse", InteractionType.PetBuilding, "_propComponentPetHouse", house =>
        {
            Kit.Set(house, "petsThatCanLiveHere", new[] { PetId.DogA_Baby, PetId.DogA_Adult });
            Kit.Set(house, "placeToSleep", Spot(house, "SleepSpot", new Vector3(0f, 0f, -1.5f)));
        });

        /// <summary>A staff house: one worker lives in it.</summary>
        public static GameObject StaffHouse => FarmProp<PropComponentStaffHouse>("StaffHouse", InteractionType.StaffHouse, "_propComponentStaffHouse", house =>
        {
            FarmShape(house.gameObject, 3f);
            Kit.Set(house, "_staffHomePosition", Spot(house, "Door", new Vector3(0f, 0f, -2f)));
        });

        /// <summary>A vacancy house: a tourist may rent it for the night.</summary>
        public static GameObject VacancyHouse => FarmProp<PropComponentVacancyHouse>("VacancyHouse", InteractionType.VacancyHouse, "_propComponentVacancyHouse", house =>
        {
            FarmShape(house.gameObject, 3f);
            Kit.Set(house, "_homePosition", Spot(house, "Door", new Vector3(0f, 0f, -2f)));
            // The labels are children of the house's own guest-inside and empty objects, so they
            // show and hide with them.
            Kit.Add<TMPro.TextMeshProUGUI>("Label", Kit.Get<GameObject>(house, "_uiGuestInside").transform).text = "Rented";
            Kit.Add<TMPro.TextMeshProUGUI>("Label", Kit.Get<GameObject>(house, "_uiEmpty").transform).text = "Free";
        });

        /// <summary>An electric mill: it grinds hay into grain (what it crafts is its creation data's), only while it has power.</summary>
        public static GameObject ElectricMill => FarmProp<PropComponentCrafting>("ElectricMill", InteractionType.Crafting, "componentCrafting", mill =>
        {
            Kit.Set(mill, "requiresEnergy", true);
            Kit.Set(mill, "craftableItemsFromCreation", GameData.Creation("electricMill"));
        });

        /// <summary>
        /// A creature of the farm (an animal or a pet) on the animal layer: a body that walks on its navigation agent, its
        /// animator and sounds, its face's textures; the controller (T) walks round its home by day.
        /// </summary>
        private static T Creature<T>(GameObject go) where T : Component
        {
            go.layer = GameLayers.Animal;
            go.tag = "Animal";
            var body = go.AddComponent<CapsuleCollider>();
            (body.radius, body.height, body.center) = (0.4f, 1f, new Vector3(0f, 0.5f, 0f));
            // The agent is added before the controller so the GetComponent below finds it.
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<Animator>();
            var sound = go.AddComponent<CreatureSoundController>();
            Kit.Array(sound, "audioVariations", 1);
            var creature = go.AddComponent<T>();
            Kit.Set(creature, "soundController", sound);
            Kit.Set(creature, "navMeshAgent", go.GetComponent<NavMeshAgent>());
            Kit.Array(creature, "faceTextures", 5);
            Kit.Set(creature, "wpMaxDistance", new Vector2(3f, 3f));
            // Creatures follow the same canvas rules as props.
            CanvasHolds(creature);
            return creature;
        }

        /// <summary>A farm animal (its data is set by the game when it is made).</summary>
        public static GameObject Animal(AnimalIds id) => FarmOnce(id.ToString(), go => Creature<AnimalController>(go));

        /// <summary>A dog: it plays fetch (its player check follows the player with the ball and drops it as the pet ball item).</summary>
        public static GameObject Pet(PetId id) => FarmOnce(id.ToString(), go =>
        {
            var pet = Creature<PetController>(go);
            Kit.Set(pet, "maxVelocity", 3f); // a dog runs
            // The check sphere is a child trigger, so PetPlayerCheck gets the overlaps of its own
            // 3 m sphere.
            var check = Kit.Add<SphereCollider>("PlayerCheck", go.transform);
            (check.isTrigger, check.radius) = (true, 3f);
            var player = check.gameObject.AddComponent<PetPlayerCheck>();
            Kit.Set(player, "_petController", pet);
            Kit.Set(player, "_itemForPetBall", GameData.Item("petBall"));
            Kit.Set(player, "_targetToFollow", null); // no one to follow yet
        });

        /// <summary>
        /// The thrown pet ball: it flies on its rigidbody (heavy and slowed by the air, so that a throw carries it some metres); a dog within
        /// 8 m runs after it, a dog that touches it takes it, the player picks it back up.
        /// </summary>
        public static GameObject PetBall => FarmOnce("PetBall", go =>
        {
            go.AddComponent<SphereCollider>().radius = 0.2f;
            var body = go.AddComponent<Rigidbody>();
            (body.mass, body.drag) = (100f, 2f); // it lands a few metres away and stops
            var ball = go.AddComponent<PropThrowablePetBall>();
            Kit.Set(ball, "_itemData", GameData.Item("petBall"));
            Kit.Set(ball, "_extraDirection", new Vector3(0f, 0.5f, 0f));
            // The 0.6 m collect trigger is larger than the 0.2 m solid sphere, so it catches
            // touches the body would block.
            var collect = Kit.Add<SphereCollider>("Collect", go.transform);
            (collect.isTrigger, collect.radius) = (true, 0.6f);
            Kit.Set(collect.gameObject.AddComponent<PetBallCollect>(), "_propThrowablePetBall", ball);
            // Each trigger is on its own child, so PetBallCollect and PetBallCheck each get events
            // from their own sphere only.
            var check = Kit.Add<SphereCollider>("Check", go.transform);
            (check.isTrigger, check.radius) = (true, 8f);
            check.gameObject.AddComponent<PetBallCheck>();
            // Online, a thrown ball is a network object: its view and the helper that gives it its id in the room.
            go.AddComponent<Photon.Pun.PhotonView>();
            // The helper is added after the PhotonView on the same object, and the ball keeps a
            // reference to it.
            Kit.Set(ball, "_multiplayerThrowableItem", go.AddComponent<MyScripts.Multiplayer.MultiplayerThrowableItem>());
        });

        /// <summary>A worker (by gender): walks on its navigation agent, its broom and face.</summary>
        public static GameObject Staff(int gender) => FarmOnce("Staff" + gender, go =>
        {
            // The Npc layer and a default capsule are used here; unlike creatures, no tag or size
            // is set.
            go.layer = GameLayers.Npc;
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<Animator>();
            var staff = go.AddComponent<StaffController>();
            Kit.Set(staff, "navMeshAgent", go.GetComponent<NavMeshAgent>());
            Kit.Array(staff, "faceTextures", 5);
            Kit.Array(staff, "graphics_Hair", 1);
            Kit.Array(staff, "randomHair", 2);
        });
    }
}
