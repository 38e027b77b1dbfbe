// The item list's and the character's level rules.
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// These tests build objects directly rather than booting the scenes.
    /// </summary>
    public class SaveDataTests : TestWorld
    {
        [Fact]
        public void ItemListRefusesASecondItemWithTheSameId()
        {
            ItemManager items = null;
            // The manager is created inside Host.Build, as Add requires.
            Host.Build(() => items = Add<ItemManager>("ItemManager"));
            ItemData berry = Item(5, ItemType.Food, "berry");

            Assert.True(items.AddItemToList(berry));
            // Only the id decides a duplicate: id 5 is refused even with another type and name,
            // and the list keeps the first instance.
            Assert.False(items.AddItemToList(Item(5, ItemType.Tool, "axe")));
            Assert.Same(berry, Assert.Single(items.GetListOfItems));
        }

        [Fact]
        public void CharacterLevelsUpWhenXpReachesLevelTimesXpPerLevel()
        {
            // Farming xp also counts toward the character level. The 50 farming points plus 449
            // give 499, so one more reaches 500.
            var c = new CharacterData(10, 6, 500, 100);

            // A return of 0 means nothing levelled, 2 means a skill levelled, and 1 means the
            // character levelled.
            Assert.Equal(0, c.AddXpPoint(49, SkillType.Farming));
            Assert.Equal(2, c.AddXpPoint(1, SkillType.Farming)); // a skill's first level takes half its 100
            Assert.Equal(1, c.GetSkillListLevel[(int)SkillType.Farming]);
            Assert.Equal(0, c.AddXpPoint(449, SkillType.NoSkill)); // 499 of 500
            Assert.Equal(1, c.GetLevel);
            Assert.Equal(1, c.AddXpPoint(1, SkillType.NoSkill));
            // At level 2 the counter restarts at 0, and the next level needs 2 × 500 = 1000.
            Assert.Equal((2, 0, 1000), (c.GetLevel, c.GetLevelXpPoints, c.GetLevelXpPointsToNextLevel));
        }
    }
}
