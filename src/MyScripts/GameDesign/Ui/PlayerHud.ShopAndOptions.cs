/*
 * Drives one part of the player HUD. The shop screen shows inventory and chest slot lists, lets
 * the player select an item and move it between the two sides, and manages the shop's open/closed
 * toggle, colours and icons. The file also covers the vehicle status bars, the animal and pet
 * option windows, the in-game date, health, stamina, buff and coin displays, level-up and message
 * popups, and crafting focus. State is shared across calls through cached fields: selection ids
 * (lastUniqueItemIdSelected, lastShopInvItemIdSelected, lastShopChestItemIdSelected,
 * lastSavedItemSelected), the cached vehicle, animal and pet data, and rotating slot indexes for
 * messages. The HUD sends every game-side action to GameManager.Instance, and the matching
 * Set/Show method must run before any method that reads those caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facepunch.Steamworks;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Vehicles;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.PetsSystem;

namespace MyScripts.GameDesign.Ui
{

    public partial class PlayerHud : JokerBehaviour
    {
        #region SHOP
        /// <summary>
        /// Hides the details window, every inventory and chest slot, the four transfer buttons and
        /// the selection highlight. Each slot then stays hidden until ShopUpdateInventoryItemUi or
        /// ShopUpdateChestItemUi turns it back on.
        /// </summary>
        public void ShopItemsReset()
        {
            uiShopDetailsWindow.SetActive(false);
            for (int i = 0; i < uiShopInventoryItems.Length; i++)
            {
                uiShopInventoryItems[i].gameObject.SetActive(false);
            }

            for (int i01 = 0; i01 < uiShopChestItems.Length; i01++)
            {
                uiShopChestItems[i01].gameObject.SetActive(false);
            }

            uiShopAddToInventoryButton.SetActive(false);
            uiShopAddToChestButton.SetActive(false);

            uiShopAddToInventoryButtonAll.SetActive(false);
            uiShopAddToChestButtonAll.SetActive(false);

            uiShopDetailsData.UiItemSelected.SetActive(false);
        }

        /// <summary>
        /// Fills one inventory slot by index. arrayOrder must be valid for both
        /// uiShopInventoryItems and uiShopInventoryHandlers, which are indexed in parallel. Items
        /// equipped in body keep a hidden slot, but their handler is still set up.
        /// </summary>
        public void ShopUpdateInventoryItemUi(int arrayOrder,
            ItemSaveData itemSaved, ItemData itemRef)
        {
            uiShopInventoryItems[arrayOrder].gameObject.SetActive(itemSaved.IsEquippedInBody ? false : true);

            // Apart from the target arrays, the only difference from the chest version is the flag
            // pair at the end: here the fifth boolean is true, while the chest slot passes true in
            // the last one.
            uiShopInventoryHandlers[arrayOrder].SetupItemData(itemSaved,
                itemRef, itemSaved.GetQuantity,
                false,
                false,
                false,
                false,
                true,
                false);

            // lastUniqueItemIdSelected is stored by ShopAddToChest/ShopAddToInventory just before
            // a transfer. When a redraw reaches the slot with that id, the item is selected again
            // with updatingUi set, so the last-selected ids stay unchanged. The id is then cleared
            // to -1 so later redraws don't reselect it. Example: moving item 42 into the inventory
            // stores 42, and the inventory redraw of slot 42 reselects it.
            if(lastUniqueItemIdSelected == itemSaved.GetUniqueSystemId)
            {
                ShopSelectInventoryItem(itemSaved,updatingUi:true, highlightOnly: false);
                lastUniqueItemIdSelected = -1;
            }
        }

        /// <summary>
        /// Chest counterpart of ShopUpdateInventoryItemUi, with the same index, visibility and
        /// reselection rules applied to uiShopChestItems and uiShopChestHandlers.
        /// </summary>
        public void ShopUpdateChestItemUi(int arrayOrder,
            ItemSaveData itemSaved, ItemData itemRef)
        {
            uiShopChestItems[arrayOrder].gameObject.SetActive(itemSaved.IsEquippedInBody ? false : true);

            uiShopChestHandlers[arrayOrder].SetupItemData(itemSaved,
                itemRef, itemSaved.GetQuantity,
                false,
                false,
                false,
                false,
                false,
                true);

            if (lastUniqueItemIdSelected == itemSaved.GetUniqueSystemId)
            {
                ShopSelectChestItem(itemSaved, updatingUi: true, highlightOnly: false);
                lastUniqueItemIdSelected = -1;
            }

        }

        /// <summary>
        /// Fills the shared details panel through ReadItemDataAndReturn. With highlightOnly set, it
        /// stops after showing the details and changes neither the buttons nor the stored
        /// selection.
        /// </summary>
        public void ShopSelectInventoryItem(ItemSaveData item, bool updatingUi, bool highlightOnly)
        {
            uiShopItemDetailsWindow.SetActive(true);
            ReadItemDataAndReturn(uiShopDetailsData, item, 0, highlightOnly);

            if (highlightOnly)
            {
                return;
            }

            // The item already sits in the inventory, so only the "to chest" single and all
            // buttons are offered.
            uiShopAddToInventoryButton.SetActive(false);
            uiShopAddToChestButton.SetActive(true);

            uiShopAddToInventoryButtonAll.SetActive(false);
            uiShopAddToChestButtonAll.SetActive(true);

            if (updatingUi)
            {
                //fake update for when the player buys items from the shop, it should keep the ui info
                return;
            }

            // Only a real selection records the id. The two last-selected ids are kept exclusive
            // by setting the other side to -1.
            lastShopInvItemIdSelected = item.GetUniqueSystemId;
            lastShopChestItemIdSelected = -1;

        }

        /// <summary>
        /// Mirror of ShopSelectInventoryItem for a chest item: the same details fill and
        /// highlight-only exit apply, but the "to inventory" buttons are shown instead.
        /// </summary>
        public void ShopSelectChestItem(ItemSaveData item, bool updatingUi, bool highlightOnly)
        {
            uiShopItemDetailsWindow.SetActive(true);
            ReadItemDataAndReturn(uiShopDetailsData,item,0, highlightOnly);

            if (highlightOnly)
            {
                return;
            }

            uiShopAddToInventoryButton.SetActive(true);
            uiShopAddToChestButton.SetActive(false);

            uiShopAddToInventoryButtonAll.SetActive(true);
            uiShopAddToChestButtonAll.SetActive(false);

            uiShopItemDetailsWindow.SetActive(true);

            if (updatingUi)
            {
                //fake update for when the player buys items from the shop, it should keep the ui info
                return;
            }
            
            // Records the chest id and clears the inventory id, keeping at most one side marked as
            // selected.
            lastShopChestItemIdSelected = item.GetUniqueSystemId;
            lastShopInvItemIdSelected = -1;
        }

        /// <summary>
        /// Both numbers are shown with at least two digits ("00": 5 → "05", 12 → "12", 123 →
        /// "123"). Only max decides which masks unlock: with max 8 and 12 masks, indexes 0–7 get
        /// ToggleSlot(true) and 8–11 get false. current affects the text only.
        /// </summary>
        public void ShopSetInventoryBagLevel(int current, int max)
        {
            uiShopInvBagLevelCurrent.text = current.ToString("00");
            uiShopInvBagLevelMax.text = max.ToString("00");

            for (int i = 0; i < uiShopInvSlotMasks.Length; i++)
            {
                uiShopInvSlotMasks[i].ToggleSlot(i < max);
            }
        }

        /// <summary>
        /// Same as ShopSetInventoryBagLevel for the chest side: two-digit labels, and the first max
        /// chest slot masks unlocked.
        /// </summary>
        public void ShopSetChestBagLevel(int current, int max)
        {
            uiShopChestBagLevelCurrent.text = current.ToString("00");
            uiShopChestBagLevelMax.text = max.ToString("00");

            for (int i = 0; i < uiShopChestSlotMasks.Length; i++)
            {
                uiShopChestSlotMasks[i].ToggleSlot(i < max);
            }
        }

        /// <summary>
        /// Hides the transfer buttons together with the window, so none of them is still active
        /// when the window is next shown before a selection is made.
        /// </summary>
        public void ShopCloseMenu()
        {
            uiShopAddToInventoryButton.SetActive(false);
            uiShopAddToChestButton.SetActive(false);
            uiShopAddToInventoryButtonAll.SetActive(false);
            uiShopAddToChestButtonAll.SetActive(false);

            uiShopWindow.SetActive(false);
        }

        /// <summary>
        /// Works on lastSavedItemSelected. When it is null, the method logs and returns without
        /// calling GameManager.
        /// </summary>
        public void ShopAddToChest(bool all)
        {
            if (lastSavedItemSelected == null)
            {
                Debug.Log("ERROR: item NOT found to ADD to CHEST!");
                return;
            }

            // Stored before the transfer so the next ShopUpdate…ItemUi pass can reselect the moved
            // item on its new side.
            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;
            GameManager.Instance.ShopAddItemToChest(lastSavedItemSelected, all);


            // Checked after the GameManager call, so the quantity read is whatever the object
            // holds after the transfer. Moving all units, or reaching 0, drops the selection and
            // closes the details and popup. A partial move keeps the selection, so the player can
            // keep moving one unit at a time.
            if (all || lastSavedItemSelected == null ||
                lastSavedItemSelected.GetQuantity <= 0)
            {
                lastSavedItemSelected = null;

                CloseAllInventoryDetailsWindows();
                CloseShopItemPopup();
            }
        }

        /// <summary>
        /// Mirror of ShopAddToChest: it records the id, asks GameManager to move the selection into
        /// the inventory, and drops the selection when all units moved or the quantity reaches 0.
        /// </summary>
        public void ShopAddToInventory(bool all)
        {
            if (lastSavedItemSelected == null)
            {
                Debug.Log("ERROR: item NOT found to ADD to shop inventory!");
                return;
            }

            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;
            GameManager.Instance.ShopAddItemToInventory(lastSavedItemSelected,all);

            if (all || lastSavedItemSelected == null
                || lastSavedItemSelected.GetQuantity <= 0)
            {
                lastSavedItemSelected = null;

                CloseAllInventoryDetailsWindows();
                CloseShopItemPopup();
            }
        }

        /// <summary>
        /// menuId 0 shows the shop details tab and 1 shows the item lists; any other value hides
        /// both. The item details window and popup are closed on every call.
        /// </summary>
        public void ShopTopMenuSelect(int menuId)
        {
            uiShopDetailsWindow.SetActive(menuId == 0);
            uiShopItemsWindow.SetActive(menuId == 1);
            uiShopItemDetailsWindow.SetActive(false);

            // lastFocus is cleared before the coroutine starts, so no focus left over from a
            // previous visit is carried into the item list.
            if (menuId == 1)
            {
                lastFocus = null;
                StartCoroutine(WaitAndSelectFirstShopItem());
            }

            CloseShopItemPopup();
        }

        /// <summary>
        /// Coins are shown with a "$" prefix, and the collect button is interactable only for a
        /// positive amount. Text and button are updated before the colour check, so they change
        /// even when the colours are rejected.
        /// </summary>
        public void ShopUpdateDetails(int coins,Color[] shopColors)
        {
            uiShopCoinsToCollect.text = "$"+coins.ToString();
            uiShopCoinsButton.interactable = coins > 0;

            // A length mismatch logs an error and leaves every swatch at its previous colour
            // instead of copying part of the array.
            if(uiShopColorsImg.Length != shopColors.Length)
            {
                Debug.LogError("PlayerHud ERROR: shop colors wrong array length.");
                return;
            }

            for (int i = 0; i < uiShopColorsImg.Length; i++)
            {
                uiShopColorsImg[i].color = shopColors[i];
            }
        }

        /// <summary>
        /// Radio-style choice: every marker is hidden, then only iconId is shown. An out-of-range
        /// iconId throws after all markers are already hidden.
        /// </summary>
        public void ShopSelectIcon(int iconId)
        {
            for (int i = 0; i < uiShopIconsSelectOptions.Length; i++)
            {
                uiShopIconsSelectOptions[i].SetActive(false);
            }

            uiShopIconsSelectOptions[iconId].SetActive(true);
        }

        /// <summary>
        /// Same radio-style choice for colour sets. setId must be a valid index into
        /// uiShopColorsSelectOptions.
        /// </summary>
        public void ShopSelectColor(int setId)
        {
            for (int i = 0; i < uiShopColorsSelectOptions.Length; i++)
            {
                uiShopColorsSelectOptions[i].SetActive(false);
            }

            uiShopColorsSelectOptions[setId].SetActive(true);
        }

        /// <summary>
        /// Finds the active colour marker and invokes the onClick of the button after it, so the
        /// same listeners as a real click run. uiShopColorButtons is read by the same index as
        /// uiShopColorsSelectOptions. On the last entry, or with no active marker, nothing happens;
        /// there is no wrap-around.
        /// </summary>
        public void ShopSelectNextColor()
        {
            for (int i = 0; i < uiShopColorsSelectOptions.Length; i++)
            {
                if(uiShopColorsSelectOptions[i].activeSelf)
                {
                    if(i+1< uiShopColorsSelectOptions.Length)
                    {
                        uiShopColorButtons[i + 1].onClick.Invoke();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Mirror of ShopSelectNextColor: it clicks the previous colour button, and does nothing at
        /// index 0 or when no marker is active.
        /// </summary>
        public void ShopSelectPreviousColor()
        {
            for (int i = 0; i < uiShopColorsSelectOptions.Length; i++)
            {
                if (uiShopColorsSelectOptions[i].activeSelf)
                {
                    if (i!=0)
                    {
                        uiShopColorButtons[i-1].onClick.Invoke();
                    }
                    break;
                }
            }
        }

        public void ShopIsOpenToggle(bool setValue)
        {
            //show the OPEN or the CLOSE ui
            this.StartCoroutine(SetShopIsOpenAnimators(setValue));            
            // Exactly one of the two toggles is left active. ShopOpenToggleButton relies on this
            // to know which button to submit.
            uiShopCloseToggle.SetActive(!setValue);
            uiShopOpenToggle.SetActive(setValue);

            // All menu buttons are first enabled. When the shop opens, they are all switched off
            // and then only button 0 is switched back on. Example with three buttons and setValue
            // true: 0 ends on, 1 and 2 off. When closing, all stay on. Button 0 is selected in
            // both cases, so the array needs at least one entry.
            for (int i = 0; i < uiShopMenuButton.Length; i++)
            {
                uiShopMenuButton[i].ButtonEnable(toggle: true, toggleInteraction: true);
            }

            if (setValue)
            {               
                for (int i = 0; i < uiShopMenuButton.Length; i++)
                {
                    uiShopMenuButton[i].ButtonEnable(toggle: false, toggleInteraction: true);
                }
                uiShopMenuButton[0].ButtonEnable(toggle: true, toggleInteraction: true);
            }
            
            uiShopMenuButton[0].UiSelect();
        }

        /// <summary>
        /// Waits each frame until both animators are active and enabled, then writes the "Open"
        /// parameter: setValue on the open animator and its inverse on the close animator. If
        /// either animator never becomes active, the coroutine keeps waiting and never sets them.
        /// </summary>
        IEnumerator SetShopIsOpenAnimators(bool setValue)
        {

            yield return new WaitUntil(
                delegate
                {
                    return uiShopOpenAnimator.isActiveAndEnabled &&
                    uiShopCloseAnimator.isActiveAndEnabled;
                });

            uiShopOpenAnimator.SetBool("Open", setValue);
            uiShopCloseAnimator.SetBool("Open", !setValue);
        }


        //gamepad button selection
        public void ShopOpenToggleButton()
        {
            // With the open toggle hidden, the shop is shown closed, so the open button is
            // submitted; otherwise the close button is. OnSubmit(null) runs the button's submit
            // handling with no event data.
            if (!uiShopOpenToggle.activeSelf)
            {
                this.uiShopOpenButton.OnSubmit(null);
            }
            else if (!uiShopCloseToggle.activeSelf)
            {
                this.uiShopCloseButton.OnSubmit(null);
            }
        }

        #endregion

        #region VEHICLE_HUD

        /// <summary>
        /// Caches the save data that VehicleHud_Update reads, so this must run before any
        /// standalone VehicleHud_Update call.
        /// </summary>
        public void VehicleHud_ShowHud(VehicleSaveData tempData)
        {
            _uiVehicleHudWindow.SetActive(true);

            _temporaryVehicleSaveData = tempData;

            VehicleHud_Update();
        }

        public void VehicleHud_Update()
        {
            // The bar's x scale is the resistance fraction. Example: 30 of 120 gives scale 0.25
            // and text "30/120"; "f0" rounds the current value, while the max is printed as is.
            float curResistance = _temporaryVehicleSaveData.GetResistanceLeft;
            float maxResistance = _temporaryVehicleSaveData.GetMaxResistance;
            _uiVehicleRepairTxt.text = curResistance.ToString("f0") + "/" + maxResistance;
            Vector3 localScale = _uiVehicleRepairBar.localScale;
            localScale = new Vector3(curResistance / maxResistance, localScale.y, localScale.z);
            _uiVehicleRepairBar.localScale = localScale;

            //FUEL check (if the vehicle uses fuel)
            float curFuel = _temporaryVehicleSaveData.GetFuelLeft;
            float maxFuelCapacity = _temporaryVehicleSaveData.GetFuelCapacity;
            // A fuel capacity of 0 or less means the vehicle shows no fuel: the window is hidden
            // and its text cleared. Example: 12.6 of 40 shows "13/40" with scale 0.315.
            if (maxFuelCapacity > 0)
            {
                _uiVehicleFuelWindow.SetActive(true);
                _uiVehicleFuelTxt.text = curFuel.ToString("f0") + "/" + maxFuelCapacity;
                Vector3 fuelLocalScale = _uiVehicleFuelBar.localScale;
                fuelLocalScale = new Vector3(curFuel / maxFuelCapacity, fuelLocalScale.y, fuelLocalScale.z);
                _uiVehicleFuelBar.localScale = fuelLocalScale;
            }
            else
            {
                _uiVehicleFuelWindow.SetActive(false);
                _uiVehicleFuelTxt.text = "";
            }
        }

        public void VehicleHud_CloseHud()
        {
            _uiVehicleHudWindow.SetActive(false);
        }
        #endregion

        #region ANIMAL_OPTIONS

        /// <summary>
        /// Caches the animal references that ShowDetails, ChangeName and SellConfirm read. This
        /// must be called before those.
        /// </summary>
        public void AnimalOption_SetAnimal(AnimalData aData, AnimalSaveData aSaveData)
        {
            tempAnimalData = aData;
            tempAnimalSaveData = aSaveData;
        }

        /// <summary>
        /// Opens or closes the options window and always closes the three sub-windows, so each menu
        /// starts from the bare options list.
        /// </summary>
        public void AnimalOptionsWindowToggle(bool toggle)
        {
            uiAnimalOptionsWindow.SetActive(toggle);
            uiAnimalDetailsWindow.SetActive(false);
            uiAnimalEditNameWindow.SetActive(false);
            uiAnimalSellWindow.SetActive(false);
        }

        /// <summary>
        /// Replaces the options window with the details window and fills it from the cached animal.
        /// </summary>
        public void AnimalOptions_ShowDetails()
        {
            AnimalOptionsWindowToggle(false);
            uiAnimalName.text = tempAnimalSaveData.GetAnimalName;
            uiAnimalPicture.sprite = tempAnimalData.GetPicture;
            uiAnimalDescription.text = Language_GetCreationPropsDetails(tempAnimalData.GetAnimalDetails);
            uiAnimalHappiness.text = Language_GetTextById("happiness") + ": " + tempAnimalSaveData.GetAnimalHappiness.ToString() + "%";
            uiAnimalAge.text = tempAnimalSaveData.GetAge.ToString() + " " + Language_GetTextById("days");

            // The bar has three meanings: growth for young animals, milk for adult cows and item
            // progress for other adults. All three are on a 0–100 scale, so 75 becomes a fill of
            // 0.75.
            if (!tempAnimalSaveData.IsAdultAnimal)
            {
                _uiAnimalGrowthOrItemBar.fillAmount = tempAnimalSaveData.GetAnimalGrowthLevel / 100f;
            }
            else if (tempAnimalData.GetAnimalId == AnimalIds.Cow)
            {
                _uiAnimalGrowthOrItemBar.fillAmount = tempAnimalSaveData.GetMilkProgress / 100f;
            }
            else
            {
                _uiAnimalGrowthOrItemBar.fillAmount = tempAnimalSaveData.GetAnimalItemProgress / 100f;
            }

            uiAnimalDetailsWindow.SetActive(true);
            uiAnimalEditNameWindow.SetActive(false);
            uiAnimalSellWindow.SetActive(false);
        }

        /// <summary>
        /// For animals, petting only closes the options menu.
        /// </summary>
        public void AnimalOptions_Pet()
        {
            AnimalOptions_Cancel();
        }

        /// <summary>
        /// Clears the input every time, so a previously typed name isn't offered again.
        /// </summary>
        public void AnimalOptions_EditName()
        {
            uiAnimalInputName.text = "";
            uiAnimalEditNameWindow.SetActive(true);
        }

        /// <summary>
        /// Names shorter than 3 characters are rejected with a sound: "Bo" fails, "Bob" passes. In
        /// multiplayer the new name is sent through GameManager first. The local save data is
        /// renamed in both modes, then ShowDetails redraws the panel with the new name.
        /// </summary>
        public void AnimalOptions_ChangeName()
        {
            if (uiAnimalInputName.text.Length < 3)
            {
                audioItemCantUse.Play();
                return;
            }

            if (IsMultiplayer)
            {
                GameManager.Instance.Online_Animal_ChangeName(tempAnimalSaveData.GetAnimalUniqueId, uiAnimalInputName.text);
            }

            tempAnimalSaveData.SetAnimalName(uiAnimalInputName.text);

            audioConfirm.Play();

            AnimalOptions_ShowDetails();
            uiAnimalEditNameWindow.SetActive(false);
        }

        public void AnimalOptions_Cancel()
        {
            AnimalOptionsWindowToggle(false);
            GameManager.Instance.Animal_CloseMenu();
        }

        public void AnimalOptions_Sell()
        {
            uiAnimalSellWindow.SetActive(true);
        }

        /// <summary>
        /// The price comes from the animal's AnimalData sell value and is sent with its unique id.
        /// </summary>
        public void AnimalOptions_SellConfirm()
        {
            uiAnimalSellWindow.SetActive(false);
            GameManager.Instance.Animal_SellAnimal(tempAnimalSaveData.GetAnimalUniqueId,tempAnimalData.GetSellValue);
            AudioTradePlay();
        }

        public void AnimalOptions_SellCancel()
        {
            uiAnimalSellWindow.SetActive(false);
        }
        #endregion

        #region PET_OPTIONS
        /// <summary>
        /// Caches the controller along with the pet data and save data read from it. Later pet
        /// methods use these caches, so this must run first.
        /// </summary>
        public void PetOption_SetPet(PetController petScript)
        {
            tempPetController = petScript;
            tempPetData = petScript.GetMyPetData;
            tempPetSaveData = petScript.GetMySavedOwnedData;
        }

        public void PetOptionsWindowToggle(bool toggle)
        {
            uiPetOptionsWindow.SetActive(toggle);
            uiPetDetailsWindow.SetActive(false);
            uiPetEditNameWindow.SetActive(false);
            uiPetSellWindow.SetActive(false);
        }

        /// <summary>
        /// Same layout as AnimalOptions_ShowDetails, filled from the cached pet.
        /// </summary>
        public void PetOptions_ShowDetails()
        {
            PetOptionsWindowToggle(false);
            uiPetName.text = tempPetSaveData.GetPetName;
            uiPetPicture.sprite = tempPetData.GetPicture;
            uiPetDescription.text = Language_GetCreationPropsDetails(tempPetData.GetPetDetails);
            uiPetHappiness.text = Language_GetTextById("happiness") + ": " + tempPetSaveData.GetHappiness.ToString()+"%";
            uiPetAge.text = tempPetSaveData.GetAge.ToString()+" "+ Language_GetTextById("days");

            // Only young pets update the bar. For adults it keeps whatever fill it last had.
            if (!tempPetSaveData.IsAdultPet)
            {
                _uiPetGrowthOrItemBar.fillAmount = tempPetSaveData.GetGrowthLevel / 100f;
            }

            uiPetDetailsWindow.SetActive(true);
            uiPetEditNameWindow.SetActive(false);
            uiPetSellWindow.SetActive(false);
        }

        public void PetOptions_Pet()
        {
            // Cancel closes the window and calls Pet_CloseMenu, but leaves tempPetController
            // untouched, so the petting call still has its target.
            PetOptions_Cancel();

            GameManager.Instance.Pet_PettingTheAnimal(tempPetController);
        }

        public void PetOptions_EditName()
        {
            uiPetInputName.text = "";
            uiPetEditNameWindow.SetActive(true);
        }

        /// <summary>
        /// Same 3-character rule as animal renaming. In multiplayer the name is also sent through
        /// GameManager, and the local save data is renamed in both modes.
        /// </summary>
        public void PetOptions_ChangeName()
        {
            if (uiPetInputName.text.Length < 3)
            {
                audioItemCantUse.Play();
                return;
            }

            if (IsMultiplayer)
            {
                GameManager.Instance.Online_Pet_ChangeName(tempPetSaveData.GetPetUniqueId,uiPetInputName.text);
            }

            tempPetSaveData.SetPetName(uiPetInputName.text);

            audioConfirm.Play();

            PetOptions_ShowDetails();
            uiPetEditNameWindow.SetActive(false);
        }

        public void PetOptions_Cancel()
        {
            PetOptionsWindowToggle(false);
            GameManager.Instance.Pet_CloseMenu();
        }

        public void PetOptions_Sell()
        {
            uiPetSellWindow.SetActive(true);
        }

        public void PetOptions_SellConfirm()
        {
            uiPetSellWindow.SetActive(false);
            // Sells by unique id, passing 0 as the second argument.
            GameManager.Instance.Pet_Sell(tempPetSaveData.GetPetUniqueId,0);
            AudioTradePlay();
        }

        public void PetOptions_SellCancel()
        {
            uiPetSellWindow.SetActive(false);
        }


        #endregion

        #region HUD_INGAME
        /// <summary>
        /// Updates the date, hour, localized year and season label, then shows only the season
        /// image whose index matches the enum.
        /// </summary>
        public void UpdateDateAndHour(string year,string dayAndMonth, string hour, Season season)
        {
            uiDateTxt.text = dayAndMonth;
            uiHourTxt.text = hour;

            //need to update to fix the language change
            _uiYearTxt.text = Language_GetTextById("year")+" "+year;

            string txtSeason;
            // The first branch compares with 0, the enum's zero value. Any season not matched by
            // the three checks is labelled winter.
            if(season == 0)
            {
                txtSeason = Language_GetTextById("spring");
            }
            else if (season == Season.Summer)
            {
                txtSeason = Language_GetTextById("summer");
            }
            else if (season == Season.Fall)
            {
                txtSeason = Language_GetTextById("fall");
            }
            else
            {
                txtSeason = Language_GetTextById("winter");
            }
            _uiSeasonTxt.text = txtSeason;

            for (int i = 0; i < uiSeasonImgs.Length; i++)
            {
                uiSeasonImgs[i].SetActive(false);
            }

            // The season's integer value indexes uiSeasonImgs, so the array order must follow the
            // enum order.
            uiSeasonImgs[(int)season].SetActive(true);

        }

        public void UpdateHourOnly(string hour)
        {
            uiHourTxt.text = hour;
        }

        /// <summary>
        /// The main bar jumps straight to current/max, while the Fx bar trails behind it. Both move
        /// only when this method is called, by Time.deltaTime per call.
        /// </summary>
        public void UpdateHealth(float current, float max)
        {
            Vector3 localScale = uiHealthBar.localScale;
            Vector3 localScaleFx = uiHealthBarFx.localScale;
            localScale = new Vector3((float)(current / max), localScale.y, localScale.z);
            uiHealthBar.localScale = localScale;

            uiHealthTxt.text = current.ToString("f0") + "/" + max.ToString();

            // Any change of more than 0.1 since the last recorded value restarts a 4-second window
            // during which the Fx bar moves. Smaller drifts don't restart it.
            if (Math.Abs(_lastHealthDif - current) > 0.1f)
            {
                _lastHealthDif = current;
                _healthFxTimer = 4;
            }

            if (_healthFxTimer <= 0)
            {
                return;
            }

            _healthFxTimer -= Time.deltaTime;
            // Approximately avoids nudging the bar over float noise once the two scales already
            // match.
            if (!Mathf.Approximately(localScale.x, localScaleFx.x))
            {
                // The Fx bar moves by deltaTime/2, half the bar width per second, and snaps onto
                // the main bar when it passes it. Example: health drops from 100 to 50 of 100; the
                // main bar goes to 0.5 and the Fx bar slides from 1.0 to 0.5 in about one second.
                if (localScale.x < localScaleFx.x)
                {
                    uiHealthBarFx.localScale = new Vector3(localScaleFx.x - Time.deltaTime / 2, localScaleFx.y, localScaleFx.z);
                    if (localScale.x >= uiHealthBarFx.localScale.x)
                    {
                        uiHealthBarFx.localScale = uiHealthBar.localScale;
                    }
                }
                else if (localScale.x > localScaleFx.x)
                {
                    uiHealthBarFx.localScale = new Vector3(localScaleFx.x + Time.deltaTime / 2, localScaleFx.y, localScaleFx.z);
                    if (localScale.x <= uiHealthBarFx.localScale.x)
                    {
                        uiHealthBarFx.localScale = uiHealthBar.localScale;
                    }
                }
            }
        }

        /// <summary>
        /// Same fraction-and-text display as health, without the trailing bar.
        /// </summary>
        public void UpdateStamina(float current, float max)
        {
            Vector3 localScale = uiStaminaBar.localScale;
            localScale = new Vector3((float)(current / max), localScale.y, localScale.z);
            uiStaminaBar.localScale = localScale;

            uiStaminaTxt.text = current.ToString("f0") + "/" + max.ToString();
        }

        /// <summary>
        /// The buff's integer value indexes three parallel lists. Severity is on a 0–100 scale, and
        /// the animator flag is on only above minimum. Example: severity 40 with minimum 30 gives
        /// fill 0.4 and AnimEnabled true.
        /// </summary>
        public void UpdateBuffIcon(PlayerBuffs buff, bool show, float severity, float minimum)
        {
            int idBuff = (int)buff;
            uiBuffersList[idBuff].SetActive(show);
            uiBuffersImgToFillList[idBuff].fillAmount = severity / 100;

            uiBuffersAnimatorList[idBuff].SetBool(AnimEnabled, severity > minimum);
        }

        /// <summary>
        /// The inventory label copies the HUD text, so both always show the same formatted amount.
        /// </summary>
        public void UpdateCoins(int coins)
        {
            uiCoinsTxt.text = "$"+coins.ToString();
            uiInventoryCoins.text = uiCoinsTxt.text;
        }

        /// <summary>
        /// Ids 0–11 map, in order, to the player windows toggled through GameManager. Any other id
        /// toggles no window, but TopMenusBgToggle still runs with it.
        /// </summary>
        public void PlayerMenusToggle(int menuIdOrder)
        {
            if (menuIdOrder == 0)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.QuestsMode);
            }
            else if (menuIdOrder == 1)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.StatsMode);
            }
            else if (menuIdOrder == 2)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.InventoryMode);
            }
            else if (menuIdOrder == 3)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.SkillsMode);
            }
            else if (menuIdOrder == 4)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.MessagesMode);
            }
            else if (menuIdOrder == 5)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.MapMode);
            }
            else if (menuIdOrder == 6)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.CalendarMode);
            }
            else if (menuIdOrder == 7)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.DiaryMode);
            }
            else if (menuIdOrder == 8)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.RelationshipMode);
            }
            else if (menuIdOrder == 9)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.FinanceMode);
            }
            else if (menuIdOrder == 10)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.StaffWindowMode);
            }
            else if (menuIdOrder == 11)
            {
                GameManager.Instance.Game_TogglePlayerWindows(GameState.CatalogueWindow);
            }

            TopMenusBgToggle(menuIdOrder);
        }

        public void NewLevelUpShow()
        {
            uiNewLevelUpWindow.SetActive(true);
            audioNewLevelUp.Play();
            // The popup closes itself after 5 seconds through Invoke by name, so
            // CloseNewLevelUpShow must keep that exact name.
            Invoke("CloseNewLevelUpShow", 5);

            // Resetting the recorded health to 0 makes the following UpdateHealth see a change
            // above 0.1 whenever health is above 0.1. This restarts the trailing-bar timer after a
            // level-up.
            _lastHealthDif = 0;
            UpdateHealth(GameManager.Instance.GetPlayerCharacterData.GetCurrentHealth, GameManager.Instance.GetPlayerCharacterData.GetMaxHealth);
        }

        private void CloseNewLevelUpShow()
        {
            uiNewLevelUpWindow.SetActive(false);
        }

        public void NewSkillUpShow(SkillType skillToLevel)
        {
            uiNewSkillLvUpWindow.SetActive(true);
            // The skill's text key is uiSkillTxtName followed by the skill's integer value, so
            // skill 3 uses that prefix plus "3".
            uiSkillLvUpName.text = Language_GetTextById("skillLevelUp") + "\n" + Language_GetTextById(uiSkillTxtName + ((int)skillToLevel).ToString());
            audioNewLevelUp.Play();
            Invoke("CloseNewSkillLevelUpShow", 5);
        }

        private void CloseNewSkillLevelUpShow()
        {
            uiNewSkillLvUpWindow.SetActive(false);
        }

        /// <summary>
        /// Collected-item popups rotate through uiItemCollectedList. On the very first call no item
        /// is stored yet, so the current slot is used without advancing.
        /// </summary>
        public void ItemCollected_Show(ItemData item, int qty)
        {
            if (_lastItemMsgShowed != null)
            {
                // A different item, or a slot that has already hidden itself, moves to the next
                // slot and wraps to 0 after the last. The same item while its slot is still
                // visible adds to the shown amount: picking up 2 and then 3 shows 5.
                if (_lastItemMsgShowed != item ||
                    !uiItemCollectedList[nextItemCollectedOrder].gameObject.activeSelf)
                {
                    //is diferent -display it
                    nextItemCollectedOrder++;
                    if (nextItemCollectedOrder > uiItemCollectedList.Length - 1)
                    {
                        //go to the first again
                        nextItemCollectedOrder = 0;
                    }

                    _lastItemQtyMsg = 0;
                }
                else
                {
                    //summ
                    qty += _lastItemQtyMsg;
                }
            }

            // No save data is passed, so the slot only shows the item definition and quantity.
            uiItemCollectedList[nextItemCollectedOrder].SetupItemData(null, item, qty, false, false, false, false, false, false);
            uiItemCollectedList[nextItemCollectedOrder].gameObject.SetActive(true);


            _lastItemMsgShowed = item;
            _lastItemQtyMsg = qty;
        }

        /// <summary>
        /// Works like ItemCollected_Show, but keyed by skill. The same skill while its slot is
        /// visible adds to the total: +10 then +5 shows "+15 XP". A new skill or a hidden slot
        /// advances and wraps the index and resets the running total.
        /// </summary>
        public void UiMessage_ShowXp(int xp, SkillType skillRelated)
        {
            if (_lastSkillMsgShowed != skillRelated || 
                !uiMsgToShowList[nextMsgToShowOrder].gameObject.activeSelf)
            {
                //is different - display it
                nextMsgToShowOrder++;
                if (nextMsgToShowOrder > uiMsgToShowList.Length - 1)
                {
                    //go to the first again
                    nextMsgToShowOrder = 0;
                }

                _lastSkillPointMsg = 0;
            }


            uiMsgToShowList[nextMsgToShowOrder].gameObject.SetActive(true);
            // NoSkill is labelled with the localized "reputation" text, and every other skill with
            // its localized name key.
            if (skillRelated == SkillType.NoSkill)
            {
                xp += _lastSkillPointMsg;
                uiMsgToShowTextList[nextMsgToShowOrder].text = "+" + xp.ToString() + " XP (" + Language_GetTextById("reputation") + ")";
            }
            else
            {
                xp += _lastSkillPointMsg;
                uiMsgToShowTextList[nextMsgToShowOrder].text = "+" + xp.ToString() + " XP (" + Language_GetTextById(uiSkillTxtName + ((int)skillRelated).ToString()) + ")";
            }

            _lastSkillMsgShowed = skillRelated;
            _lastSkillPointMsg = xp;
        }

        /// <summary>
        /// Writes the message into the current slot and then advances the index, wrapping to 0
        /// after the last slot: with 4 slots, index 3 becomes 0.
        /// </summary>
        public void UiMessage_ShowAny(string msg)
        {
            uiMsgToShowTextList[nextMsgToShowOrder].text = msg;
            uiMsgToShowList[nextMsgToShowOrder].gameObject.SetActive(true);

            nextMsgToShowOrder++;
            if (nextMsgToShowOrder > uiMsgToShowList.Length - 1)
            {
                nextMsgToShowOrder = 0;
            }
        }

        public void PoiTriggerShow(string msg, bool newPlace)
        {
            uiPoiTriggerMsg.text = msg;
            uiPoiTrigger.SetActive(true);
            uiPoiNewPlace.SetActive(newPlace);
            audioPoiTrigger.Play();
            // Hidden again by name after 5 seconds, so ClosePoiTrigger must keep that exact name.
            Invoke("ClosePoiTrigger", 5);
        }

        private void ClosePoiTrigger()
        {
            uiPoiTrigger.SetActive(false);
            uiPoiNewPlace.SetActive(false);
        }

        /// <summary>
        /// Shows or hides the minimap and season backgrounds together.
        /// </summary>
        public void MiniMapToggle(bool setValue)
        {
            uiMiniMapBg.SetActive(setValue);
            uiSeasonBg.SetActive(setValue);
        }

        public void BuildHereUiToggle(bool toggle)
        {
            _uiBuildHereWindow.SetActive(toggle);
        }
        #endregion

        #region CRAFTING
        /// <summary>
        /// Clears the animated highlight of the previous focus, if its object is active. Without a
        /// gamepad the method stops there, and keyboard/mouse selection is left alone.
        /// </summary>
        private void SelectFirstCraftingItem()
        {
            if (lastFocus != null)
            {
                if (lastFocus.gameObject.activeSelf)
                {
                    lastFocus.GetComponent<UiButtonAnimator>()?.UiUnselect();
                }
            }
            if (!GamepadPlatformSetter.UsingGamepad)
            {
                return;
            }
            // The EventSystem selection is cleared first, so the following Select starts from no
            // selected object.
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }

            // The last focused crafting button is preferred when still active. Otherwise the first
            // crafting item is selected, so uiCraftingItems must not be empty.
            if (lastFocus != null)
            {
                //focus the button
                if (lastFocus.gameObject.activeSelf)
                {
                    lastFocus.Select();
                    return;
                }
            }

            uiCraftingItems[0].GetComponent<Button>().Select();
        }

        /// <summary>
        /// Records the focused crafting button so SelectFirstCraftingItem can return to it.
        /// </summary>
        public void SelectCraftingItem(Button craftingItem)
        {
            lastFocus = craftingItem;
        }

        /// <summary>
        /// The output window and the details are closed on both opening and closing. On opening,
        /// the background selection is enabled only for gamepad use. lastFocus is cleared, so the
        /// gamepad focus starts at the first crafting item.
        /// </summary>
        public void CraftingMenuToggle(bool toggle)
        {
            uiCraftingWindow.SetActive(toggle);
            uiCraftingOutputWindow.SetActive(false);
            CraftingCloseDetails();
            if(toggle)
            {
                audioCreationMode.Play();
                uiCraftingOutputWindowBackgroundSelection.enabled = GamepadPlatformSetter.UsingGamepad;
                lastFocus = null;
                SelectFirstCraftingItem();
            }
        }
        #endregion
    }
}
