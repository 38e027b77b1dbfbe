using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.PetsSystem;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The farm's items: seeds and their crops, fertilizer, animal food and eggs, the bucket, fuel, pet food, the pet
    /// ball and the work contract.
    /// </summary>
    public static partial class GameData
    {
        static partial void FarmingItems()
        {
            // Tomato seeds grow in spring and summer: three days to three tomatoes.
            ItemData seeds = Item("tomatoSeeds");
            Kit.Set(seeds, "_seasonTypes", new[] { Season.Spring, Season.Summer });
            Kit.Set(seeds, "cropItemToHarvest", Item("tomato"));
            Kit.Set(seeds, "cropDaysToHarvest", 3);
            Kit.Set(seeds, "cropQtyToHarvest", 3);
            ItemData pumpkin = Add("pumpkin", ItemType.Food, ("consumable", true), ("stackable", true), ("basePower", 25f));
            Add("pumpkinSeeds", ItemType.Material, ("canBePlanted", true), ("stackable", true), ("_seasonTypes", new[] { Season.Fall }),
                ("cropItemToHarvest", pumpkin), ("cropDaysToHarvest", 4), ("cropQtyToHarvest", 2));
            Add("rottenCrop", ItemType.Junk, ("stackable", true));
            Add("fertilizer", ItemType.Material, ("isFertilizer", true), ("stackable", true));
            AnimalIds[] all = System.Enum.GetValues(typeof(AnimalIds)).Cast<AnimalIds>().Skip(1).ToArray();
            Add("grain", ItemType.Material, ("isAnimalFood", true), ("stackable", true), ("basePower", 50f),
                ("animalsFoodOrWater", new[] { AnimalIds.Chick, AnimalIds.Chicken, AnimalIds.Piglet, AnimalIds.Pig }));
            Add("hay", ItemType.Material, ("isAnimalFood", true), ("stackable", true), ("basePower", 50f),
                ("animalsFoodOrWater", new[] { AnimalIds.Calf, AnimalIds.Cow, AnimalIds.Lamb, AnimalIds.Sheep }));
            // The bucket holds water (its resistance): it waters animals and pets. A bottle takes a cow's milk.
            Add("bucket", ItemType.Tool, ("isAnimalWater", true), ("basePower", 100f), ("animalsFoodOrWater", all),
                ("petsFoodOrWater", new[] { PetId.DogA_Baby, PetId.DogA_Adult, PetId.CatA_Baby, PetId.CatA_Adult }));
            Add("milkBottle", ItemType.Material, ("canCollectMilk", true), ("stackable", true));
            Add("egg", ItemType.Food, ("consumable", true), ("stackable", true), ("basePower", 15f));
            Add("coal", ItemType.Material, ("canBeFuel", true), ("stackable", true), ("basePower", 40f));
            Add("petFood", ItemType.Material, ("_isPetFood", true), ("stackable", true), ("basePower", 50f),
                ("petsFoodOrWater", new[] { PetId.DogA_Baby, PetId.DogA_Adult, PetId.CatA_Baby, PetId.CatA_Adult }));
            Add("petBall", ItemType.Tool, ("throwAsWeaponId", 1), ("stackable", true));
            Add("workContract", ItemType.Special, ("_isWorkContract", true), ("stackable", true));
            // The electric mill grinds a bale of hay into a sack of grain.
            Kit.Set(Item("grain"), "requirementsToCraft", new ItemDataCrafting { SkillRequired = SkillType.Crafting, CraftingOutput = 1,
                RequiredItems = new[] { new ItemDataQuantity { TheItem = Item("hay"), Quantity = 1 } } });
        }

        private static readonly Dictionary<AnimalIds, AnimalData> Animals = new Dictionary<AnimalIds, AnimalData>();
        private static readonly Dictionary<PetId, PetData> Pets = new Dictionary<PetId, PetData>();
        private static readonly Dictionary<string, CreationData> FarmCreations = new Dictionary<string, CreationData>();

        /// <summary>
        /// A farm animal's data (made once, as assets are): a chick grows into a chicken (an egg now and then), a calf into a
        /// cow (milk at the stanchion); their price when sold and how fast they eat, drink, grow and produce (per second).
        /// </summary>
        public static AnimalData Animal(AnimalIds id)
        {
            if (Animals.TryGetValue(id, out AnimalData data)) return data;
            (AnimalIds from, int sell, string produce) = id switch
            {
                AnimalIds.Chicken => (AnimalIds.Chick, 60, "egg"),
                AnimalIds.Cow => (AnimalIds.Calf, 300, "fertilizer"),
                AnimalIds.Calf => (AnimalIds.None, 150, "fertilizer"),
                _ => (AnimalIds.None, 30, "egg"),
            };
            return Animals[id] = Kit.Asset<AnimalData>(id.ToString(), ("animalId", id), ("animalPrefab", Prefabs.Animal(id)),
                ("animalDetails", id.ToString().ToLowerInvariant() + "Details"), ("growsFromAnimal", from), ("_sellValue", sell),
                ("growthRate", 5f), ("itemCreationSpeed", 4f), ("milkCreationSpeed", 5f), ("_itemToCreateWhenReady", Item(produce)));
        }

        /// <summary>A pet's data: a puppy grows into a dog.</summary>
        public static PetData Pet(PetId id) => Pets.TryGetValue(id, out PetData data) ? data : Pets[id] = Kit.Asset<PetData>(id.ToString(),
            ("_petId", id), ("_petPrefab", Prefabs.Pet(id)), ("_petDetails", "dogDetails"),
            ("_growsFromPet", id == PetId.DogA_Adult ? PetId.DogA_Baby : PetId.None));

        /// <summary>
        /// What the farm's creation menu offers (made once): each prop's, animal's and pet's name, tab and price, where it is
        /// built (outdoors, on terrain); the mill's recipes and time per item.
        /// </summary>
        public static CreationData Creation(string nameId)
        {
            if (FarmCreations.TryGetValue(nameId, out CreationData data)) return data;
            var fields = new List<(string, object)> { ("nameId", nameId), ("buildRegion", CreationRegion.ExteriorEnabled),
                ("propLayersToBuild", (LayerMask)(1 << GameLayers.Terrain)) };
            (CreationMainType menu, int coins) = nameId switch
            {
                "cropPlot" => (CreationMainType.Farming, 20), "greenhouse" => (CreationMainType.Farming, 150),
                "sprinkler" => (CreationMainType.Farming, 40), "coop" => (CreationMainType.Farming, 50),
                "barn" => (CreationMainType.Farming, 80), "milkingStanchion" => (CreationMainType.Farming, 30),
                "chick" => (CreationMainType.Farming, 25), "calf" => (CreationMainType.Farming, 60),
                "petHouse" => (CreationMainType.Pets, 40), "puppy" => (CreationMainType.Pets, 50),
                "generator" => (CreationMainType.Essentials, 80), "lampPost" => (CreationMainType.Decoration, 30),
                "electricMill" => (CreationMainType.Workstations, 60),
                "staffHouse" => (CreationMainType.Staff, 100), "vacancyHouse" => (CreationMainType.Staff, 80),
                _ => throw new KeyNotFoundException(nameId),
            };
            fields.Add(("mainTypeMenu", menu));
            fields.Add(("coinsRequired", coins));
            if (nameId == "chick") fields.AddRange(new (string, object)[] { ("propIdLinked", -1), ("animalData", Animal(AnimalIds.Chick)) });
            if (nameId == "calf") fields.AddRange(new (string, object)[] { ("propIdLinked", -1), ("animalData", Animal(AnimalIds.Calf)) });
            if (nameId == "puppy") fields.AddRange(new (string, object)[] { ("propIdLinked", -1), ("_petData", Pet(PetId.DogA_Baby)) });
            if (nameId == "electricMill") fields.AddRange(new (string, object)[] { ("craftableItems", new[] { Item("grain") }), ("timerPerItemToCraft", 10f) });
            return FarmCreations[nameId] = Kit.Asset<CreationData>(nameId, fields.ToArray());
        }
    }
}
