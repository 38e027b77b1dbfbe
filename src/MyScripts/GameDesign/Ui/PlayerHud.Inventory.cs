/*
 * Fills the inventory screen of the player HUD: the item list, the equipped-item icons, the
 * quick-slot bar and the detail panel for whichever item is highlighted or selected. Selecting
 * goes through SelectInventoryItem or SelectEquippedItem into ReadItemDataAndReturn, which writes
 * the detail texts and, on a real selection, stores lastSavedItemSelected and sets which action
 * buttons show. UseItem, DropItem, EquipItem, UnequipItem, delete and quick-slot assignment all
 * act on that stored item through GameManager. Each then calls CloseButtonsFromItemDetails, which
 * clears the selection and closes the popup once the item is used up or the action forces it.
 * Before a list refresh, lastUniqueItemIdSelected is set so that InventoryUpdateItemUi can
 * re-select the same item afterwards, or set to -1 so that nothing is re-selected.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Tutorial;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        /// <summary>
        /// Writes one item's details into the given details panel. isHighlighting true only updates
        /// the texts; false also stores the selection, sets the visible buttons, the quick-slot and
        /// drop-slider state and plays the select sound. trading 1 or 2 shows a trade value line;
        /// any other value (SelectInventoryItem passes 0) shows the plain worth.
        /// </summary>
        private void
            ReadItemDataAndReturn(UiItemDetails detailsInUi, ItemSaveData itemSaved, int trading, bool isHighlighting)
        {
            var itemData = ItemManager.Instance.GetItemDataById(itemSaved.GetItemDataId);
            _lastItemDetails = detailsInUi;
            // Runs before lastSavedItemSelected is replaced, so a previous selection whose
            // quantity has fallen to 0 or below is cleared and its popup closed first.
            CloseButtonsFromItemDetails(false);
            // Navigation mode None takes the drop slider out of keyboard and gamepad navigation;
            // the item branches below assign it to block the slider.
            var workWithoutFocusing = new Navigation { mode = Navigation.Mode.None };

            // Only a real selection changes the stored item; highlighting leaves the item that the
            // action buttons work on unchanged.
            if (!isHighlighting)
            {
                lastSavedItemSelected = itemSaved;
                _lastItemSelectedInv = itemData;

                if (detailsInUi.UiItemSelected != null)
                {
                    detailsInUi.UiItemSelected.SetActive(true);
                    detailsInUi.UiItemImgSelected.sprite = itemData.GetPicture;
                }
                // for items without water, show repair button only for tools and weapons
                if (!itemData.IsAnimalWater && !itemData.CanWaterPlants && !itemData.CanStoreWaterToDrink)
                {
                    _uiInventoryRepairBtn.SetActive(itemSaved.GetItemType == ItemType.Tool ||
                                                    itemSaved.GetItemType == ItemType.Weapon);
                }

                // The drop slider gets 1 as its first value and the stack quantity as its second,
                // so a stack of 5 offers drop amounts from 1 to 5.
                Inventory_SetDropSlider(1, itemSaved.GetQuantity);
            }

            // parse data for detail window
            var isFood = "0.0";
            detailsInUi.ItemName.text = Language_GetItemName(itemData.GetLocalizationNameId, itemData.IsSuperSeed);
            detailsInUi.ItemType.text = Language_GetTextById(localizationItemTypeName + itemData.GetItemType);

            // Re-enables the quick slots and restores the slider navigation first, so that the
            // type branches below only need to switch them off again for items that cannot go in a
            // quick slot.
            if (!isHighlighting)
            {
                for (var i = 0; i < uiQuickSlotButtons.Length; i++)
                {
                    uiQuickSlotButtons[i].interactable = true;
                }

                _uiInventoryDropSlider.navigation = _uiInventoryDropSliderNavigation;
            }

            #region enable items button features

            // Trade mode 2 uses the "sellValue" label and mode 1 uses "worthValue"; the value
            // shown comes from GameManager, which is passed true for mode 1 and false for mode 2.
            if (trading == 1 || trading == 2) // if not zero, show real value of item
            {
                uiTradeWorthValueLabel.text = trading == 2 ? Language_GetTextById("sellValue") : Language_GetTextById("worthValue");
                var realValue = GameManager.Instance.TradeGetRealBuyValue(trading == 1, itemData.GetWorthValue);
                uiTradeRealValueTxt.text = "$ " + realValue.ToString("0.00");
            }
            else
            {
                var isItemQtyMultiple = itemSaved.GetQuantity > 1;


                // on user inventory
                if (isItemQtyMultiple)
                {
                    // For a stack the unit price comes first, then the stack total inside the
                    // featured colour tag: a worth of 2.5 with quantity 4 gives "$ 2.50" followed
                    // by the coloured "($ 10.00)".
                    detailsInUi.WorthValue.text =
                        "$ " + itemData.GetWorthValue.ToString("0.00") +
                        GameManager.Instance.GetChatFeaturedColor + " ($ " +
                        (itemData.GetWorthValue * itemSaved.GetQuantity).ToString("0.00") + ")</color>";
                }
                //only if single item
                else
                {
                    detailsInUi.WorthValue.text = "$ " + itemData.GetWorthValue.ToString("0.00");
                }
            }

            #endregion

            detailsInUi.Description.text = Language_GetItemDescription(itemData.GetLocalizationNameId);

            // These notes are appended in a fixed order, each on its own line, after the localized
            // description.
            if (itemData.IsMealTrigger)
                detailsInUi.Description.text += "\n" + Language_GetTextById("mealTrigger");

            if (itemData.IsDropLocked)
                detailsInUi.Description.text += "\n" + Language_GetTextById("cantDrop");

            if (itemData.CanBePlanted)
                detailsInUi.Description.text += "\n" + Language_GetTextById("daysToHarvest") + ": " +
                                                itemData.CropDaysToHarvest.ToString() + ", " +
                                                Language_GetTextById("quantity") + ": " +
                                                itemData.CropQtyToHarvest.ToString();

            // The resistance line has three meanings: days left before spoiling, percent of water
            // inside, or wear percent for everything else. Each is formatted "f0", with no
            // decimals.
            if (itemData.CanSpoil)
            {
                detailsInUi.ResistanceLabel.text = Language_GetTextById("spoil");
                // Below 3 days the value is wrapped in the featured colour; 3 or more stays plain.
                if (itemSaved.GetResistanceLeft < 3) // if lower than 3 days, change color
                {
                    detailsInUi.Resistance.text = GameManager.Instance.GetChatFeaturedColor +
                                                  itemSaved.GetResistanceLeft.ToString("f0") + " " +
                                                  Language_GetTextById("days") + "</color>";
                }
                else
                {
                    detailsInUi.Resistance.text = itemSaved.GetResistanceLeft.ToString("f0") + " " +
                                                  Language_GetTextById("days");
                }
            }
            else if (itemData.CanWaterPlants || itemData.IsAnimalWater || itemData.CanStoreWaterToDrink)
            {
                detailsInUi.ResistanceLabel.text = Language_GetTextById("waterInside");
                // Here the limit is inclusive: 20 is coloured and 21 is not.
                if (itemSaved.GetResistanceLeft <= 20) // if 20% or lower, change color
                {
                    detailsInUi.Resistance.text = GameManager.Instance.GetChatFeaturedColor +
                                                  itemSaved.GetResistanceLeft.ToString("f0") + " %</color>";
                }
                else
                {
                    detailsInUi.Resistance.text = itemSaved.GetResistanceLeft.ToString("f0") + " %";
                }
            }
            else
            {
                detailsInUi.ResistanceLabel.text = Language_GetTextById("resistance");
                detailsInUi.Resistance.text = itemSaved.GetResistanceLeft.ToString("f0") + "%";
            }

            // only basic material
            if (itemData.GetItemType is ItemType.Misc ||
                itemData.GetItemType == ItemType.Material ||
                itemData.GetItemType == ItemType.Insect || itemData.GetItemType is ItemType.Treasure or ItemType.Goods
               )
            {
                detailsInUi.DamageLabel.text = Language_GetTextById("various");
                detailsInUi.Damage.text = "---";

                // hide function btn
                if (!isHighlighting)
                {
                    detailsInUi.ButtonDrop.SetActive(true);

                    // Among these types only map treasures show a Use button.
                    if (itemData.IsMapTreasure)
                        detailsInUi.ButtonUse.SetActive(true);
                    else
                        detailsInUi.ButtonUse.SetActive(false);

                    // block quick slots and drop slider
                    if (!(itemData.GetCanBeFuel ||
                          itemData.IsAnimalFood ||
                          itemData.CanCollectMilk ||
                          itemData.IsFertilizer || itemData.CanStoreWaterToDrink ||
                          itemData.CanRepairVehicles ||
                          itemData.CanBePlanted ||
                          itemData.IsPetFood))
                    {
                        for (var i = 0; i < uiQuickSlotButtons.Length; i++)
                        {
                            uiQuickSlotButtons[i].interactable = false;
                        }

                        _uiInventoryDropSlider.navigation = workWithoutFocusing;
                    }
                }
            }
            else if (itemData.GetItemType == ItemType.Special)
            {
                detailsInUi.DamageLabel.text = "---";
                detailsInUi.Damage.text = "---";

                if (!isHighlighting && itemData.GetGiftPackageType == GiftPackageType.None)
                {
                    detailsInUi.ButtonDrop.SetActive(false);
                    detailsInUi.ButtonUse.SetActive(false);

                    if (itemData.IsWorkContract || itemData.IsWeddingRing)
                    {
                        detailsInUi.ButtonDrop.SetActive(true);

                        for (var i = 0; i < uiQuickSlotButtons.Length; i++)
                        {
                            uiQuickSlotButtons[i].interactable = true;
                        }

                        _uiInventoryDropSlider.navigation = _uiInventoryDropSliderNavigation;
                    }
                    else
                    {
                        for (var i = 0; i < uiQuickSlotButtons.Length; i++)
                        {
                            uiQuickSlotButtons[i].interactable = false;
                        }

                        _uiInventoryDropSlider.navigation = workWithoutFocusing;
                    }
                }
                else if (!isHighlighting && itemData.GetGiftPackageType != GiftPackageType.None)
                {
                    detailsInUi.ButtonDrop.SetActive(true);
                    detailsInUi.ButtonUse.SetActive(false);
                }
                // if not for special it may be food, drink, medic and others
            }
            else
            {
                if (itemData.GetItemType == ItemType.Food)
                {
                    detailsInUi.DamageLabel.text = Language_GetTextById("hungryRestore");
                    // The quoted '%' is a literal character in a custom .NET format, so the value
                    // is not multiplied by 100: a power of 12.5 shows as "12.5 %".
                    isFood = "0.0 '%'";
                    if (!isHighlighting)
                    {
                        detailsInUi.ButtonDrop.SetActive(true);
                        detailsInUi.ButtonUse.SetActive(true);
                    }
                }
                else if (itemData.GetItemType == ItemType.Drink)
                {
                    detailsInUi.DamageLabel.text = Language_GetTextById("thirstyRestore");
                    // Drinks use the same literal percent but no decimal place.
                    isFood = "0 '%'";
                    if (!isHighlighting)
                    {
                        detailsInUi.ButtonDrop.SetActive(true);
                        detailsInUi.ButtonUse.SetActive(true);
                    }
                }
                else if (itemData.GetItemType == ItemType.Medicine)
                {
                    // Medicine that cures sickness shows "---" as its label, but still gets the
                    // formatted power value at the end of this branch.
                    if (!itemData.GetCanCureSickness)
                        detailsInUi.DamageLabel.text = Language_GetTextById("healthRestore");
                    else
                    {
                        detailsInUi.DamageLabel.text = "---";
                    }

                    isFood = "0.0 '%'";
                    if (!isHighlighting)
                    {
                        detailsInUi.ButtonDrop.SetActive(true);
                        detailsInUi.ButtonUse.SetActive(true);
                    }
                }
                else if (itemData.GetItemType == ItemType.Tool)
                {
                    detailsInUi.DamageLabel.text = Language_GetTextById("power");
                    if (!isHighlighting)
                    {
                        detailsInUi.ButtonDrop.SetActive(true);
                        detailsInUi.ButtonUse.SetActive(false);
                    }
                }
                else if (itemData.GetItemType == ItemType.Weapon)
                {
                    detailsInUi.DamageLabel.text = Language_GetTextById("damage");
                    if (!isHighlighting)
                    {
                        detailsInUi.ButtonDrop.SetActive(true);
                        detailsInUi.ButtonUse.SetActive(false);
                    }
                }
                else if (itemData.GetItemType == ItemType.Hat ||
                         itemData.GetItemType == ItemType.Clothes ||
                         itemData.GetItemType == ItemType.Boots || itemData.GetItemType == ItemType.Accessory)
                {
                    detailsInUi.DamageLabel.text = Language_GetTextById("defense");
                    isFood = "0.0 '%'";
                    if (!isHighlighting)
                    {
                        detailsInUi.ButtonDrop.SetActive(true);
                        detailsInUi.ButtonUse.SetActive(false);
                        // block quick slots and drop slider
                        for (var i = 0; i < uiQuickSlotButtons.Length; i++)
                        {
                            uiQuickSlotButtons[i].interactable = false;
                        }

                        _uiInventoryDropSlider.navigation = workWithoutFocusing;
                    }
                }
                else if (itemData.GetItemType == ItemType.Bag)
                {
                    detailsInUi.DamageLabel.text = Language_GetTextById("bagItemAmount");
                    if (!isHighlighting)
                    {
                        detailsInUi.ButtonDrop.SetActive(true);
                        detailsInUi.ButtonUse.SetActive(false);
                        // block quick slots and drop slider
                        for (var i = 0; i < uiQuickSlotButtons.Length; i++)
                        {
                            uiQuickSlotButtons[i].interactable = false;
                        }

                        _uiInventoryDropSlider.navigation = workWithoutFocusing;
                    }
                }

                // Water and milk containers replace the label set above with "various" and show no
                // power, whatever their item type.
                if (itemData.CanWaterPlants || itemData.IsAnimalWater || itemData.CanCollectMilk || itemData.CanStoreWaterToDrink)
                {
                    detailsInUi.DamageLabel.text = Language_GetTextById("various");
                    detailsInUi.Damage.text = "---";
                }
                else
                {
                    // Mathf.Abs makes the value positive, so a base power of -15 on a drink shows
                    // as "15 %".
                    detailsInUi.Damage.text = Mathf.Abs(itemData.GetBasePower).ToString(isFood);
                }
            }

            // Items worn on the body cannot be dropped or deleted from here and only offer
            // Unequip; other items offer Equip only when they can be worn.
            if (!isHighlighting)
            {
                if (itemSaved.IsEquippedInBody)
                {
                    detailsInUi.ButtonDrop.SetActive(false);
                    detailsInUi.EquipButton.SetActive(false);
                    detailsInUi.UnequipButton.SetActive(true);
                    detailsInUi.ButtonDelete.SetActive(false);
                }
                else
                {
                    detailsInUi.EquipButton.SetActive(itemData.IsEquippableOnBody);
                    detailsInUi.UnequipButton.SetActive(false);
                    detailsInUi.ButtonDelete.SetActive(true);
                }
            }

            // All three detail windows are switched on whichever panel was filled, so the one in
            // the active screen becomes visible.
            uiItemDetailsWindow.SetActive(true);
            uiStorageDetailsWindow.SetActive(true);
            uiTradeDetailsWindow.SetActive(true);

            if (!isHighlighting)
            {
                audioItemSelect.Play();
            }
        }

        /// <summary>
        /// Acts only when an item is selected and either its quantity is 0 or less or forceClose is
        /// true. It then clears the selection, hides the action buttons of the last filled panel
        /// and closes the management popup.
        /// </summary>
        private void CloseButtonsFromItemDetails(bool forceClose)
        {
            // check if item is 0 quantity and clean it up
            if (lastSavedItemSelected != null && (lastSavedItemSelected.GetQuantity <= 0 || forceClose))
            {
                lastSavedItemSelected = null;
                // _lastItemDetails stays null until the first ReadItemDataAndReturn call; until
                // then the selection is cleared but no button or popup is touched.
                if (_lastItemDetails != null)
                {
                    _lastItemDetails.ButtonDrop.SetActive(false);
                    _lastItemDetails.ButtonDelete.SetActive(false);
                    _lastItemDetails.ButtonUse.SetActive(false);
                    _lastItemDetails.EquipButton.SetActive(false);
                    _lastItemDetails.UnequipButton.SetActive(false);

                    _uiInventoryRepairBtn.SetActive(false);

                    CloseInventoryPopup();
                }
            }
        }

        /// <summary>
        /// Keeps the character data and minimum slot count in fields instead of passing them on,
        /// then opens submenu 99.
        /// </summary>
        public void InventoryUpdateList(CharacterData pData, int invMinSlots)
        {
            temporaryPlayerData = pData;
            temporaryMinInvSlots = invMinSlots;

            InventorySelectSubMenu(99); // Item & quick-slot
        }

        /// <summary>
        /// Hides every list slot, quick-slot image, count, background, wear bar and equipped icon,
        /// and the drop controls, so that only the entries set up again afterwards are shown.
        /// </summary>
        private void InventoryItemsReset()
        {
            uiItemDetailsWindow.SetActive(false);

            for (var i = 0; i < uiInventoryItems.Length; i++)
            {
                uiInventoryItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < uiItemQuickSlots.Length; i++)
            {
                uiItemQuickSlots[i].enabled = false;
            }

            for (int i = 0; i < uiQuickSlotsBg.Length; i++)
            {
                uiQuickSlotsBg[i].SetActive(false);
            }

            for (int i = 0; i < uiQuickSlotsTxt.Length; i++)
            {
                uiQuickSlotsTxt[i].text = "";
            }

            for (int i = 0; i < uiQuickSlotsResBar.Length; i++)
            {
                uiQuickSlotsResBar[i].SetActive(false);
            }

            // turn off equipped icons
            for (int i = 0; i < uiInventoryEquippedImg.Length; i++)
            {
                uiInventoryEquippedImg[i].gameObject.SetActive(false);
            }

            _uiInventoryQtyDropSel.gameObject.SetActive(false);
            _uiInventoryDropSlider.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets up list slot arrayOrder for one saved item. An item worn on the body hides its list
        /// slot and shows its picture in the equipped row instead.
        /// </summary>
        private void InventoryUpdateItemUi(int arrayOrder, ItemSaveData itemSaved, ItemData itemRef)
        {
            uiInventoryItems[arrayOrder].gameObject.SetActive(!itemSaved.IsEquippedInBody);

            // Setup data
            uiItemHandlers[arrayOrder].SetupItemData(itemSaved, itemRef, itemSaved.GetQuantity);

            if (itemSaved.IsEquippedInBody) // setup equipment button and icon
            {
                uiItemDetailsData.EquipButton.SetActive(false);
                uiItemDetailsData.UnequipButton.SetActive(true);

                // Equipped row order: Hat 0, Clothes 1, Boots 2, Bag 3, Accessory 4. It matches
                // the switch in SelectEquippedItem, so clicking an icon finds the worn item of
                // that type. Any other type logs an error and uses slot 0.
                var indexParse = 0;
                if (itemRef.GetItemType == ItemType.Hat)
                {
                    indexParse = 0;
                }
                else if (itemRef.GetItemType == ItemType.Clothes)
                {
                    indexParse = 1;
                }
                else if (itemRef.GetItemType == ItemType.Boots)
                {
                    indexParse = 2;
                }
                else if (itemRef.GetItemType == ItemType.Bag)
                {
                    indexParse = 3;
                }
                else if (itemRef.GetItemType == ItemType.Accessory)
                {
                    indexParse = 4;
                }
                else
                {
                    Debug.LogError("ERROR: item type, from " + itemRef.GetLocalizationNameId + " wrong for equipped UI!");
                }

                uiInventoryEquippedImg[indexParse].gameObject.SetActive(true);
                //magic pet PC HUD equipped
                if (itemRef.IsAnimalWater && itemSaved.GetResistanceLeft > 0)
                    uiInventoryEquippedImg[indexParse].sprite = itemRef.GetPicture2;
                //normal items
                else
                    uiInventoryEquippedImg[indexParse].sprite = itemRef.GetPicture;
            }
            else // setup button
            {
                uiItemDetailsData.EquipButton.SetActive(itemRef.IsEquippableOnBody);
                uiItemDetailsData.UnequipButton.SetActive(false);
            }

            // if it was clicked before, refresh the UI info
            if (lastUniqueItemIdSelected == itemSaved.GetUniqueSystemId) SelectInventoryItem(itemSaved.GetUniqueSystemId, false);
        }

        /// <summary>
        /// Looks the item up again by unique id in the player's data, so the panel shows the
        /// current quantity and resistance, and fills the inventory panel in non-trade mode.
        /// </summary>
        public void SelectInventoryItem(int uniqueItemId, bool highlightOnly)
        {
            var itemSaved = GameManager.Instance.GetPlayerCharacterData.GetSavedItemByUniqueId(uniqueItemId);
            ReadItemDataAndReturn(uiItemDetailsData, itemSaved, 0, highlightOnly);
        }

        /// <summary>
        /// Turns an equipped-row index (0-4) into the item type worn there. An unknown index logs
        /// an error and falls back to Hat.
        /// </summary>
        public void SelectEquippedItem(int itemArrayId, bool isHighlightOnly)
        {
            var transformOfType = ItemType.Hat;

            switch (itemArrayId)
            {
                case 0:
                    transformOfType = ItemType.Hat;
                    break;
                case 1:
                    transformOfType = ItemType.Clothes;
                    break;
                case 2:
                    transformOfType = ItemType.Boots;
                    break;
                case 3:
                    transformOfType = ItemType.Bag;
                    break;
                case 4:
                    transformOfType = ItemType.Accessory;
                    break;
                default:
                    Debug.LogError("ERROR: wrong equipped ID from UI!");
                    break;
            }

            var wearItem = GameManager.Instance.GetPlayerCharacterData.GetWearingItemByType(transformOfType);

            // An empty equipment slot does nothing, not even the highlight.
            if (wearItem is null) return; // if not wearing anything

            SelectInventoryItem(wearItem.GetUniqueSystemId, isHighlightOnly);

            // A real click also opens the management popup with that item's details.
            if (!isHighlightOnly)
            {
                ManagementInventoryItemPopup();
            }
        }

        /// <summary>
        /// Consumes the selected item through GameManager and plays the cannot-use sound if it
        /// refuses. The id is kept so that the list refresh re-selects the item.
        /// </summary>
        public void UseItem()
        {
            if (lastSavedItemSelected == null)
            {
                uiItemDetailsWindow.SetActive(false);
                Debug.Log("ERROR: item NOT found to USE!");
                return;
            }

            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;

            if (!GameManager.Instance.InventoryConsumeItem(lastSavedItemSelected))
            {
                audioItemCantUse.Play();
            }

            // Clears the selection only if consuming it took the saved quantity to 0 or below; a
            // stack of 3 becoming 2 stays selected.
            CloseButtonsFromItemDetails(false);
        }

        /// <summary>
        /// Drops the amount set on the slider; the float value is cast to int, which drops any
        /// fraction. KeyInputRun is passed to GameManager and also forces the selection closed
        /// afterwards.
        /// </summary>
        public void DropItem()
        {
            if (lastSavedItemSelected == null)
            {
                uiItemDetailsWindow.SetActive(false);
                Debug.Log("ERROR: item NOT found to DROP!");
                return;
            }

            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;

            // With KeyInputRun set, the detail window is hidden before the drop is carried out.
            if (KeyInputRun)
            {
                // prevent issues
                uiItemDetailsWindow.SetActive(false);
            }

            GameManager.Instance.InventoryDropItem(lastSavedItemSelected, KeyInputRun, (int) _uiInventoryDropSlider.value);

            // clean detail of deleted items
            CloseButtonsFromItemDetails(KeyInputRun);
        }

        /// <summary>
        /// Setting -1 here means no list slot matches it during the refresh, so the unequipped item
        /// is not re-selected.
        /// </summary>
        public void UnequipItem()
        {
            if (lastSavedItemSelected == null)
            {
                uiItemDetailsWindow.SetActive(false);
                Debug.Log("ERROR: item NOT found to Unequip!");
                return;
            }

            // prevent error of not selecting any spot item
            lastUniqueItemIdSelected = -1;
            uiItemDetailsWindow.SetActive(false);

            audioItemSelect.Play();

            GameManager.Instance.InventoryWearItemToggle(lastSavedItemSelected, false);

            // Attack and defense are recalculated after the wear toggle, so they reflect the new
            // equipment.
            UpdatePlayerAtkDefStats();

            CloseButtonsFromItemDetails(true);
        }

        /// <summary>
        /// Same order of steps as UnequipItem, with the wear toggle set to true.
        /// </summary>
        public void EquipItem()
        {
            if (lastSavedItemSelected == null)
            {
                uiItemDetailsWindow.SetActive(false);
                Debug.Log("ERROR: item NOT found to equip!");
                return;
            }

            lastUniqueItemIdSelected = -1;
            uiItemDetailsWindow.SetActive(false);

            audioItemSelect.Play();

            GameManager.Instance.InventoryWearItemToggle(lastSavedItemSelected, true);

            UpdatePlayerAtkDefStats();

            CloseButtonsFromItemDetails(true);
        }

        /// <summary>
        /// Opens the item management popup unless a tutorial is open. It keeps the currently
        /// selected button (null if none) in lastFocus so that focus can be restored when the popup
        /// closes.
        /// </summary>
        public void ManagementInventoryItemPopup()
        {
            if (GameManager.Instance.IsAnyTutorialOpen) return;

            lastFocus = EventSystem.current.currentSelectedGameObject?.GetComponent<Button>();

            uiPopupManagementItem.gameObject.SetActive(true);
            uiItemDetailsWindow.SetActive(true);

            // The first quick-slot button is interactable only when ReadItemDataAndReturn allowed
            // quick slots for this item, so the inventory tutorial opens only for such items.
            if (uiQuickSlotButtons[0].interactable)
            {
                TutorialSystem.Instance.OpenTutorial(8, true); //inventory page tutorial
            }
        }

        /// <summary>
        /// Does nothing when the popup is not active, so it can be called from the cleanup path
        /// more than once without side effects.
        /// </summary>
        private void CloseInventoryPopup()
        {
            if (uiPopupManagementItem.gameObject.activeSelf)
            {
                uiItemDetailsWindow.SetActive(false);
                uiPopupManagementItem.gameObject.SetActive(false);
                SelectFirstInventoryItem();
            }
        }

        /// <summary>
        /// Waits for the WaitForTutorials coroutine to finish, then restores focus only if the game
        /// is still in inventory mode.
        /// </summary>
        private IEnumerator WaitAndSelectFirstInventoryItem()
        {
            yield return StartCoroutine(WaitForTutorials());
            if (GameManager.Instance.GetGameState == GameState.InventoryMode) SelectFirstInventoryItem();
        }

        /// <summary>
        /// Restores focus after the popup closes. The old button always gets its unselect
        /// animation, but a new selection is made only when a gamepad is used.
        /// </summary>
        private void SelectFirstInventoryItem()
        {
            if (lastFocus != null && lastFocus.gameObject.activeSelf)
            {
                lastFocus.GetComponent<UiButtonAnimator>()?.UiUnselect();
            }

            if (!GamepadPlatformSetter.UsingGamepad) return;

            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            // With no remembered button, the first active, interactable list slot is chosen; if
            // the list has none, the button above equipped icon 0 is selected.
            if (lastFocus == null)
            {
                // 1st step: select next available slot from item 0
                for (var i = 0; i < uiInventoryItems.Length; i++)
                {
                    if (uiInventoryItems[i].interactable && uiInventoryItems[i].gameObject.activeSelf)
                    {
                        lastFocus = uiInventoryItems[i];
                        lastFocus.Select();
                        return;
                    }
                }

                // item inv list not found, select a equipped item
                uiInventoryEquippedImg[0].GetComponentInParent<Button>()?.Select();

                return;
            }

            // If the remembered button was hidden or disabled, for example a stack that was used
            // up, the slot before it is tried: a lost slot 5 moves focus to slot 4. If that fails,
            // or the button was slot 0 or not in the list, the first available slot is used, then
            // the equipped row.
            if (!lastFocus.interactable || !lastFocus.gameObject.activeSelf)
            {
                // select the previous slot in the inventory list, if not available, select the first available slot
                var validSlot = -1;
                for (var i = 0; i < uiInventoryItems.Length; i++)
                {
                    if (uiInventoryItems[i] != lastFocus) continue;

                    validSlot = i - 1;
                    break;
                }

                if (validSlot >= 0 && uiInventoryItems[validSlot].interactable &&
                    uiInventoryItems[validSlot].gameObject.activeSelf)
                {
                    lastFocus = uiInventoryItems[validSlot];
                }
                else
                {
                    // 1st step: select next available slot from item 0
                    validSlot = -1;
                    for (var i = 0; i < uiInventoryItems.Length; i++)
                    {
                        if (uiInventoryItems[i].interactable && uiInventoryItems[i].gameObject.activeSelf)
                        {
                            validSlot = i;
                            break;
                        }
                    }

                    if (validSlot >= 0)
                        lastFocus = uiInventoryItems[validSlot];
                    else
                        lastFocus = uiInventoryEquippedImg[0].GetComponentInParent<Button>();
                }
            }

            // A remembered button that is still active and interactable is selected again without
            // change.
            lastFocus.Select();
        }

        /// <summary>
        /// Opens the delete confirmation for the selected item. Drop-locked items play the
        /// cannot-use sound instead.
        /// </summary>
        public void DeleteItemPrompt()
        {
            if (lastSavedItemSelected == null)
            {
                uiItemDetailsWindow.SetActive(false);
                Debug.Log("ERROR: item NOT found to prompt to delete!");
                return;
            }

            if (ItemManager.Instance.GetItemDataById(lastSavedItemSelected.GetItemDataId).IsDropLocked)
            {
                audioItemCantUse.Play();
                return;
            }

            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;
            uiPromptToDeleteItem.SetActive(true);
        }

        /// <summary>
        /// Deletes the whole stack, since the saved quantity is passed as the amount, then returns
        /// to the inventory window and forces the selection closed.
        /// </summary>
        public void DeleteItemForever()
        {
            GameManager.Instance.InventoryDeleteItem(lastSavedItemSelected, lastSavedItemSelected.GetQuantity);

            uiPromptToDeleteItem.SetActive(false);
            uiInventoryWindow.SetActive(true);
            CloseButtonsFromItemDetails(true);
        }

        /// <summary>
        /// Going back reopens the management popup through ManagementInventoryItemPopup, which
        /// records lastFocus again and checks the tutorial condition again.
        /// </summary>
        public void CancelDeleteItemPrompt()
        {
            uiPromptToDeleteItem.SetActive(false);
            uiInventoryWindow.SetActive(true);

            uiPopupManagementItem.gameObject.SetActive(false);
            ManagementInventoryItemPopup();
        }

        public void CancelManagementItemPopup()
        {
            CloseInventoryPopup();
        }

        /// <summary>
        /// Shows the current and maximum bag levels padded to two digits (5 becomes "05"). The
        /// first max slot masks are switched on and the rest off: max 12 enables masks 0-11.
        /// </summary>
        private void InventorySetBagLevel(int current, int max)
        {
            uiInventoryBagLevelCurrent.text = current.ToString("00");
            uiInventoryBagLevelMax.text = max.ToString("00");

            for (var i = 0; i < uiInventorySlotMasks.Length; i++)
            {
                uiInventorySlotMasks[i].ToggleSlot(i < max);
            }
        }

        /// <summary>
        /// Puts the selected item into quick slot quickId. Items worn on the body are refused with
        /// the cannot-use sound.
        /// </summary>
        public void QuickSlotAssign(int quickId)
        {
            if (lastSavedItemSelected == null)
            {
                uiItemDetailsWindow.SetActive(false);
                return;
            }

            if (ItemManager.Instance.GetItemDataById(lastSavedItemSelected.GetItemDataId).IsEquippableOnBody)
            {
                audioItemCantUse.Play();
                return;
            }

            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;
            GameManager.Instance.QuickSlotAssignItem(lastSavedItemSelected, quickId);
        }

        /// <summary>
        /// Draws one quick slot: its picture, a stack count only above 1 and, for watering items,
        /// tools and weapons, a wear bar filled by resistance divided by base resistance (30 of 120
        /// fills a quarter).
        /// </summary>
        private void UpdateQuickItemSlot(int quickSlotId, ItemData itemToUpdate, int qty, float resistance)
        {
            uiItemQuickSlots[quickSlotId].enabled = true;

            //magic pet PC HUD quickslot
            if (itemToUpdate.IsAnimalWater && resistance > 0)
                uiItemQuickSlots[quickSlotId].sprite = itemToUpdate.GetPicture2;
            //normal items (katana, seed, tool etc)
            else
                uiItemQuickSlots[quickSlotId].sprite = itemToUpdate.GetPicture;

            uiQuickSlotsBg[quickSlotId].SetActive(qty > 1);
            uiQuickSlotsTxt[quickSlotId].text = qty > 1 ? qty.ToString() : "";

            if (itemToUpdate.CanWaterPlants || itemToUpdate.GetItemType == ItemType.Tool || itemToUpdate.GetItemType == ItemType.Weapon)
            {
                uiQuickSlotsResBar[quickSlotId].SetActive(true);
                uiQuickSlotsResistance[quickSlotId].fillAmount = resistance / itemToUpdate.GetBaseResistance;
            }
            else
            {
                uiQuickSlotsResBar[quickSlotId].SetActive(false);
            }

            // Only the slot equal to GameManager's last used quick slot gets the selected border
            // colour; every other filled slot gets the plain with-item colour.
            if (GameManager.Instance.GetLastQuickSlotUsed != quickSlotId)
            {
                uiQuickSlotsBorder[quickSlotId].color = uiQuickBarWithItemColor;
                return;
            }

            UpdateQuickSlotSelected(quickSlotId);
        }

        public void UpdateQuickSlotSelected(int quickSlotId)
        {
            uiQuickSlotsBorder[quickSlotId].color = uiQuickBarSelectedColor;
        }
    }
}
