/*
 * Adds the world's items to the shared list that GameData.Items builds, after the farm's items and
 * before the story's. Each Add takes the list's count as the next id, so moving these calls
 * changes the ids of every later item.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;

namespace Start
{
    /// <summary>The world's items: weapons and the bomb, the bug net and what it catches, the fishing rod, treasure maps and finds, boat and vehicle supplies.</summary>
    public static partial class GameData
    {
        static partial void WorldItems()
        {
            Add("sword", ItemType.Weapon, ("basePower", 30f), ("characterGraphicId", Prefabs.SwordGraphic));
            Add("bomb", ItemType.Weapon, ("basePower", 80f), ("stackable", true), ("throwAsWeaponId", 0));
            Add("bugNet", ItemType.Tool, ("characterGraphicId", Prefabs.NetGraphic));
            Add("butterfly", ItemType.Insect, ("_isInsect", true), ("stackable", true), ("worthValue", 25f));
            // Item finds the bait added earlier in the Items getter; First would throw if it were
            // missing.
            Add("fishingRod", ItemType.Tool, ("canDoFishing", true), ("_fishingRequiredBait", Item("fishingBait")), ("basePower", 20f));
            Add("treasureMap", ItemType.Special, ("_isMapTreasure", true), ("consumable", true), ("stackable", true));
            Add("goldenPearl", ItemType.Treasure, ("stackable", true), ("worthValue", 500f));
            Add("crabShell", ItemType.Material, ("stackable", true));
            // No worthValue is given here, so the pouch keeps Add's default of 10.
            Add("coinPouch", ItemType.Special, ("giveCoinsAndConsume", true), ("stackable", true));
            Add("gasCan", ItemType.Material, ("stackable", true));
            Add("repairKit", ItemType.Tool, ("canRepairVehicles", true), ("stackable", true));
        }
    }
}
