using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;

namespace Start
{
    /// <summary>
    /// The inventory's items: food, drink and medicine to use, clothes and a bag to wear, a tool and the hammer that
    /// mends it, the materials and the recipes of the workbench, the organic trash spoiled food turns into, coins as an
    /// item, a letter that can't be dropped and the beehive's honey.
    /// </summary>
    public static partial class GameData
    {
        static partial void InventoryItems()
        {
            // Food spoils in three days; food and drink take hunger and thirst down, the bandage heals.
            Add("apple", ItemType.Food, ("consumable", true), ("stackable", true), ("basePower", -25f), ("canSpoil", true), ("baseResistance", 3f), ("worthValue", 5f));
            Add("juice", ItemType.Drink, ("consumable", true), ("stackable", true), ("basePower", -25f));
            Add("bandage", ItemType.Medicine, ("consumable", true), ("stackable", true), ("basePower", 25f));
            Add("strawHat", ItemType.Hat, ("canWear", true), ("basePower", 1f), ("_canGiveDefense", true));
            Add("shirt", ItemType.Clothes, ("canWear", true), ("basePower", 2f), ("_canGiveDefense", true));
            // The backpack holds four more items than the six of an empty back.
            ItemData backpack = Add("backpack", ItemType.Bag, ("canWear", true), ("basePower", 4f), ("worthValue", 60f));
            Add("axe", ItemType.Tool, ("canChopWood", true), ("basePower", 10f), ("worthValue", 40f));
            // Each mend takes one use of the hammer's three.
            ItemData hammer = Add("hammer", ItemType.Material, ("canHammerFix", true), ("baseResistance", 3f), ("worthValue", 25f));
            ItemData wood = Add("wood", ItemType.Material, ("stackable", true), ("worthValue", 2f));
            ItemData stone = Add("stone", ItemType.Material, ("stackable", true), ("worthValue", 2f));
            Add("organicTrash", ItemType.Junk, ("stackable", true), ("worthValue", 0f));
            Add("coins", ItemType.Special, ("giveCoinsAndConsume", true), ("stackable", true), ("worthValue", 1f));
            Add("oldLetter", ItemType.Special, ("dropLocked", true), ("worthValue", 0f));
            Add("honey", ItemType.Food, ("consumable", true), ("stackable", true), ("basePower", -15f));
            // The workbench's recipes: a hammer from two wood and a stone; a backpack needs Crafting level 3.
            Kit.Set(hammer, "requirementsToCraft", Recipe(SkillType.Crafting, 0, 1, (wood, 2), (stone, 1)));
            Kit.Set(backpack, "requirementsToCraft", Recipe(SkillType.Crafting, 3, 1, (wood, 6)));
        }

        private static ItemDataCrafting Recipe(SkillType skill, int level, int output, params (ItemData item, int qty)[] items) =>
            new ItemDataCrafting { SkillRequired = skill, SkillLevelRequired = level, CraftingOutput = output,
                RequiredItems = System.Array.ConvertAll(items, i => new ItemDataQuantity { TheItem = i.item, Quantity = i.qty }) };
    }
}
