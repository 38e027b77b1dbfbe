using MyScripts.GameCore;

namespace Start
{
    /// <summary>The story's items: a bunch of flowers (a gift) and the wedding ring.</summary>
    public static partial class GameData
    {
        static partial void StoryItems()
        {
            Add("flowers", ItemType.Special, ("_giftPackageType", GiftPackageType.gift_flowers), ("worthValue", 15f));
            Add("weddingRing", ItemType.Special, ("_isWeddingRing", true), ("worthValue", 500f));
        }
    }
}
