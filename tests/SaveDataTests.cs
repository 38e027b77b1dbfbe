// Issue 2: the save data (PlayerManager's BinaryFormatter files), the item list and the character's level rules.
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SaveDataTests : TestWorld
    {
        [Fact]
        public void NewGameSavedByPlayerManagerIsReadBackInANewStart()
        {
            PlayerManager pm = MenuManagers(Item(5, ItemType.Food, "berry", stackable: true));
            var character = new CharacterData(pm.GetNumberOfSkills, pm.GetNumberOfBuffers, pm.GetXpCharacterPerLevel, pm.GetXpSkillPerLevel);
            character.SetCharacterName("Ana");
            pm.SetupNewGamePlayer(character, GameMode.normal_adventurer, true, false, "Sunny Acres", "Maluhia", "Mahu");
            pm.StartCoroutine(pm.PrepareNewGameProps(false));
            Host.Frames(10);
            pm.GetSavedDataWorld.GetCurrentDate.season = Season.Summer;
            pm.GetSavedDataWorld.GetCurrentDate.day = 12;
            pm.SaveGame(hostOwner: true);

            Host.Reset();
            pm = MenuManagers();
            pm.LoadProfiles();
            pm.SetSaveSlot(0);

            SaveDataPlayer player = pm.GetSavedDataPlayer;
            SaveDataWorld world = pm.GetSavedDataWorld;
            Assert.Equal(("Ana", "Ana", 200), (player.GetPlayerDataName, player.GetCharacterData.GetCharacterName, player.GetCharacterData.GetCoins));
            ItemSaveData berry = Assert.Single(player.GetCharacterData.GetItemsInventory);
            Assert.Equal((5, ItemType.Food, 1, 1), (berry.GetItemDataId, berry.GetItemType, berry.GetQuantity, berry.GetQuickSlot));
            Assert.Equal(("World_Ana", "Sunny Acres", "Maluhia", "Mahu", GameMode.normal_adventurer),
                (world.GetWorldDataName, world.GetPropertyName, world.GetTownName, world.GetRegionName, world.GetGameModeProfile));
            Assert.Equal((Season.Summer, 12), (world.GetCurrentDate.season, world.GetCurrentDate.day));
        }

        [Fact]
        public void ItemListRefusesASecondItemWithTheSameId()
        {
            ItemManager items = null;
            Host.Build(() => items = Add<ItemManager>("ItemManager"));
            ItemData berry = Item(5, ItemType.Food, "berry");

            Assert.True(items.AddItemToList(berry));
            Assert.False(items.AddItemToList(Item(5, ItemType.Tool, "axe")));
            Assert.Same(berry, Assert.Single(items.GetListOfItems));
        }

        [Fact]
        public void CharacterLevelsUpWhenXpReachesLevelTimesXpPerLevel()
        {
            var c = new CharacterData(10, 6, 500, 100);

            Assert.Equal(0, c.AddXpPoint(49, SkillType.Farming));
            Assert.Equal(2, c.AddXpPoint(1, SkillType.Farming)); // a skill's first level takes half its 100
            Assert.Equal(1, c.GetSkillListLevel[(int)SkillType.Farming]);
            Assert.Equal(0, c.AddXpPoint(449, SkillType.NoSkill)); // 499 of 500
            Assert.Equal(1, c.GetLevel);
            Assert.Equal(1, c.AddXpPoint(1, SkillType.NoSkill));
            Assert.Equal((2, 0, 1000), (c.GetLevel, c.GetLevelXpPoints, c.GetLevelXpPointsToNextLevel));
        }
    }
}
