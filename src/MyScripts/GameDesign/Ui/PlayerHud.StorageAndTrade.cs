/*
 * Drives the player HUD panels for reading a message, moving items between the bag and a storage
 * chest, trading items with a trader, buying vehicles, and showing the player's stats. Each panel
 * follows the same cycle: a reset hides every slot and button, per-slot update calls show and fill
 * the slots, and a select call fills the details area and shows the action buttons for that slot.
 * Moves, sales and purchases go through GameManager. The selection is remembered in shared fields
 * (lastFocus, lastSavedItemSelected, lastUniqueItemIdSelected, lastItemIdSelected), so that when
 * GameManager refreshes the slots afterwards, the update calls can select the same item again.
 * With a gamepad, focus is then put back on a button through the Unity EventSystem.
 */
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Messages;
using MyScripts.GameDesign.Vehicles;
using MyScripts.GameCore;
using MyScripts.Multiplayer;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        // Mostrar mensagem selecionada
        public void SelectMessage(MessageData msgData, MessageSaveData msgSaveData)
        {
            // Fills the message details window. The sender name depends on the character id: the
            // player's own saved name, a localized "your parents" text, or otherwise an entry of
            // charactersNames indexed by the enum's integer value.
            uiMsgsDetails.MsgTitle.text = Language_GetDialogues(msgData.GetTitleCode);

            // Character Name Id
            if (msgData.GetCharacterId == CharacterIds.PlayerSelf)
            {
                uiMsgsDetails.CharacterName.text = GameManager.Instance.GetSavedDataPlayer.GetPlayerDataName;
            }
            else if (msgData.GetCharacterId == CharacterIds.PlayerParents)
            {
                uiMsgsDetails.CharacterName.text = Language_GetTextById("yourParents");
            }
            else
            {
                // charactersNames must hold an entry for every other character id value, because
                // the cast enum is used directly as the array index.
                uiMsgsDetails.CharacterName.text = charactersNames[(int)msgData.GetCharacterId];
            }

            // Message received day and time
            uiMsgsDetails.DateField.text = GameManager.Instance.GetDateInString(msgSaveData.GetDateReceived.year, msgSaveData.GetDateReceived.month, msgSaveData.GetDateReceived.day);
            
            //Message text
            uiMsgsDetails.TextMessage.text = "";

            // Each text code adds a localized paragraph followed by "\n \n", which leaves a blank
            // line between paragraphs. For example, two codes give "A\n \nB\n \n", so the text
            // also ends with a trailing gap.
            for (int i = 0; i < msgData.GetTextCodes.Length; i++)
            {
                uiMsgsDetails.TextMessage.text += Language_GetDialogues(msgData.GetTextCodes[i]) + "\n \n";
            }

            // Replace codes for animated tags (color and text)
            uiMsgsDetails.TextMessage.text = GameManager.Instance.GetTextReplacedByCodes(true, uiMsgsDetails.TextMessage.text, "white");

            // The window is shown only after the title, sender, date and body are all set, so it
            // never appears half-filled.
            uiMsgsDetailsWindow.SetActive(true);

            audioItemSelect.Play();
        }

        /// <summary>
        /// Shows the new-message banner with the given text and plays a sound. The banner hides
        /// itself after five seconds.
        /// </summary>
        public void MessagesShowNewUi(string msg)
        {
            uiMessagesShowUi.SetActive(true);

            uiMessagesName.text = msg;

            audioNewQuest.Play();

            // Invoke finds the method by its string name, so renaming CloseMessagesShowNewUi also
            // means changing this string.
            Invoke("CloseMessagesShowNewUi", 5f);
        }

        private void CloseMessagesShowNewUi()
        {
            uiMessagesShowUi.SetActive(false);
        }
        
        // ------ STORAGE CHEST -----

        #region Storage (Chest)

        private System.Collections.IEnumerator WaitAndSelectFirstStorageItem()
        {
            // Waits until the tutorial coroutine finishes. The state is then checked again because
            // the player may have left the storage screen during the wait, and focusing a slot on
            // a closed panel must be avoided.
            yield return StartCoroutine(WaitForTutorials());

            if (GameManager.Instance.GetGameState == GameState.CheckingStorage)
            {
                SelectFirstStorageItem();
            }
        }

        public void SelectFirstStorageItem()
        {
            // Plays the unselect animation on the last focused button before focus is moved. This
            // runs for mouse users too, because they return early just below.
            if (lastFocus != null && lastFocus.gameObject.activeSelf)
            {
                lastFocus.GetComponent<UiButtonAnimator>()?.UiUnselect();
            }

            // Automatic focus is needed only with a gamepad. With mouse or keyboard, nothing is
            // selected.
            if (!GamepadPlatformSetter.UsingGamepad)
            {
                return;
            }

            // Clear previous selection
            if (EventSystem.current != null)
            {
                // Clearing the selection first matters: the EventSystem ignores a request to
                // select an object that is already selected, so without this step, selecting the
                // same button again would not raise its select events.
                EventSystem.current.SetSelectedGameObject(null);
            }

            // Selecionar botão anterior
            if (lastFocus != null && lastFocus.gameObject.activeSelf)
            {
                // Priority is the button focused before a popup opened, then the first visible bag
                // slot, then the first visible chest slot. If nothing is visible, focus stays
                // empty.
                lastFocus.Select();
                return;
            }

            for (int i = 0; i < uiStorageInventoryItems.Length; i++)
            {
                if (uiStorageInventoryItems[i].gameObject.activeSelf)
                {
                    uiStorageInventoryItems[i].Select();
                    return;
                }
            }

            for (int i = 0; i < uiStorageChestItems.Length; i++)
            {
                if (uiStorageChestItems[i].gameObject.activeSelf)
                {
                    uiStorageChestItems[i].Select();
                    return;
                }
            }
        }

        public void ManagementStorageItemPopup()
        {
            // Remembers the focused button so that SelectFirstStorageItem can return focus to it
            // when the popup closes. The value is null if the focused object has no Button.
            lastFocus = EventSystem.current.currentSelectedGameObject?.GetComponent<Button>();
            _uiStorageActions.SetActive(true);
            _uiPopupManagementStorageItem.SetActive(true);
        }

        public void CloseStorageItemPopup()
        {
            // The active check makes extra close calls harmless: focus is restored only when the
            // popup was actually open.
            if (_uiPopupManagementStorageItem.activeSelf)
            {
                _uiStorageActions.SetActive(false);
                _uiPopupManagementStorageItem.SetActive(false);
                SelectFirstStorageItem();
            }
        }

        public void StorageItemsReset()
        {
            // Hides the details window, every slot in both lists and all four move buttons. Slots
            // that no update call shows afterwards stay hidden, which is how empty positions
            // disappear.
            uiStorageDetailsWindow.SetActive(false);

            for (int i = 0; i < uiStorageInventoryItems.Length; i++)
            {
                uiStorageInventoryItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < uiStorageChestItems.Length; i++)
            {
                uiStorageChestItems[i].gameObject.SetActive(false);
            }

            uiStorageAddToInventoryButton.SetActive(false);
            uiStorageAddToChestButton.SetActive(false);

            uiStorageAddToInventoryButtonAll.SetActive(false);
            uiStorageAddToChestButtonAll.SetActive(false);

            uiStorageDetailsData.UiItemSelected.SetActive(false);
        }

        public void StorageUpdateInventoryItemUi(int arrayOrder, ItemSaveData itemSaved, ItemData itemRef)
        {
            // arrayOrder must be a valid index into both the slot array and the handler array.
            // Items worn on the body get no visible slot.
            uiStorageInventoryItems[arrayOrder].gameObject.SetActive(!itemSaved.IsEquippedInBody); // If is equipped in body, hide the button

            // The handler is given the item and its quantity. Of the six flags, only the one in
            // the first position is true here; each list sets a different flag.
            uiStorageInventoryHandlers[arrayOrder].SetupItemData(itemSaved, itemRef, itemSaved.GetQuantity, true, false, false, false, false, false);

            // If this item is currently selected, update the calculations so it doesn't break
            if (lastUniqueItemIdSelected == itemSaved.GetUniqueSystemId)
            {
                // The refresh re-selects the item moved last, passing updatingUi so the remembered
                // ids are kept. The id is then reset to -1, so only the first slot that matches
                // triggers this.
                StorageSelectInventoryItem(itemSaved, true, false);
                lastUniqueItemIdSelected = -1;
            }
        }

        public void StorageUpdateChestItemUi(int arrayOrder, ItemSaveData itemSaved, ItemData itemRef)
        {
            uiStorageChestItems[arrayOrder].gameObject.SetActive(!itemSaved.IsEquippedInBody); // If is equipped in body, hide the button

            uiStorageChestHandlers[arrayOrder].SetupItemData(itemSaved, itemRef, itemSaved.GetQuantity, false, true, false, false, false, false);

            // If this item is currently selected, update the calculations so it doesn't break
            if (lastUniqueItemIdSelected == itemSaved.GetUniqueSystemId)
            {
                // Same as in the bag list: this re-selects the chest item that was just moved,
                // then clears the id so later refreshes don't repeat it.
                StorageSelectChestItem(itemSaved, true, false);
                lastUniqueItemIdSelected = -1;
            }
        }
        
        public void StorageSelectInventoryItem(ItemSaveData item, bool updatingUi, bool highlightOnly)
        {
            // Read item data
            ReadItemDataAndReturn(uiStorageDetailsData, item, 0, highlightOnly);

            // A highlight only updates the details area. The move buttons, the slider and the
            // remembered ids stay as they were.
            if (highlightOnly)
            {
                return;
            }

            // Enable move buttons
            uiStorageAddToInventoryButton.SetActive(false);
            // A bag item can only go to the chest, so only the "to chest" buttons are shown.
            uiStorageAddToChestButton.SetActive(true);

            uiStorageAddToInventoryButtonAll.SetActive(false);
            uiStorageAddToChestButtonAll.SetActive(true);

            // Set slider component
            Storage_SetSlider(1, item.GetQuantity);

            // Update details section only if the user is clicking on the slot
            if (updatingUi)
            {
                // During a refresh, the remembered ids are left alone. Only a real click by the
                // user changes which side is recorded.
                return;
            }

            // Exactly one side is remembered: recording the bag id clears the chest id.
            lastStorageInvItemIdSelected = item.GetUniqueSystemId;
            lastStorageChestItemIdSelected = -1;
        }

        public void StorageSelectChestItem(ItemSaveData item, bool updatingUi, bool highlightOnly)
        {
            // Read item data
            ReadItemDataAndReturn(uiStorageDetailsData, item, 0, highlightOnly);

            // As in the bag version, a highlight stops after the details are read.
            if (highlightOnly)
            {
                return;
            }

            // Enable move buttons
            uiStorageAddToInventoryButton.SetActive(true);
            // A chest item can only go to the bag, so only the "to bag" buttons are shown. The
            // slider again runs from 1 to the stack size.
            uiStorageAddToChestButton.SetActive(false);

            uiStorageAddToInventoryButtonAll.SetActive(true);
            uiStorageAddToChestButtonAll.SetActive(false);

            // Set slider component
            Storage_SetSlider(1, item.GetQuantity);

            // Update details section only if the user is clicking on the slot
            if (updatingUi)
            {
                return;
            }

            // Mirrors the bag case: the chest id is recorded and the bag id is cleared.
            lastStorageChestItemIdSelected = item.GetUniqueSystemId;
            lastStorageInvItemIdSelected = -1;
        }

        public void StorageSetInventoryBagLevel(int current, int max)
        {
            // The format "00" pads to two digits, so 5 becomes "05". Numbers of 100 or more are
            // shown in full.
            uiStorageInvBagLevelCurrent.text = current.ToString("00");
            uiStorageInvBagLevelMax.text = max.ToString("00");

            for (int i = 0; i < uiStorageInvSlotMasks.Length; i++)
            {
                // Masks at an index below max are open. For example, max 3 with five masks turns
                // on masks 0 to 2 and turns off masks 3 and 4.
                uiStorageInvSlotMasks[i].ToggleSlot(i < max);
            }
        }

        public void StorageSetChestBagLevel(int current, int max)
        {
            uiStorageChestBagLevelCurrent.text = current.ToString("00");
            uiStorageChestBagLevelMax.text = max.ToString("00");

            for (int i = 0; i < uiStorageChestSlotMasks.Length; i++)
            {
                // Same rule for the chest: a mask is open only when its index is below the chest's
                // max.
                uiStorageChestSlotMasks[i].ToggleSlot(i < max);
            }
        }

        public void StorageClose()
        {
            uiStorageAddToInventoryButton.SetActive(false);
            uiStorageAddToChestButton.SetActive(false);

            uiStorageAddToInventoryButtonAll.SetActive(false);
            uiStorageAddToChestButtonAll.SetActive(false);

            // Hides the move buttons, the window and the quantity controls. The slot contents are
            // left as they were, because the next open starts with StorageItemsReset.
            uiStorageWindow.SetActive(false);
            _uiStorageItemSelQty.gameObject.SetActive(false);
            _uiStorageSlider.gameObject.SetActive(false);
        }

        public void StorageAddToChest(bool all)
        {
            if (lastSavedItemSelected == null)
            {
                // The move acts on lastSavedItemSelected. Without a selection, it only logs and
                // does nothing else.
                Debug.Log("ERROR: item NOT found to ADD to CHEST!");
                return;
            }

            // The id is set before the move, so that StorageUpdate...ItemUi can find the moved
            // item during the refresh and select it again.
            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;

            // The (int) cast truncates the slider value, so 2.7 becomes 2. The move in the other
            // direction rounds instead.
            GameManager.Instance.StorageAddItemToChest(lastSavedItemSelected, all, (int)_uiStorageSlider.value);

            // The windows close only when everything was moved, the reference is gone, or the
            // stack is at zero or below. A partial move leaves the popup open so the player can
            // move more of the rest.
            if (all || lastSavedItemSelected == null || lastSavedItemSelected.GetQuantity <= 0)
            {
                lastSavedItemSelected = null;
                CloseAllInventoryDetailsWindows();
                CloseStorageItemPopup();
            }
        }

        public void StorageAddToInventory(bool all)
        {
            if (lastSavedItemSelected == null)
            {
                Debug.Log("ERROR: item NOT found to ADD to storage inventory!");
                return;
            }

            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;

            // Mathf.Round gives the nearest whole number, so 2.7 becomes 3, before the amount is
            // passed on.
            GameManager.Instance.StorageAddItemToInventory(lastSavedItemSelected, all, (int)Mathf.Round(_uiStorageSlider.value));

            // The same closing rule as StorageAddToChest: windows close on "all", on a lost
            // reference, or on an empty stack.
            if (all || lastSavedItemSelected == null || lastSavedItemSelected.GetQuantity <= 0)
            {
                lastSavedItemSelected = null;
                CloseAllInventoryDetailsWindows();
                CloseStorageItemPopup();
            }
        }

        // ---------------------

        public void Storage_UpdateTitle(string titleStorage)
        {
            _uiStorageTitleText.text = titleStorage;
        }

        // Open or close edit name window
        public void Storage_EditName(bool openOrClose)
        {
            // Opening or closing the editor also switches the actions panel. The input is emptied
            // both ways, so old text never shows up when the editor opens again.
            _uiStorageActions.SetActive(openOrClose);

            _uiStorageEditChestInput.text = "";
            _uiStorageEditWindow.SetActive(openOrClose);

            if (!openOrClose)
            {
                // On close, focus returns to a storage slot so a gamepad user isn't left without a
                // selection.
                SelectFirstStorageItem();
            }
        }

        public void Storage_ChangeName()
        {
            // An empty name is refused with the "can't use" sound, and the editor stays open.
            if (_uiStorageEditChestInput.text.Length < 1)
            {
                audioItemCantUse.Play();
                return;
            }

            // Order matters: the name is saved, the editor closes, and the HUD is refreshed before
            // focus is picked again, so the selection lands on the refreshed slots.
            GameManager.Instance.StorageChangeName(_uiStorageEditChestInput.text);
            audioConfirm.Play();

            Storage_EditName(false);

            GameManager.Instance.StorageUpdateHud();
            SelectFirstStorageItem();
        }

        public void Storage_BtnNameToggle(bool toggle)
        {
            _uiStorageEditNameBtn.SetActive(toggle);
        }

        public void Storage_DropAll()
        {
            // Each of these bulk actions goes to GameManager, then focus is picked again because
            // the visible slots may have changed.
            GameManager.Instance.StorageDropAllFromChest();

            SelectFirstStorageItem();
        }

        public void Storage_SameItemsToStorage()
        {
            GameManager.Instance.StoragePassSameToStorage();

            SelectFirstStorageItem();
        }
        
        public void Storage_SameItemsToInv()
        {
            GameManager.Instance.StoragePassSameToInventory();

            SelectFirstStorageItem();
        }

        #region Qty Slider (Storage)

        private void Storage_SetSlider(int min, int max)
        {
            // The range runs from 1 to the stack size and the value always restarts at 1. With a
            // stack of one, the slider can only show 1.
            _uiStorageSlider.minValue = min;
            _uiStorageSlider.maxValue = max;
            _uiStorageSlider.value = 1;

            _uiStorageItemSelQty.gameObject.SetActive(true);
            _uiStorageSlider.gameObject.SetActive(true);

            // The quantity label is updated now because it normally changes only when the slider
            // is moved.
            Storage_SliderUpdate();
        }

        public void Storage_SliderUpdate()
        {
            // The label shows the raw slider value. Whether it is whole depends on the slider's
            // setup.
            _uiStorageItemSelQty.text = _uiStorageSlider.value.ToString();
        }
        #endregion

        #endregion
        
        // ------ TRADE -----

        #region Trade

        private System.Collections.IEnumerator WaitAndSelectFirstTradeItem()
        {
            // Works like the storage version: waits for the tutorials, then focuses a slot only if
            // the game is still in the trading state.
            yield return StartCoroutine(WaitForTutorials());

            if (GameManager.Instance.GetGameState == GameState.TradingItems)
            {
                SelectFirstTradeItem();
            }
        }

        public void SelectFirstTradeItem()
        {
            // Uses the same focus order as storage, over the trade lists: the last focused button,
            // then the first visible bag slot, then the first visible trader slot.
            if (lastFocus != null && lastFocus.gameObject.activeSelf)
            {
                lastFocus.GetComponent<UiButtonAnimator>()?.UiUnselect();
            }

            if (!GamepadPlatformSetter.UsingGamepad)
            {
                return;
            }

            // Clear previous selection
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            // Selecionar botão anterior
            if (lastFocus != null && lastFocus.gameObject.activeSelf)
            {
                lastFocus.Select();
                return;
            }

            for (int i = 0; i < uiTradeInventoryItems.Length; i++)
            {
                if (uiTradeInventoryItems[i].gameObject.activeSelf)
                {
                    uiTradeInventoryItems[i].Select();
                    return;
                }
            }

            for (int i = 0; i < uiTradeChestItems.Length; i++)
            {
                if (uiTradeChestItems[i].gameObject.activeSelf)
                {
                    uiTradeChestItems[i].Select();
                    return;
                }
            }
        }

        public void ManagementTradeItemPopup()
        {
            // Trading has no separate actions panel, so only the popup is shown. The focused
            // button is remembered so it can be focused again later.
            lastFocus = EventSystem.current.currentSelectedGameObject?.GetComponent<Button>();
            _uiPopupManagementTradeItem.gameObject.SetActive(true);
        }

        public void CloseTradeItemPopup()
        {
            if (_uiPopupManagementTradeItem.gameObject.activeSelf)
            {
                // Closes the popup only when it is open, then returns focus to a trade slot.
                _uiPopupManagementTradeItem.gameObject.SetActive(false);
                SelectFirstTradeItem();
            }
        }
        
        public void TradeItemsReset()
        {
            // Besides the slots and the buy and sell buttons, the quantity slider and its
            // background are hidden too, because they are shown per selection.
            uiTradeDetailsWindow.SetActive(false);

            for (int i = 0; i < uiTradeInventoryItems.Length; i++)
            {
                uiTradeInventoryItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < uiTradeChestItems.Length; i++)
            {
                uiTradeChestItems[i].gameObject.SetActive(false);
            }

            uiTradeBuyButton.SetActive(false);
            uiTradeSellButton.SetActive(false);

            _uiTradeQtySlider.gameObject.SetActive(false);
            _uiTradeQtyBg.SetActive(false);

            uiTradeDetailsData.UiItemSelected.SetActive(false);
        }

        public void TradeUpdateInventoryItemUi(int arrayOrder, ItemSaveData itemSaved, ItemData itemRef)
        {
            uiTradeInventoryItems[arrayOrder].gameObject.SetActive(!itemSaved.IsEquippedInBody); // If is equipped in body, hide the button

            // The handler is filled like the storage slots, but here only the third flag is true.
            uiTradeInventoryHandlers[arrayOrder].SetupItemData(itemSaved, itemRef, itemSaved.GetQuantity, false, false, true, false, false, false);

            // If this item is currently selected, update the calculations so it doesn't break
            if (lastUniqueItemIdSelected == itemSaved.GetUniqueSystemId)
            {
                // After a sale, the refresh re-selects the item by its unique save id, then clears
                // the id so this happens once.
                TradeSelectInventoryItem(itemSaved, false);
                lastUniqueItemIdSelected = -1;
            }
        }

        public void TradeUpdateChestItemUi(int arrayOrder, ItemData itemRef)
        {
            // Trader slots are always shown. They have no saved instance, so null is passed with a
            // display quantity of 99.
            uiTradeChestItems[arrayOrder].gameObject.SetActive(true);

            uiTradeChestHandlers[arrayOrder].SetupItemData(null, itemRef, 99, false, false, false, true, false, false);

            // If this item is currently selected, update the calculations so it doesn't break
            if (lastItemIdSelected == itemRef.GetItemDataId)
            {
                TradeSelectChestItem(lastItemIdSelected, false);
                lastItemIdSelected = -1;
            }
        }

        public void TradeSelectInventoryItem(ItemSaveData item, bool highlightOnly)
        {
            // Read item data
            ReadItemDataAndReturn(uiTradeDetailsData, item, 2, highlightOnly);

            if (highlightOnly)
            {
                return;
            }

            // Enable move buttons
            uiTradeBuyButton.SetActive(false);
            uiTradeSellButton.SetActive(true);

            _uiTradeQtySlider.gameObject.SetActive(true);

            // The flag must be set before TradeSetSlider, because the slider's price calculation
            // reads it to choose between sell and buy pricing.
            _uiTradeTempIsBuying = false;

            TradeSetSlider(1, item.GetQuantity);

            _uiTradeQtyBg.SetActive(true);
        }

        public void TradeSelectChestItem(int itemId, bool highlightOnly)
        {
            // A temporary save-data copy is made from the item id so the details reader has an
            // instance to read for an item the player doesn't own.
            ItemSaveData itemTempClone = GameManager.Instance.GetItemClonedTempFromId(itemId);

            ReadItemDataAndReturn(uiTradeDetailsData, itemTempClone, 1, highlightOnly);

            if (highlightOnly)
            {
                return;
            }

            // Enable move buttons
            uiTradeBuyButton.SetActive(true);
            uiTradeSellButton.SetActive(false);

            _uiTradeQtySlider.gameObject.SetActive(true);

            // Buying: the price is calculated for a purchase, and the amount can be 1 to 100.
            _uiTradeTempIsBuying = true;

            TradeSetSlider(1, 100);

            _uiTradeQtyBg.SetActive(true);
        }

        #region Qty Slider (Trade Inventory)

        private void TradeSetSlider(int min, int max)
        {
            // Resets both the label and the value to 1, then updates the price shown for one unit.
            _uiTradeQtyText.text = "1";
            _uiTradeQtySlider.minValue = min;
            _uiTradeQtySlider.maxValue = max;
            _uiTradeQtySlider.value = 1;

            // The price is recalculated every time the range is set or the slider moves, so it
            // always matches the amount shown.
            TradeSetItemBaseValue();
        }

        public void TradeSliderUpdate()
        {
            // Called when the slider changes. It updates the amount label and then the price.
            _uiTradeQtyText.text = _uiTradeQtySlider.value.ToString();

            TradeSetItemBaseValue();
        }
        #endregion

        public void TradeSetInventoryAndCoins(int current, int max, int coins)
        {
            uiTradeInvBagLevelCurrent.text = current.ToString("00");
            uiTradeInvBagLevelMax.text = max.ToString("00");
            // Coins are shown with a dollar prefix and no padding, so 250 becomes "$250".
            uiTradeInvCoins.text = "$" + coins.ToString();

            for (int i = 0; i < uiTradeInvSlotMasks.Length; i++)
            {
                // Same slot-mask rule as storage: indexes below max stay open.
                uiTradeInvSlotMasks[i].ToggleSlot(i < max);
            }
        }

        public void TradeClose()
        {
            uiTradeBuyButton.SetActive(false);
            uiTradeSellButton.SetActive(false);

            _uiTradeQtySlider.gameObject.SetActive(false);
            _uiTradeQtyBg.SetActive(false);

            uiTradeWindow.SetActive(false);

            audioInventoryClose.Play();
        }

        public void TradeSellItem()
        {
            // Like the storage moves, a sale needs lastSavedItemSelected and only logs when it is
            // missing.
            if (lastSavedItemSelected == null)
            {
                Debug.Log("ERROR: item NOT found to SELL!");
                return;
            }

            // Remembered so that TradeUpdateInventoryItemUi re-selects this bag item if some of it
            // is left after the sale.
            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;

            // The amount is truncated with an (int) cast, while the price is worked out from the
            // rounded value.
            GameManager.Instance.TradeSellItem(lastSavedItemSelected, (int)_uiTradeQtySlider.value);

            CloseAllInventoryDetailsWindows();
            CloseTradeItemPopup();
            // Unlike storage, trading always closes the windows after a sale. Focus is picked
            // again here as well, because CloseTradeItemPopup does that only when the popup was
            // open.
            SelectFirstTradeItem();
        }

        public void TradeBuyItem()
        {
            if (lastSavedItemSelected == null)
            {
                Debug.Log("ERROR: item NOT found to BUY from trader!");
                return;
            }

            // Both ids are recorded: the data id lets the trader list re-select the item, and the
            // unique id lets the bag list re-select it.
            lastItemIdSelected = lastSavedItemSelected.GetItemDataId;
            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;

            GameManager.Instance.TradeBuyItem(lastSavedItemSelected, (int)_uiTradeQtySlider.value);

            CloseAllInventoryDetailsWindows();
            CloseTradeItemPopup();
            SelectFirstTradeItem();
        }

        private void TradeSetItemBaseValue()
        {
            // With no current item, the price label keeps its previous text.
            if (_lastItemSelectedInv == null)
            {
                return;
            }

            // The worth, the buy-or-sell flag and the rounded amount go to GameManager, which
            // returns the total price shown with a dollar sign.
            _uiTradeBaseItemValueSel = GameManager.Instance.TradeGetItemWorthValue(_uiTradeTempIsBuying, _lastItemSelectedInv.GetWorthValue, (int)Mathf.Round(_uiTradeQtySlider.value));

            _uiTradeItemsValue.text = "$" + _uiTradeBaseItemValueSel.ToString();
        }

        #endregion
        
        // ------ TRADE VEHICLE -----

        #region Trade Vehicle
        
        public void TradeVehicleOpen(VehicleData[] listOfVehicles)
        {
            // Reset handlers
            for (int i = 0; i < uiTradeVehicleHandlers.Length; i++)
            {
                // Every handler is hidden first, so handlers left over from a longer previous list
                // don't stay visible.
                uiTradeVehicleHandlers[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < listOfVehicles.Length; i++)
            {
                // listOfVehicles must have no more entries than there are handlers, and at least
                // one entry, because the first vehicle is selected further down.
                uiTradeVehicleHandlers[i].SetupData(listOfVehicles[i]);

                uiTradeVehicleHandlers[i].gameObject.SetActive(true);
            }

            audioInventoryOpen.Play();

            // The reset refreshes the coin label and turns off the buy button and the confirmation
            // panels before the window opens. TradeVehicleSelect then turns the buy button on
            // again if the player can afford the vehicle.
            TradeVehicleReset();

            uiTradeVehicleWindow.SetActive(true);

            // Select first item
            TradeVehicleSelect(listOfVehicles[0]);

            // The first handler's button gets focus so a gamepad user can move through the list
            // right away.
            uiTradeVehicleHandlers[0].GetComponent<Button>().Select();
        }

        public void TradeVehicleClose()
        {
            // Closing also hides the details window, so the next open starts without old details.
            uiTradeVehicleWindow.SetActive(false);
            uiTradeVehicleDetailsWindow.SetActive(false);

            audioInventoryClose.Play();
        }

        private void TradeVehicleReset()
        {
            // The player's coins are read again on each reset, so the label matches the total
            // after a purchase.
            int coinTemp = GameManager.Instance.GetPlayerCharacterData.GetCoins;
            uiTradeVehiclePlayerCoins.text = "$" + coinTemp.ToString();
            // The buy button stays off until a vehicle is selected and found affordable.
            uiTradeVehicleBuyBtn.interactable = false;

            uiTradeVehicleDetailsWindow.SetActive(false);

            uiTradeVehicleConfirmBoat.SetActive(false);
            uiTradeVehicleConfirmBuy.SetActive(false);
        }

        public void TradeVehicleSelect(VehicleData sVehicle)
        {
            // Sprite temp color
            string colorTemp = "<color=green>";
            int coinTemp = GameManager.Instance.GetPlayerCharacterData.GetCoins;

            // The selected vehicle is kept in tempVehicleToTrade for the later buy, confirm and
            // bought-panel calls.
            tempVehicleToTrade = sVehicle;

            // Set informations
            uiTradeVehicleName.text = Language_GetTextById(tempVehicleToTrade.GetLocalizationName);
            // The type text is looked up by the key "vehicleType_" plus the enum's integer value;
            // for example, value 2 gives "vehicleType_2".
            uiTradeVehicleType.text = Language_GetTextById("vehicleType_" + (int)tempVehicleToTrade.GetVehicleType);

            // Hide fuel for boats
            if (tempVehicleToTrade.GetFuelCapacity > 0)
            {
                // A fuel capacity of zero or below shows "---". This is how vehicles without fuel,
                // such as boats, appear.
                uiTradeVehicleFuel.text = tempVehicleToTrade.GetFuelCapacity + " L";
            }
            else
            {
                uiTradeVehicleFuel.text = "---";
            }

            // A vehicle for sale is shown at full condition, so both numbers are its maximum
            // resistance.
            uiTradeVehicleResistance.text = tempVehicleToTrade.GetMaxResistance + "/" + tempVehicleToTrade.GetMaxResistance;

            // Check coins available
            if (coinTemp < tempVehicleToTrade.GetWorthValue)
            {
                colorTemp = "<color=red>";

                uiTradeVehicleBuyBtn.interactable = false;
            }
            else
            {
                uiTradeVehicleBuyBtn.interactable = true;
            }

            uiTradeVehicleCosts.text = colorTemp + "$" + tempVehicleToTrade.GetWorthValue.ToString() + "</color>";
            uiTradeVehicleDescr.text = Language_GetTextById("vehicleDescr_" + (int)tempVehicleToTrade.GetVehicleType);
            uiTradeVehiclePicture.sprite = tempVehicleToTrade.GetPicture;

            uiTradeVehicleDetailsWindow.SetActive(true);

            audioItemSelect.Play();
        }

        public void TradeVehicleBuy()
        {
            // The select sound always plays. Only boats can be bought here; any other type also
            // plays the "can't use" sound.
            audioItemSelect.Play();

            // Ask if player really wants to buy a boat (in case he already have one)
            if (tempVehicleToTrade.GetVehicleType == VehicleType.Boat)
            {
                // If a boat is already owned, a different confirmation panel is shown, one that
                // asks about replacing it. Otherwise the normal confirmation is shown.
                if (GameManager.Instance.GetSavedDataWorld.VehicleGetBoat() != null)
                {
                    uiTradeVehicleConfirmBoat.SetActive(true);
                }
                else
                {
                    uiTradeVehicleConfirmBuy.SetActive(true);
                }
            }
            else
            {
                audioItemCantUse.Play();
            }
        }

        public void TradeVehicleBuyConfirm()
        {
            Debug.Log("Player confirmed to buy a new vehicle/boat!");

            // The purchase goes to GameManager. The reset that follows hides both confirmation
            // panels, updates the coins and turns off the buy button until the next selection.
            GameManager.Instance.TradeBuyBoat(tempVehicleToTrade, true);

            audioTrade.Play();

            TradeVehicleReset();

            // Shows the "bought" panel that matches the vehicle's type.
            TradeVehicleBoughtToggle(true);
        }

        public void TradeVehicleBuyCancel()
        {
            // Cancelling hides both confirmation panels, whichever one was open.
            uiTradeVehicleConfirmBoat.SetActive(false);
            uiTradeVehicleConfirmBuy.SetActive(false);

            audioItemSelect.Play();
        }

        public void TradeVehicleBoughtToggle(bool setValue)
        {
            // Boats and other vehicles use different "bought" panels. This needs
            // tempVehicleToTrade to be set by an earlier select.
            if (tempVehicleToTrade.GetVehicleType == VehicleType.Boat)
            {
                uiTradeVehicleBoatBought.SetActive(setValue);
            }
            else
            {
                uiTradeVehicleBoughtWindow.SetActive(setValue);
            }
        }
        #endregion

        // Atualizar status do player
        public void UpdatePlayerStats(SaveDataPlayer saveData)
        {
            // Atualizar atributos e dano base equipado
            UpdatePlayerAtkDefStats();

            uiPlayerStats.playerName.text = saveData.GetPlayerDataName;

            // Atualizar títulos do jogador conforme o nível.
            if (saveData.GetCharacterData.GetLevel < 10)
            {
                uiPlayerStats.playerTitle.text = Language_GetTextById(localizationPlayerTitle + (saveData.GetCharacterData.GetLevel - 1));
            }
            else
            {
                uiPlayerStats.playerTitle.text = Language_GetTextById(localizationPlayerTitle + 9);
            }

            uiPlayerStats.coins.text = "$ " + saveData.GetCharacterData.GetCoins;
            uiPlayerStats.level.text = saveData.GetCharacterData.GetLevel.ToString();

            // stat bars
            int levelXpPoints = saveData.GetCharacterData.GetLevelXpPoints;

            uiPlayerStats.xpPoints.text = (levelXpPoints).ToString() + " / " + saveData.GetCharacterData.GetLevelXpPointsToNextLevel;
            // The cast to float comes before the division, so the bar fills by fraction: 150 of
            // 600 XP gives 0.25. Integer division would have given 0.
            uiPlayerStats._statsBars[(int)PlayerStats.LevelXp].fillAmount = (float)levelXpPoints / saveData.GetCharacterData.GetLevelXpPointsToNextLevel;

            float health = saveData.GetCharacterData.GetCurrentHealth;

            // "f0" rounds to a whole number, so 74.6 health shows as "75". The bar uses the exact
            // fraction.
            uiPlayerStats.health.text = health.ToString("f0") + " /  " + saveData.GetCharacterData.GetMaxHealth;
            uiPlayerStats._statsBars[(int)PlayerStats.Health].fillAmount = health / saveData.GetCharacterData.GetMaxHealth;

            float stamina = saveData.GetCharacterData.GetCurrentStamina;

            uiPlayerStats.stamina.text = stamina.ToString("f0") + " /  " + saveData.GetCharacterData.GetMaxStamina;
            uiPlayerStats._statsBars[(int)PlayerStats.Stamina].fillAmount = stamina / saveData.GetCharacterData.GetMaxStamina;

            // Buff values are treated as percentages from 0 to 100. The format gives one decimal
            // and a literal percent sign, so 7 shows as "7.0%", and dividing by 100 turns the
            // value into the bar's fill amount.
            float poisoned = saveData.GetCharacterData.GetBuffersList[(int)PlayerBuffs.Poisoned];
            uiPlayerStats.poisoned.text = poisoned.ToString("0.0'%'");
            uiPlayerStats._statsBars[(int)PlayerStats.Poisoned].fillAmount = poisoned / 100;

            float hungry = saveData.GetCharacterData.GetBuffersList[(int)PlayerBuffs.Hungry];
            uiPlayerStats.hungry.text = hungry.ToString("0.0'%'");
            uiPlayerStats._statsBars[(int)PlayerStats.Hungry].fillAmount = hungry / 100;

            float thirsty = saveData.GetCharacterData.GetBuffersList[(int)PlayerBuffs.Thirsty];
            uiPlayerStats.thirsty.text = thirsty.ToString("0.0'%'");
            uiPlayerStats._statsBars[(int)PlayerStats.Thirsty].fillAmount = thirsty / 100;

            float tired = saveData.GetCharacterData.GetBuffersList[(int)PlayerBuffs.Tired];
            uiPlayerStats.tired.text = tired.ToString("0.0'%'");
            uiPlayerStats._statsBars[(int)PlayerStats.Tired].fillAmount = tired / 100;

            float wellFed = saveData.GetCharacterData.GetBuffersList[(int)PlayerBuffs.WellFed];
            uiPlayerStats.wellFed.text = wellFed.ToString("0.0'%'");
            uiPlayerStats._statsBars[(int)PlayerStats.WellFed].fillAmount = wellFed / 100;

            float wellRested = saveData.GetCharacterData.GetBuffersList[(int)PlayerBuffs.WellRested];
            uiPlayerStats.wellRested.text = wellRested.ToString("0.0'%'");
            uiPlayerStats._statsBars[(int)PlayerStats.WellRested].fillAmount = wellRested / 100;

            // status atributos
            for (int i = 0; i < saveData.GetGeneralStats.Length; i++)
            {
                uiPlayerStats.statsList[i].text = saveData.GetGeneralStats[i].ToString("f0");
            }
        }

        // Atualizar status de dano e defesa do jogador
        public void UpdatePlayerAtkDefStats()
        {
            // The damage range is shown as "min - max" and defense with a leading plus sign.
            _uiStatsAtkPower.text = GameManager.Instance.GetPlayerMinDamage() + " - " + GameManager.Instance.GetPlayerMaxDamage();
            _uiStatsDefense.text = "+" + GameManager.Instance.GetPlayerDefense();
        }

        public void CloseAllInventoryDetailsWindows()
        {
            // Hides the details windows of the inventory, storage, trade and shop screens at once,
            // whichever one is open.
            uiItemDetailsWindow.SetActive(false);
            uiStorageDetailsWindow.SetActive(false);
            uiTradeDetailsWindow.SetActive(false);
            uiShopItemDetailsWindow.SetActive(false);
        }
    }
}
