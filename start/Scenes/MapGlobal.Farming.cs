using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.StaffSystem;
using MyScripts.GameDesign.Ui;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The farm's part of the island: the props a player builds from the creation menu (crops, greenhouse, sprinkler,
    /// generator, lamp, animal and pet houses, milking stanchion, staff and vacancy houses), the animals, pets, staff
    /// and tourists with their data. Names are ids of the language file (sections creation, creationDetails, item).
    /// </summary>
    public static partial class Scenes
    {
        static partial void FarmingArea(GameManager game, PlayerHud hud)
        {
            foreach ((GameObject prefab, string name) in new[] { (Prefabs.CropPlot, "cropPlot"), (Prefabs.Greenhouse, "greenhouse"),
                (Prefabs.Sprinkler, "sprinkler"), (Prefabs.Coop, "coop"), (Prefabs.Barn, "barn"), (Prefabs.MilkingStanchion, "milkingStanchion"),
                (Prefabs.PetHouse, "petHouse"), (Prefabs.Generator, "generator"), (Prefabs.Lamp, "lampPost"), (Prefabs.ElectricMill, "electricMill"),
                (Prefabs.StaffHouse, "staffHouse"), (Prefabs.VacancyHouse, "vacancyHouse") })
                MenuProp(game, hud, prefab, GameData.Creation(name));
            Creatures(game, hud);
            Tourists();
            StaffWindow(hud);
            // The animal's and the pet's menus: their details and rename windows (opened in turn with the options window) hold their widgets.
            foreach (string kind in new[] { "Animal", "Pet" })
            {
                Kit.Into(Kit.Get<GameObject>(hud, "ui" + kind + "DetailsWindow"), hud, "ui" + kind + "Name", "ui" + kind + "Picture", "ui" + kind + "Description",
                    "ui" + kind + "Happiness", "ui" + kind + "Age", "_ui" + kind + "GrowthOrItemBar");
                Kit.Into(Kit.Get<GameObject>(hud, "ui" + kind + "EditNameWindow"), hud, "ui" + kind + "InputName");
            }
            Object.Instantiate(Prefabs.WaterPump, FarmPlaces["WaterPump"], Quaternion.identity).name = "WaterPump";
            // The farm's field east of the building site: level terrain at the build height (20 cm, as the site's), entered by its gate.
            var field = Kit.Add<BoxCollider>("FarmField");
            field.gameObject.layer = GameLayers.Terrain;
            field.gameObject.tag = "Terrain";
            field.size = new Vector3(30f, 0.2f, 30f);
            field.transform.position = FarmPlaces["FarmField"];
            Kit.Object("FarmGate").transform.position = FarmPlaces["FarmGate"];
            // The farm shed's floor: what a farmer finds to start with, three metres apart (beyond the pull of the player's magnet).
            (string item, int qty, float? water)[] found = { ("tomatoSeeds", 5, null), ("pumpkinSeeds", 6, null), ("fertilizer", 2, null),
                ("grain", 3, null), ("hay", 3, null), ("bucket", 1, 0f), ("coal", 3, null), ("petFood", 2, null), ("petBall", 1, null),
                ("workContract", 2, null), ("milkBottle", 2, null) };
            for (int i = 0; i < found.Length; i++)
                GroundItem(found[i].item, FarmPlaces["Shed"] + new Vector3(3f * i, 0f, 0f), found[i].qty, found[i].water);
        }

        /// <summary>
        /// Where the farm's things stand: the shed's floor north of the spawn (its items in a row eastwards), the water pump,
        /// the field (x 30 to 60, z 0 to 30, where the farm is built) and its gate on the south side, the tourists' landing
        /// and beach south of the field.
        /// </summary>
        public static readonly System.Collections.Generic.Dictionary<string, Vector3> FarmPlaces = new System.Collections.Generic.Dictionary<string, Vector3>
        {
            ["Shed"] = new Vector3(-1f, 0.3f, 12f),
            ["WaterPump"] = new Vector3(28f, 0f, -4f),
            ["FarmField"] = new Vector3(45f, 0.1f, 15f),
            ["FarmGate"] = new Vector3(45f, 0f, -1f),
            ["TouristLanding"] = new Vector3(20f, 0f, -20f),
            ["TouristBeach"] = new Vector3(30f, 0f, -10f),
        };


        /// <summary>
        /// The farm's creatures: the animals' and pets' data (the managers index them by AnimalIds and PetId), the chick,
        /// calf and puppy in the creation menu (bought into a house that has room), the pet ball the player throws, and
        /// the staff (a housekeeper or a seller, their daily salaries) hired with a work contract.
        /// </summary>
        private static void Creatures(GameManager game, PlayerHud hud)
        {
            var animals = new AnimalData[System.Enum.GetValues(typeof(AnimalIds)).Length];
            foreach (AnimalIds id in new[] { AnimalIds.Chick, AnimalIds.Chicken, AnimalIds.Calf, AnimalIds.Cow }) animals[(int)id] = GameData.Animal(id);
            Kit.Set(Kit.Find<CreaturesManager>(), "animalDataList", animals);
            var pets = new PetData[System.Enum.GetValues(typeof(PetId)).Length];
            foreach (PetId id in new[] { PetId.DogA_Baby, PetId.DogA_Adult }) pets[(int)id] = GameData.Pet(id);
            Kit.Set(Kit.Find<PetsManager>(), "_petDataList", pets);
            foreach ((string name, string shown) in new[] { ("chick", "Chick"), ("calf", "Calf"), ("puppy", "DogA_Baby") })
            {
                Offer(game, GameData.Creation(name));
                PreView(hud, shown, null);
            }
            var throwables = (Kit.Get<GameObject[]>(game, "throwableItemsPrefabs") ?? new GameObject[0]).ToList();
            while (throwables.Count < 2) throwables.Add(null);
            throwables[1] = Prefabs.PetBall;
            Kit.Set(game, "throwableItemsPrefabs", throwables.ToArray());

            var staff = Kit.Find<StaffManager>();
            Kit.Set(staff, "_staffNpcPrefabs", new[] { Prefabs.Staff(0), Prefabs.Staff(1) });
            Kit.Set(staff, "_staffSalaries", new[] { 50, 80 });
            Kit.Set(staff, "_animalFoodGrains", GameData.Item("grain"));
            Kit.Set(staff, "_animalFoodHay", GameData.Item("hay"));
        }

        /// <summary>
        /// Where the tourists come ashore (and go back to at the end of their day) and the beach they head for first, both
        /// south of the farm.
        /// </summary>
        private static void Tourists()
        {
            var tourists = Kit.Find<MyScripts.GameDesign.Tourists.TouristManager>();
            foreach ((string field, string place) in new[] { ("playerIslandHomePosition", "TouristLanding"), ("playerIslandFirstDestination", "TouristBeach") })
            {
                Transform spot = Kit.Object(place).transform;
                spot.position = FarmPlaces[place];
                Kit.Set(tourists, field, spot);
            }
        }

        /// <summary>
        /// The staff window's rows (one a worker, ten at most): name, role, salary, the job's dropdown (a pick changes the
        /// job) and the fire button, each row showing only for a hired worker, in the window.
        /// </summary>
        private static void StaffWindow(PlayerHud hud)
        {
            var rows = Kit.Get<UiStaffData>(hud, "_uiStaffData");
            foreach (string f in new[] { "StaffObj", "StaffName", "StaffSalary", "StaffRole", "StaffDropdown", "StaffFireButton" }) Kit.Array(hud, f, 10, rows);
            for (int i = 0; i < 10; i++)
            {
                Transform row = rows.StaffObj[i].transform;
                row.SetParent(Kit.Get<GameObject>(hud, "_uiStaffWindow").transform, false);
                foreach (Component part in new Component[] { rows.StaffName[i], rows.StaffSalary[i], rows.StaffRole[i], rows.StaffDropdown[i], rows.StaffFireButton[i] })
                    part.transform.SetParent(row, false);
                rows.StaffDropdown[i].onValueChanged.AddListener(_ => hud.Staff_DropdownChanged());
            }
        }
    }
}
