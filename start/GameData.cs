using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The game's data assets in their plainest form. The items are made once for the whole program (the menu's
    /// starting items and the island's item list are the same assets); an item's id is its place in the list.
    /// Each part of the island adds its own items (the partial methods below, in the Scenes/MapGlobal.*.cs files).
    /// </summary>
    public static partial class GameData
    {
        private static List<ItemData> _items;

        public static List<ItemData> Items
        {
            get
            {
                if (_items != null) return _items;
                _items = new List<ItemData>();
                Add("wateringCan", ItemType.Tool, ("canWaterPlants", true));
                Add("shovel", ItemType.Tool, ("canShovelGround", true));
                Add("tomatoSeeds", ItemType.Material, ("canBePlanted", true), ("stackable", true));
                Add("tomato", ItemType.Food, ("consumable", true), ("stackable", true), ("basePower", 20f), ("canSpoil", true));
                Add("milk", ItemType.Drink, ("consumable", true), ("stackable", true), ("basePower", 20f));
                Add("fish", ItemType.Food, ("consumable", true), ("stackable", true), ("basePower", 15f));
                Add("fishingBait", ItemType.Material, ("stackable", true));
                InventoryItems();
                BuildingItems();
                FarmingItems();
                WorldItems();
                StoryItems();
                return _items;
            }
        }

        static partial void InventoryItems();
        static partial void BuildingItems();
        static partial void FarmingItems();
        static partial void WorldItems();
        static partial void StoryItems();

        /// <summary>The item whose name id (in the language file) is given.</summary>
        public static ItemData Item(string nameId) => Items.First(i => i.GetLocalizationNameId == nameId);

        /// <summary>A new item with the next id: its name id, kind and the rules that make it what it is.</summary>
        public static ItemData Add(string nameId, ItemType type, params (string, object)[] rules)
        {
            var fields = new List<(string, object)> { ("itemId", _items.Count), ("localizationNameId", nameId), ("itemType", type),
                ("baseResistance", 100f), ("worthValue", 10f), ("prefab", Prefabs.Item) };
            fields.AddRange(rules);
            ItemData item = Kit.Asset<ItemData>(nameId, fields.ToArray());
            _items.Add(item);
            return item;
        }

        public static void Fill(ItemManager manager) => Kit.Set(manager, "listOfItems", new List<ItemData>(Items));
    }
}
