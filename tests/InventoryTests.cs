// The inventory rules GameManager relies on, with items added the way GameManager.InventoryAddItem adds
// them (a new unique id from the world, PlayerManager's copy of the item, CharacterData.AddNewItem) and consumed
// the way InventoryConsumeItem takes them (CharacterData.RemoveItem).
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using System.Linq;
using Xunit;

namespace Tests
{
    public class InventoryTests : TestWorld
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own menu managers and an
        /// empty inventory.
        /// </summary>
        private readonly PlayerManager _pm;
        private readonly ItemData _berry = Item(5, ItemType.Food, "berry", stackable: true);
        private CharacterData Character => _pm.GetSavedDataPlayer.GetCharacterData;

        public InventoryTests() => _pm = MenuManagers();

        private ItemSaveData PickUp(ItemData item, int qty)
        {
            SaveDataWorld world = _pm.GetSavedDataWorld;
            // GetUniqueItemIdAndSetNext advances the world's counter, so every pick-up gets a new
            // unique id even for an item already held.
            ItemSaveData saved = _pm.ItemCopyFromReference(world.GetUniqueItemIdAndSetNext(), item, qty, world.GetCurrentDate, item.GetBaseResistance);
            Character.AddNewItem(item, qty, saved);
            return saved;
        }

        [Fact]
        public void StackableItemsShareOneEntryAndOthersTakeOneEachWithTheNextQuickSlot()
        {
            ItemData axe = Item(9, ItemType.Tool, "axe");
            PickUp(_berry, 2);
            PickUp(_berry, 3);
            PickUp(axe, 1);
            PickUp(axe, 1);

            // The berries merge: 2 + 3 give one entry of 5. The two axes take one entry each, for
            // 3 entries in all, with quick slots 1, 2 and 3 handed out in turn.
            Assert.Equal(3, Character.GetItemsInventory.Count);
            Assert.Equal(5, Character.GetSavedItemByItemId(5).GetQuantity);
            Assert.Equal(new[] { 1, 2, 3 }, Character.GetItemsInventory.Select(i => i.GetQuickSlot).OrderBy(s => s));
        }

        [Fact]
        public void ConsumingTakesOneAndRemovesTheEntryWhenNoneIsLeft()
        {
            int id = PickUp(_berry, 2).GetUniqueSystemId;

            // RemoveItem answers 0 while some are left (2 → 1), 1 when the last one goes and the
            // entry is removed, and -1 once the id is no longer found.
            Assert.Equal(0, Character.RemoveItem(id));
            Assert.Equal(1, Character.GetSavedItemByUniqueId(id).GetQuantity);
            Assert.Equal(1, Character.RemoveItem(id));
            Assert.Empty(Character.GetItemsInventory);
            Assert.Equal(-1, Character.RemoveItem(id));
        }
    }
}
