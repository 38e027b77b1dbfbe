using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;

namespace Start
{
    /// <summary>The buildings' items: planks to build with, a fossil for the museum, a purse of coins.</summary>
    public static partial class GameData
    {
        static partial void BuildingItems()
        {
            Add("plank", ItemType.Material, ("stackable", true), ("worthValue", 5f));
            Add("fossil", ItemType.Special, ("worthValue", 80f));
            Add("coinPurse", ItemType.Special, ("giveCoinsAndConsume", true), ("stackable", true), ("worthValue", 1f));
        }
    }
}
