using MyScripts.GameDesign.ItemSystem;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager
    {
        #region Crafting (workstations)

        /// <summary>
        /// Crafting: the workstation menu's "Craft" button, for the item and amount chosen in it. The ingredients are
        /// taken from the bag and, for what it lacks, from the chests in the world (where the menu counts them too);
        /// the workstation then crafts the total output, its time per item each, and the menu closes.
        /// </summary>
        public void CraftingStartItem()
        {
            foreach (ItemDataQuantity required in craftingItemSelected.GetRequirementsToCraft.RequiredItems)
            {
                int left = required.Quantity * craftingAmount;
                foreach (ItemSaveData held in playerCharacterData.GetItemsInventory.FindAll(i =>
                             i.GetItemDataId == required.TheItem.GetItemDataId && !i.IsEquippedInBody))
                {
                    if (left <= 0) break;
                    int take = Mathf.Min(left, held.GetQuantity);
                    left -= take;
                    if (playerCharacterData.RemoveItem(held.GetUniqueSystemId, false, take) == 1)
                    {
                        InventoryRemoveItemEquipped(held.GetItemType, held.GetUniqueSystemId, required.TheItem.GetCharacterGraphicId);
                    }
                }
                foreach (PropSaveData chest in GetSavedDataWorld.GetListOfStoragesCreated)
                foreach (ItemSaveData stored in chest.GetStorageItemList.FindAll(i => i.GetItemDataId == required.TheItem.GetItemDataId))
                {
                    if (left <= 0) break;
                    int take = Mathf.Min(left, stored.GetQuantity);
                    left -= take;
                    chest.RemoveItemFromStorage(stored.GetUniqueSystemId, false, take);
                }
            }

            InteractionHandler prop = tempPropCraftingInteracted;
            prop.GetComponentCrafting.SetItemCrafting(craftingItemSelected, craftingTotalOutput, craftingAmount);
            Online_PropCraftingStartItem(prop.GetOwnedIdOrSceneryId, craftingItemSelected.GetItemDataId, craftingTotalOutput, craftingAmount);
            playerHud.GetAudioItemSelect.Play();
            UpdateInventoryHud();
            CraftingClose();
        }

        #endregion
    }
}
