/*
 * Runs the player's side of chests, the player-run shop, NPC merchants and forced quest completion
 * inside GameManager. The prop being used is held in tempStorageInteracted or tempShopInteracted
 * from the start of an interaction until its close, and most methods here read that field, so they
 * only work while a window is open. Each change to a chest or shop is made to its saved data
 * first, then sent by the matching Online_ call, then the bag side is changed, and the window is
 * refilled through HudListItems.
 */
using System;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.Tourists;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager
    {
        #region Storage (chests)

        /// <summary>
        /// Storage: opens a chest. A locked treasure chest opens only with its key (or the master key) in the bag.
        /// </summary>
        public bool StorageStartInteraction(InteractionHandler prop)
        {
            // A key id of -1 means the treasure chest needs no particular key, so it opens without
            // one.
            var chest = prop.GetOwnedSaveData;
            if (chest.IsTreasureChest && !chest.IsTreasureChestUnlocked)
            {
                var keyId = chest.GetTreasureChestRequireKeyItemId;
                if (keyId > -1 && playerCharacterData.GetSavedItemByItemId(keyId) == null &&
                    !InventoryCheckIfItHasItem(_itemMasterKey))
                {
                    // Refused before any state changes: the game state, the cursor and
                    // tempStorageInteracted stay as they were.
                    prop.GetComponentStorage.TreasureChestPlayLocked();
                    return false;
                }
                prop.GetComponentStorage.TreasureChestUnlock(true);
            }

            // Must be set before StorageUpdateHud below, which reads the open chest from this
            // field.
            tempStorageInteracted = prop;
            SetGameState(GameState.CheckingStorage);
            CursorToggle(true, false);
            playerHud.Storage_BtnNameToggle(!chest.IsTreasureChest);
            StorageUpdateHud();
            return true;
        }

        public void StorageClose()
        {
            tempStorageInteracted.GetComponentStorage.StorageOpenToggle(false, true);
            // Cleared after the chest's own close call, which needs it; later storage calls need a
            // new StorageStartInteraction.
            tempStorageInteracted = null;
            playerHud.StorageClose();
            SetGameState(GameState.Playing);
            CursorToggle(false, false);
        }

        public void StorageUpdateHud()
        {
            var chest = tempStorageInteracted.GetOwnedSaveData;
            playerHud.StorageItemsReset();
            HudListItems(playerCharacterData.GetItemsInventory, playerHud.StorageUpdateInventoryItemUi);
            HudListItems(chest.GetStorageItemList, playerHud.StorageUpdateChestItemUi);
            // The bag's capacity is its bag slots plus inventoryMinSlots, so a player with no bag
            // still has the minimum.
            playerHud.StorageSetInventoryBagLevel(playerCharacterData.GetNumberOfItemsInsideBag,
                playerCharacterData.GetItemSlotsByBag + inventoryMinSlots);
            playerHud.StorageSetChestBagLevel(chest.GetStorageItemList.Count, chest.GetStorageMaxItems);
            playerHud.Storage_UpdateTitle(chest.GetCustomName);
        }

        public void StorageAddItemToChest(ItemSaveData item, bool all, int qty)
        {
            // With all set, the whole stack moves and qty is ignored.
            if (!StorageMoveToChest(item, all ? item.GetQuantity : qty))
            {
                playerHud.GetAudioItemCantUse.Play();
            }
            StorageUpdateHud();
        }

        public void StorageAddItemToInventory(ItemSaveData item, bool all, int qty)
        {
            if (!StorageMoveToInventory(item, all, all ? item.GetQuantity : qty))
            {
                playerHud.GetAudioItemCantUse.Play();
            }
            StorageUpdateHud();
        }

        public void StorageChangeName(string newName)
        {
            tempStorageInteracted.GetOwnedSaveData.SetCustomNameByPlayer(newName);
            Online_PropStorageChangeName(tempStorageInteracted.GetOwnedIdOrSceneryId, newName);
        }

        /// <summary>
        /// Storage: drops everything in the chest on the ground, at the player's feet.
        /// </summary>
        public void StorageDropAllFromChest()
        {
            var chest = tempStorageInteracted.GetOwnedSaveData;
            // Each saved stack is dropped with its quantity and resistance left, and the list is
            // emptied in one call afterwards; removing items inside this foreach would change the
            // list while it is being walked.
            foreach (var item in chest.GetStorageItemList)
            {
                CreateItemInScene(ItemManager.Instance.GetItemDataById(item.GetItemDataId),
                    playerCharacterHandler.transform.position, item.GetQuantity, true, item.GetResistanceLeft, true);
            }
            chest.RemoveAllItemsFromStorage();
            Online_PropStorageRemoveAllItems(tempStorageInteracted.GetOwnedIdOrSceneryId);
            StorageUpdateHud();
        }

        /// <summary>
        /// Storage: moves every bag item of a kind already in the chest into the chest.
        /// </summary>
        public void StoragePassSameToStorage()
        {
            var chestItems = tempStorageInteracted.GetOwnedSaveData.GetStorageItemList;
            var bag = playerCharacterData.GetItemsInventory;
            // Walks the bag from its end, so an entry removed by a move does not shift the entries
            // not yet visited.
            for (var i = bag.Count - 1; i >= 0; i--)
            {
                var item = bag[i];
                // Equipped items stay on the body even when the chest holds their kind.
                if (!item.IsEquippedInBody && chestItems.Exists(x => x.GetItemDataId == item.GetItemDataId))
                {
                    StorageMoveToChest(item, item.GetQuantity);
                }
            }
            StorageUpdateHud();
        }

        /// <summary>
        /// Storage: moves every chest item of a kind already in the bag into the bag.
        /// </summary>
        public void StoragePassSameToInventory()
        {
            var chestItems = tempStorageInteracted.GetOwnedSaveData.GetStorageItemList;
            // Walks from the end for the same reason: a move with all set takes the whole entry
            // out of the chest list.
            for (var i = chestItems.Count - 1; i >= 0; i--)
            {
                if (playerCharacterData.GetSavedItemByItemId(chestItems[i].GetItemDataId) != null)
                {
                    StorageMoveToInventory(chestItems[i], true, chestItems[i].GetQuantity);
                }
            }
            StorageUpdateHud();
        }

        /// <summary>
        /// Storage: takes a quantity of an item (by item id) out of a chest, with no one at it (staff feeding animals).
        /// </summary>
        public void StorageJustRemoveFromChest(PropSaveData chest, int itemId, int qty)
        {
            // The chest must hold the item id, since the next lines read the entry that Find
            // returns.
            var item = chest.GetStorageItemList.Find(x => x.GetItemDataId == itemId);
            chest.RemoveItemFromStorage(item.GetUniqueSystemId, false, qty);
            Online_PropStorageRemoveItem(chest.GetOwnedId, itemId, item.GetResistanceLeft, false, qty);
            // The open window is refreshed whichever chest it shows, because it may be the chest
            // that staff just took from.
            if (tempStorageInteracted != null)
            {
                StorageUpdateHud();
            }
        }

        // Bag -> chest. Refused when the chest is full or only takes another kind of item.
        private bool StorageMoveToChest(ItemSaveData item, int qty)
        {
            var chest = tempStorageInteracted.GetOwnedSaveData;
            var itemRef = ItemManager.Instance.GetItemDataById(item.GetItemDataId);
            // Each special chest takes only its own kind, and an ordinary chest has none of these
            // flags, so anything fits it. A fish fits an aquarium, but a worm does not.
            var fits = (!chest.IsAquarium || item.IsFish) && (!chest.IsSiloForAnimals || itemRef.IsAnimalFood) &&
                       (!chest.IsInsectHouse || item.IsInsect) && (!chest.IsWormery || item.IsWorm);
            // A full chest still takes a stackable item it already holds: with 10 of 10 entries,
            // one of them wood, more stackable wood is accepted.
            var hasRoom = chest.GetStorageItemList.Count < chest.GetStorageMaxItems ||
                          itemRef.IsStackable && chest.GetStorageItemList.Exists(x => x.GetItemDataId == item.GetItemDataId);
            if (!fits || !hasRoom)
            {
                return false;
            }

            // The chest gets a new saved item with a fresh unique id, copied from the item data
            // with the moved quantity and the old resistance; the bag item is only reduced after
            // that.
            chest.AddNewItemToStorage(itemRef, PlayerManager.Instance.ItemCopyFromReference(
                GetSavedDataWorld.GetUniqueItemIdAndSetNext(), itemRef, qty, GetCurrentDate, item.GetResistanceLeft));
            Online_PropStorageAddItem(tempStorageInteracted.GetOwnedIdOrSceneryId, item.GetItemDataId, qty, item.GetResistanceLeft);
            InventoryDeleteItem(item, qty);
            return true;
        }

        // Chest -> bag. Refused when the bag is full.
        private bool StorageMoveToInventory(ItemSaveData item, bool all, int qty)
        {
            var itemRef = ItemManager.Instance.GetItemDataById(item.GetItemDataId);
            // Only checks that the bag has space for the item, not for the quantity.
            if (!InventoryCheckIfThereIsSpace(itemRef))
            {
                return false;
            }

            InventoryAddItem(itemRef, qty, item.GetResistanceLeft, false);
            tempStorageInteracted.GetOwnedSaveData.RemoveItemFromStorage(item.GetUniqueSystemId, all, qty);
            Online_PropStorageRemoveItem(tempStorageInteracted.GetOwnedIdOrSceneryId, item.GetItemDataId, item.GetResistanceLeft, all, qty);
            return true;
        }

        // Fills one HUD item list: slot index, saved item, its item data.
        private static void HudListItems(List<ItemSaveData> items, Action<int, ItemSaveData, ItemData> setSlot)
        {
            for (var i = 0; i < items.Count; i++)
            {
                // The slot index is the item's index in the list, so the HUD slots follow the list
                // order.
                setSlot(i, items[i], ItemManager.Instance.GetItemDataById(items[i].GetItemDataId));
            }
        }

        #endregion

        #region Shop (player-run, sells to tourists)

        public TouristController[] GetAllTourists => touristManager.GetTouristsList;

        /// <summary>
        /// The prop is marked busy online until ShopClose clears it.
        /// </summary>
        public void ShopStartInteraction(InteractionHandler prop)
        {
            var shop = prop.GetOwnedSaveData;
            tempShopInteracted = prop;
            SetGameState(GameState.CheckingShop);
            CursorToggle(true, false);
            ShopUpdateHud();
            playerHud.ShopTopMenuSelect(0);
            playerHud.ShopIsOpenToggle(shop.GetShopIsOpen);
            playerHud.ShopSelectIcon(shop.GetShopIconId);
            playerHud.ShopSelectColor(shop.GetShopColorId);
            Online_PropIsBusy(prop.GetOwnedIdOrSceneryId, true);
        }

        /// <summary>
        /// Shop: puts one (or all) of a bag item on the shelves. Refused when the shelves are full.
        /// </summary>
        public void ShopAddItemToChest(ItemSaveData item, bool all)
        {
            var shop = tempShopInteracted.GetOwnedSaveData;
            var itemRef = ItemManager.Instance.GetItemDataById(item.GetItemDataId);
            // The same room rule as chests: when the shelves are full, only a stackable item
            // already on them is accepted. Shops limit no item kind.
            if (shop.GetShopItemList.Count >= shop.GetShopMaxItems &&
                !(itemRef.IsStackable && shop.GetShopItemList.Exists(x => x.GetItemDataId == item.GetItemDataId)))
            {
                playerHud.GetAudioItemCantUse.Play();
                return;
            }

            var qty = all ? item.GetQuantity : 1;
            shop.AddNewItemToShop(itemRef, PlayerManager.Instance.ItemCopyFromReference(
                GetSavedDataWorld.GetUniqueItemIdAndSetNext(), itemRef, qty, GetCurrentDate, item.GetResistanceLeft));
            Online_PropShopAddItem(tempShopInteracted.GetOwnedIdOrSceneryId, item.GetItemDataId, qty, item.GetResistanceLeft);
            InventoryDeleteItem(item, qty);
            tempShopInteracted.GetComponentShop.UpdateGraphicsForItems();
            ShopUpdateHud();
        }

        /// <summary>
        /// Shop: takes one (or all) of a shelf item back to the bag. Refused when the bag is full.
        /// </summary>
        public void ShopAddItemToInventory(ItemSaveData item, bool all)
        {
            var itemRef = ItemManager.Instance.GetItemDataById(item.GetItemDataId);
            if (!InventoryCheckIfThereIsSpace(itemRef))
            {
                playerHud.GetAudioItemCantUse.Play();
                return;
            }

            var qty = all ? item.GetQuantity : 1;
            InventoryAddItem(itemRef, qty, item.GetResistanceLeft, false);
            // The shop removal takes the quantity as a negative number, and its online call takes
            // the quantity before the all flag.
            tempShopInteracted.GetOwnedSaveData.RemoveItemFromShop(item.GetUniqueSystemId, all, -qty);
            Online_PropShopRemoveItem(tempShopInteracted.GetOwnedIdOrSceneryId, item.GetItemDataId, item.GetResistanceLeft, -qty, all);
            tempShopInteracted.GetComponentShop.UpdateGraphicsForItems();
            ShopUpdateHud();
        }

        /// <summary>
        /// Shop: a tourist buys minQty..maxQty (at most the stack) of a random shelf item; its worth goes to the shop's coins to collect.
        /// </summary>
        public void ShopSellItem(InteractionHandler prop, int minQty, int maxQty)
        {
            var shelf = prop.GetOwnedSaveData.GetShopItemList;
            if (shelf.Count == 0)
            {
                return;
            }

            // The upper bound of the integer Random.Range is excluded, so any shelf index from 0
            // to Count - 1 can be picked.
            var item = shelf[UnityEngine.Random.Range(0, shelf.Count)];
            // maxQty + 1 makes maxQty itself a possible roll. With min 1, max 3 and a stack of 2,
            // the roll is 1 to 3 and at most 2 are sold.
            var qty = Mathf.Min(UnityEngine.Random.Range(minQty, maxQty + 1), item.GetQuantity);
            // Worth times quantity, rounded: a worth of 1.4 sold 3 times gives 4.2, so 4 coins.
            var coins = Mathf.RoundToInt(ItemManager.Instance.GetItemDataById(item.GetItemDataId).GetWorthValue * qty);
            prop.GetOwnedSaveData.RemoveItemFromShop(item.GetUniqueSystemId, false, -qty);
            Online_PropShopRemoveItem(prop.GetOwnedIdOrSceneryId, item.GetItemDataId, item.GetResistanceLeft, -qty, false);
            prop.GetComponentShop.UpdateGraphicsForItems();
            // The coins are held by the shop until the player takes them with ShopCollectCoins.
            prop.GetComponentShop.ReceiveItemSold(item.GetItemDataId, qty, coins, true);
            OnShopSoldItem?.Invoke(prop.GetOwnedIdOrSceneryId);
        }

        private void ShopUpdateHud()
        {
            var shop = tempShopInteracted.GetOwnedSaveData;
            playerHud.ShopItemsReset();
            HudListItems(playerCharacterData.GetItemsInventory, playerHud.ShopUpdateInventoryItemUi);
            HudListItems(shop.GetShopItemList, playerHud.ShopUpdateChestItemUi);
            playerHud.ShopSetInventoryBagLevel(playerCharacterData.GetNumberOfItemsInsideBag,
                playerCharacterData.GetItemSlotsByBag + inventoryMinSlots);
            playerHud.ShopSetChestBagLevel(shop.GetShopItemList.Count, shop.GetShopMaxItems);
            playerHud.ShopUpdateDetails(shop.GetShopCoinsToCollect, tempShopInteracted.GetComponentShop.GetColorsAvailable);
        }

        #endregion

        #region Trade (NPC merchants)

        /// <summary>
        /// Trade: opens the merchant's window: its vehicles, or its items of the current season.
        /// </summary>
        public void TradeStartInteraction(CharacterIds npcId)
        {
            var npcData = NpcGetNpcLogicData(npcId);
            // Vehicle merchants open their own window and return early, so tempTraderItems is not
            // set for them.
            if (npcData.GetTradeIsVehicles)
            {
                SetGameState(GameState.TradingVehicles);
                playerHud.TradeVehicleOpen(npcData.GetVehiclesToSell);
                return;
            }

            // The merchant's lists are indexed by the season's number, so there must be one list
            // for each season value.
            tempTraderItems = npcData.GetItemsToTradeBySeason[(int)GetCurrentSeason];
            SetGameState(GameState.TradingItems);
            TradeUpdateHud();
        }

        /// <summary>
        /// Trade: the player sells a bag item to the merchant at the merchant's buying price.
        /// </summary>
        public void TradeSellItem(ItemSaveData item, int qty)
        {
            var itemRef = ItemManager.Instance.GetItemDataById(item.GetItemDataId);
            playerHud.AudioTradePlay();
            InventoryDeleteItem(item, qty);
            // The item is removed from the bag before the coins are paid, and the price is cut
            // down to a whole number by the int cast.
            PlayerAddOrRemoveCoins((int)TradeGetItemWorthValue(false, itemRef.GetWorthValue, qty), FinanceTransaction.IncomeMisc);
            TradeUpdateHud();
        }

        public void TradeUpdateHud()
        {
            playerHud.TradeItemsReset();
            HudListItems(playerCharacterData.GetItemsInventory, playerHud.TradeUpdateInventoryItemUi);
            // Merchant items are shown in their array order and are not counted against any
            // capacity.
            for (var i = 0; i < tempTraderItems.ItemList.Length; i++)
            {
                playerHud.TradeUpdateChestItemUi(i, tempTraderItems.ItemList[i]);
            }
            playerHud.TradeSetInventoryAndCoins(playerCharacterData.GetNumberOfItemsInsideBag,
                playerCharacterData.GetItemSlotsByBag + inventoryMinSlots, playerCharacterData.GetCoins);
        }

        #endregion

        #region Quests

        /// <summary>
        /// Quests: completes a quest by finishing each of its phases left, from the current one (sent to all players online).
        /// </summary>
        public void Quest_RequestCompleting(int questId, int currentPhase)
        {
            // A quest already completed is left alone, so a repeated request does nothing.
            if (PlayerManager.Instance.QuestCheckIfCompleted(questId))
            {
                return;
            }

            var phases = QuestManager.Instance.GetQuestBasedOnId(questId).GetQuestPhases.Length;
            // Starts after currentPhase: with 4 phases and currentPhase 1, phases 2 and 3 are
            // finished, and with currentPhase 3 none are.
            for (var phase = currentPhase + 1; phase < phases; phase++)
            {
                Quest_FinishPhase(questId, phase, true);
            }
        }

        #endregion
    }
}
