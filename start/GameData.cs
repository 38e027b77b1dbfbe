using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;

namespace Start
{
    /// <summary>The game's data assets in their plainest form: a few items (ids, names from the language file, kinds, rules).</summary>
    public static class GameData
    {
        public static void Items(ItemManager manager)
        {
            var list = new List<ItemData>
            {
                Item(0, "wateringCan", ItemType.Tool, ("canWaterPlants", true)),
                Item(1, "shovel", ItemType.Tool, ("canShovelGround", true)),
                Item(2, "tomatoSeeds", ItemType.Material, ("canBePlanted", true), ("stackable", true)),
                Item(3, "tomato", ItemType.Food, ("consumable", true), ("stackable", true), ("basePower", 20f), ("canSpoil", true)),
                Item(4, "milk", ItemType.Drink, ("consumable", true), ("stackable", true), ("basePower", 20f)),
                Item(5, "fish", ItemType.Food, ("consumable", true), ("stackable", true), ("basePower", 15f)),
                Item(6, "fishingBait", ItemType.Material, ("stackable", true)),
            };
            Kit.Set(manager, "listOfItems", list);
        }

        public static ItemData Item(int id, string nameId, ItemType type, params (string, object)[] rules)
        {
            var fields = new List<(string, object)> { ("itemId", id), ("localizationNameId", nameId), ("itemType", type),
                ("baseResistance", 100f), ("worthValue", 10f), ("prefab", Prefabs.Item) };
            fields.AddRange(rules);
            return Kit.Asset<ItemData>(nameId, fields.ToArray());
        }
    }
}
