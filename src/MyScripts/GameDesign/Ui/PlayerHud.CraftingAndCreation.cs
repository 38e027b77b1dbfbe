/*
 * Drives the crafting, creation, NPC relationship and message panels of the player HUD.
 * CraftingUpdateItemList filters a station's recipes by the backer's pledge, stores the result in
 * uiCraftingTempItemsList and uiCraftingPropName, and then CraftingSubMenuToggle reads that shared
 * state to show one item type or all of them. The detail methods for crafting and creation clear a
 * description text and rebuild it by appending pieces in display order. Each requirement is
 * colored with the confirm or featured chat color tag, depending on whether the player's skills,
 * coins, inventory or world storages meet it. The creation menu reopens the tab stored in
 * lastUiCreationMenuId, and the relationship and message methods fill preallocated UI slots by
 * index.
 */
using System.Collections.Generic;
using Cinemachine;
using Colorful;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.Fishing;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Messages;
using MyScripts.KickStarter;
using Rewired;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Tutorial;
using MyScripts.GameDesign.Vehicles;
using Photon.Pun;
using ExitGames.Client.Photon;
using System.Linq;
using AWS;
using JetBrains.Annotations;
using UnityEngine.UIElements;
using UnityEngine.Serialization;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;

namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        /// <summary>
        /// Rebuilds the crafting list for one station. The filtered items fill
        /// uiCraftingTempItemsList, and slot i of uiCraftingItems/uiCraftingHandlers shows item i.
        /// The method ends by showing every item. It assumes the handler and slot arrays are at
        /// least as long as the filtered list and that there are at least 17 type buttons.
        /// </summary>
        public void CraftingUpdateItemList(ItemData[] itemsToList, string propName)
        {
            uiCraftingPropName = propName;
            uiCraftingTempItemsList = new ItemData[itemsToList.Length];
            uiCraftingTempItemsList = itemsToList;
            uiCraftingMenuText.text = uiCraftingPropName;

            tempCraftingList = new List<ItemData>();

            for (var i = 0; i < uiCraftingTempItemsList.Length; i++)
            {
                // Pledge-gated items are kept by two rules. A SurveyMultiTool backer keeps only
                // the item with id 306. Any other backer keeps an item only when their pledge
                // value is not lower than the item's pledge. Items without a pledge flag are
                // always kept.
                if (uiCraftingTempItemsList[i].IsKickStarterPledge)
                {
                    if (KSManager.Instance.GetBackerPledge == KickStarterPledge.SurveyMultiTool)
                    {
                        if (uiCraftingTempItemsList[i].GetItemDataId != 306) continue;
                    }
                    else if (KSManager.Instance.GetBackerPledge < uiCraftingTempItemsList[i].GetKickStarterPledge)
                        continue;
                }

                tempCraftingList.Add(uiCraftingTempItemsList[i]);
            }

            // Copies the filtered list back into the array, which then holds only the kept items
            // in their original order.
            uiCraftingTempItemsList = new ItemData[tempCraftingList.Count];
            for (var i = 0; i < tempCraftingList.Count; i++)
            {
                uiCraftingTempItemsList[i] = tempCraftingList[i];
            }

            // disable all buttons
            for (var i = 0; i < uiCraftingItemTypesBtns.Length; i++)
            {
                uiCraftingItemTypesBtns[i].SetActive(false);
            }

            // enable "all" button
            uiCraftingItemTypesBtns[0].SetActive(true);

            //check in the array if the type exists
            for (var i = 0; i < uiCraftingTempItemsList.Length; i++)
            {
                // Button j (j ≥ 1) stands for item type j - 1, and button 0 is "all". For example,
                // an item of type 3 turns on button 4. Buttons already active are skipped, so a
                // button stays on once any item matches it. Without that guard, a later item of
                // another type would switch it off again.
                for (var j = 0; j < 17; j++)
                {
                    // skip the "all" button
                    if (j != 0 && !uiCraftingItemTypesBtns[j].activeSelf)
                        uiCraftingItemTypesBtns[j].SetActive((int) uiCraftingTempItemsList[i].GetItemType ==
                                                             j - 1);
                }
            }

            // Every slot is hidden before setup, so slots past the new list length don't keep
            // items from a previously opened station.
            for (var i = 0; i < uiCraftingItems.Length; i++)
            {
                uiCraftingItems[i].name = "CraftingItem";
                uiCraftingItems[i].SetActive(false);
            }

            for (var i = 0; i < uiCraftingTempItemsList.Length; i++)
            {
                uiCraftingHandlers[i].SetupItem(uiCraftingTempItemsList[i]);
            }

            // The value 99 is the "all items" filter in CraftingSubMenuToggle.
            CraftingSubMenuToggle(99);
        }

        /// <summary>
        /// Shows only the slots whose item type equals subMenuId, or every filled slot when
        /// subMenuId is 99. It then sets the title to the prop name followed by the filter name in
        /// brackets. It reads the list and prop name left by CraftingUpdateItemList, so that method
        /// must have run first.
        /// </summary>
        public void CraftingSubMenuToggle(int subMenuId)
        {
            // All slots are hidden first, so switching filters never leaves slots from the
            // previous filter visible.
            for (var i = 0; i < uiCraftingItems.Length; i++)
            {
                uiCraftingItems[i].name = "CraftingItem";
                uiCraftingItems[i].SetActive(false);
            }

            if (subMenuId == 99)
            {
                // Only the first uiCraftingTempItemsList.Length slots are shown, because later
                // slots hold no item for this station.
                for (var i = 0; i < uiCraftingTempItemsList.Length; i++)
                {
                    uiCraftingItems[i].SetActive(true);
                }

                uiCraftingMenuText.text = uiCraftingPropName + " (" + Language_GetTextById("allItems") + ")";
                return;
            }

            for (var i = 0; i < uiCraftingTempItemsList.Length; i++)
            {
                // subMenuId is compared with the raw item type value, not with the button index
                // used in CraftingUpdateItemList (button index minus one).
                if ((int) uiCraftingTempItemsList[i].GetItemType == subMenuId)
                {
                    uiCraftingItems[i].SetActive(true);
                }
            }

            // The localization key is localizationItemTypeName plus the enum name of subMenuId. An
            // id with no matching ItemType member yields its number as text instead.
            uiCraftingMenuText.text = uiCraftingPropName + " (" +
                                      Language_GetTextById(localizationItemTypeName +
                                                           ((ItemType) subMenuId).ToString()) + ")";
        }

        /// <summary>
        /// Opens the requirement window for one recipe and rebuilds its description in this order:
        /// demo warning, skill requirement, item description, meal note. It then refreshes the
        /// required-items rows for a quantity of one and opens tutorial 9.
        /// </summary>
        public void CraftingShowDetails(ItemData item)
        {
            uiCraftingReqItemsWindow.SetActive(true);

            // The description is cleared first because every later step appends to it.
            uiCraftingItemDescription.text = "";
            if (IsGameDemo && item.GetDemoUnavailable)
            {
                uiCraftingItemDescription.text += "<color=red>" + Language_GetTextById("demoUnavailable") +
                                                  "</color>\n\n";
            }

            // Called in display mode, so it only appends the skill line here and its return value
            // is not needed.
            CraftingCheck_RequiredSkillLevel(item);

            uiCraftingItemDescription.text += Language_GetItemDescription(item.GetLocalizationNameId);

            if (item.IsMealTrigger)
            {
                uiCraftingItemDescription.text += "\n" + Language_GetTextById("mealTrigger");
            }

            // Check which required items we have
            CraftingCheck_RequiredItems(item, 1);

            TutorialSystem.Instance.OpenTutorial(9, true);
        }

        /// <summary>
        /// With checkOnly set, it returns whether the player's level in the required skill reaches
        /// the recipe's level. Otherwise it appends a colored "required skill" line to the crafting
        /// description. A required level of zero or less means no requirement and returns true. In
        /// display mode it returns true even when the player's level is too low.
        /// </summary>
        public bool CraftingCheck_RequiredSkillLevel(ItemData itemToCreate, bool checkOnly = false)
        {
            var reqLevel = itemToCreate.GetRequirementsToCraft.SkillLevelRequired;

            if (reqLevel > 0)
            {
                var reqSkill = (int) itemToCreate.GetRequirementsToCraft.SkillRequired;
                var mySkillLevel = GameManager.Instance.GetPlayerCharacterData.GetSkillListLevel[
                    reqSkill];
                // Example: a recipe needing level 3 when the player is at level 2 gives check =
                // false. That yields the featured color in display mode and false in check mode.
                var check = reqLevel <= mySkillLevel;

                if (!checkOnly)
                {
                    uiCraftingItemDescription.text += Language_GetTextById("requiredSkill") + ": ";
                    // The chat colors are opening color tags, which the closing </color> appended
                    // two lines below ends.
                    uiCraftingItemDescription.text +=
                        (check
                            ? GameManager.Instance.GetChatConfirmColor
                            : GameManager.Instance.GetChatFeaturedColor);
                    uiCraftingItemDescription.text += Language_GetTextById(uiSkillTxtName + reqSkill) + " [ " +
                                                      reqLevel + " ] </color>";
                    uiCraftingItemDescription.text += "\n\n";
                }
                else
                {
                    return check;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks each required item against the player's inventory plus all world storages, for
        /// totalQty crafts. With checkOnly it returns 0 at the first item that cannot be covered
        /// and 1 if all can. Without checkOnly it fills one UI row per requirement and always
        /// returns 1. It assumes the row arrays are at least as long as the recipe's requirement
        /// list.
        /// </summary>
        public int CraftingCheck_RequiredItems(ItemData itemToCreate, int totalQty, bool checkOnly = false)
        {
            // Rows are only reset in display mode, so check-only calls leave the open detail panel
            // untouched.
            if (!checkOnly)
            {
                // Disable crafting items to show
                for (var i = 0; i < uiCraftingReqItemsObj.Length; i++)
                {
                    uiCraftingReqItemsObj[i].gameObject.SetActive(false);
                }

                //disable crafting items to request (from Player's own storage)
                for (var i = 0; i < _uiCraftingReqItemsFromStorageIcon.Length; i++)
                {
                    _uiCraftingReqItemsFromStorageIcon[i].SetActive(false);
                }
            }

            var length = itemToCreate.GetRequirementsToCraft.RequiredItems.Length;
            for (var i = 0; i < length; i++)
            {
                var itemReq = itemToCreate.GetRequirementsToCraft.RequiredItems[i].TheItem;
                // The needed amount scales with the batch. For example, 2 per craft with totalQty
                // 3 asks for 6.
                var requestQty = itemToCreate.GetRequirementsToCraft.RequiredItems[i].Quantity * totalQty;
                var quantity = 0;

                var foundItems = GameManager.Instance.GetPlayerCharacterData.GetItemsInventory.FindAll(itemInInventory =>
                    itemReq.GetItemDataId == itemInInventory.GetItemDataId);
                var haveInPlayerStorage = false;
                var haveInWorldStorage = false;

                // One matching inventory entry contributes its stack quantity. With several
                // matching entries, the count of entries is used instead, so each entry counts as
                // one.
                if (foundItems.Count > 0)
                {
                    quantity = foundItems[0].GetQuantity;
                    if (foundItems.Count > 1)
                    {
                        quantity = foundItems.Count;
                    }

                    // This flag looks at the inventory alone, before storage amounts are added.
                    haveInPlayerStorage = quantity >= requestQty;
                }

                // check all storages created in the world
                var storeList = GameManager.Instance.GetSavedDataWorld.GetListOfStoragesCreated;
                // Storage amounts are added to the running inventory total, taking the first
                // matching entry in each storage. For example, needing 5 with 3 in the inventory
                // and 4 in one storage gives 7 and sets haveInWorldStorage. The flag is also set
                // when the inventory alone already covers the need and any storage holds the item.
                for (var j = 0; j < storeList.Count; j++)
                {
                    var itemFound =
                        storeList[j].GetStorageItemList.Find(w => itemReq.GetItemDataId == w.GetItemDataId);
                    if (itemFound != null)
                    {
                        quantity += itemFound.GetQuantity;
                        if (quantity >= requestQty)
                        {
                            haveInWorldStorage = true;
                        }
                    }
                }

                // A requirement counts as met if either flag is set. The first unmet requirement
                // ends the check-only pass with 0.
                if (checkOnly)
                {
                    if (!haveInPlayerStorage && !haveInWorldStorage)
                        return 0;
                }
                else
                {
                    //enable crafting items to request (from Player's own storage)
                    _uiCraftingReqItemsFromStorageIcon[i].SetActive(haveInWorldStorage);
                    // The storage icon follows haveInWorldStorage alone, while the row turns green
                    // when either source covers the need.
                    uiCraftingReqItemsObj[i].color = (haveInPlayerStorage || haveInWorldStorage)
                        ? Color.green
                        : Color.grey;
                    uiCraftingReqItemsObj[i].gameObject.SetActive(true);
                    uiCraftingReqItemsName[i].text = Language_GetItemName(itemReq.GetLocalizationNameId,
                        itemReq.IsSuperSeed);
                    // Shows the needed amount, followed by the combined inventory and storage
                    // total in brackets.
                    uiCraftingReqItemsQty[i].text =
                        requestQty.ToString() + " (" + quantity + ")";
                    uiCraftingReqItemsPic[i].sprite = itemReq.GetPicture;
                }
            }

            return 1;
        }

        public void CraftingCloseDetails()
        {
            uiCraftingReqItemsWindow.SetActive(false);
        }

        public void CraftingToggleWarningItemsReq(bool toggle)
        {
            uiCraftingItemWarning.SetActive(toggle);
        }

        /// <summary>
        /// Fills the crafting output window with the item and the total produced. The values are
        /// shown as the caller passes them and are not computed here.
        /// </summary>
        public void CraftingOutputSet(ItemData item, int outPutPerUnit, int qtyReal, int outputAmount)
        {
            // A zero output is treated as invalid. The window is neither opened nor updated in
            // that case.
            if (outputAmount == 0)
            {
                Debug.LogError("ERROR: wrong output for crafting item");
                return;
            }

            uiCraftingOutputWindow.SetActive(true);
            uiCraftingOutputImg.sprite = item.GetPicture;
            uiCraftingOutputName.text = Language_GetItemName(item.GetLocalizationNameId, item.IsSuperSeed);

            // The per-unit breakdown appears only when one craft yields more than one item. It
            // reads "qtyReal => outputAmount". Otherwise the field is hidden and its text cleared,
            // so no old breakdown remains.
            if (outPutPerUnit > 1)
            {
                uiCraftingOutputField.SetActive(true);

                uiCraftingOutputQtyReal.text = Language_GetTextById("eachCreationCanCreate") + ":\n " +
                                               outPutPerUnit + " " + Language_GetTextById("items") + " (" + qtyReal +
                                               " => " + outputAmount + ")";
            }
            else
            {
                uiCraftingOutputField.SetActive(false);
                uiCraftingOutputQtyReal.text = "";
            }

            uiCraftingOutputQtyTotal.text = outputAmount.ToString();
        }

        // **** Creation ****

        public void CreationMenuToggle(bool toggle)
        {
            // Sound plays only when opening, but the last tab is reopened and the region windows
            // refreshed on both open and close.
            uiCreationWindow.SetActive(toggle);
            if (toggle)
            {
                audioCreationMode.Play();
            }

            CreationSubMenuOpen(lastUiCreationMenuId);

            // These two windows are set from the same region test with opposite results, so
            // exactly one of them is active. The outside-property window shows only when the
            // region is CantBuild.
            uiCreationInsidePropertyWindow.SetActive(GameManager.Instance.GetCreationRegion !=
                                                     CreationRegion.CantBuild);
            uiCreationOutsidePropertyWindow.SetActive(GameManager.Instance.GetCreationRegion ==
                                                      CreationRegion.CantBuild);
        }

        /// <summary>
        /// Switches the creation menu to tab id: it disables every tab, then enables the chosen one
        /// and stores id for CreationMenuToggle. id must be a valid index into uiCreationDataList.
        /// </summary>
        public void CreationSubMenuOpen(int id)
        {
            for (var i = 0; i < uiCreationDataList.Length; i++)
            {
                uiCreationDataList[i].DisableMenu();
            }

            lastUiCreationMenuId = id;

            // The title key is "creationMenu_" plus the tab id, for example "creationMenu_2".
            uiCreationMenuText.text = Language_GetTextById("creationMenu_" + lastUiCreationMenuId);
            // The scroll view's content is pointed at the chosen tab's content, so scrolling moves
            // that tab's list.
            uiCreationScrollRect.content =
                uiCreationDataList[lastUiCreationMenuId].GetUiContentWindow.GetComponent<RectTransform>();

            uiCreationDataList[id].EnableMenu();
        }

        /// <summary>
        /// Rebuilds the creation detail text in this order: demo warning, region warning, coins,
        /// skills, animal/pet/vehicle housing, prop description and storage slots. It then fills
        /// the required-item rows from the player's inventory only. World storages are not counted
        /// here.
        /// </summary>
        public void CreationShowDetails(CreationData creationDetails)
        {
            uiCreationReqItemsWindow.SetActive(true);

            uiCreationItemDescription.text = "";
            if (IsGameDemo && creationDetails.IsDemoUnavailable)
            {
                uiCreationItemDescription.text += "<color=red>" + Language_GetTextById("demoUnavailable") + "</color>\n\n";
            }
            // A warning appears only when the prop's build region and the player's current region
            // are the opposite interior/exterior pair. The CantBuild region and any other mismatch
            // add nothing.
            if (creationDetails.GetBuildRegion == CreationRegion.ExteriorEnabled)
            {
                if (GameManager.Instance.GetCreationRegion == CreationRegion.InteriorEnabled)
                {
                    uiCreationItemDescription.text += "<color=red>" + Language_GetTextById("buildOnlyOutside") +
                                                      "</color>\n";
                }
            }
            else if (creationDetails.GetBuildRegion == CreationRegion.InteriorEnabled)
            {
                if (GameManager.Instance.GetCreationRegion == CreationRegion.ExteriorEnabled)
                {
                    uiCreationItemDescription.text += "<color=red>" + Language_GetTextById("buildOnlyInside") +
                                                      "</color>\n";
                }
            }

            // Required coins to proceed
            if (creationDetails.GetCoinsRequired > 0)
            {
                // Holds the player's coin count. The coin line turns the confirm color when the
                // cost is at most this value.
                var mySkillLevel = GameManager.Instance.GetPlayerCharacterData.GetCoins;
                uiCreationItemDescription.text += Language_GetTextById("requiredCoins") + ": ";
                uiCreationItemDescription.text +=
                    (creationDetails.GetCoinsRequired <= mySkillLevel
                        ? GameManager.Instance.GetChatConfirmColor
                        : GameManager.Instance.GetChatFeaturedColor);
                uiCreationItemDescription.text +=
                    "$" + creationDetails.GetCoinsRequired + " " + Language_GetTextById("coins") + "</color>\n";
            }

            // The "required skill" label is written once, and the skills follow on the same line
            // with no separator between them.
            if (creationDetails.GetSkillsRequired.Length != 0)
            {
                uiCreationItemDescription.text += Language_GetTextById("requiredSkill") + ": ";
            }

            for (var i = 0; i < creationDetails.GetSkillsRequired.Length; i++)
            {
                var requiredSkill = creationDetails.GetSkillsRequired[i];

                var mySkillLevel = GameManager.Instance.GetPlayerCharacterData.GetSkillListLevel[
                    (int) requiredSkill.Skill];
                uiCreationItemDescription.text +=
                    (requiredSkill.LevelReq <= mySkillLevel
                        ? GameManager.Instance.GetChatConfirmColor
                        : GameManager.Instance.GetChatFeaturedColor);
                uiCreationItemDescription.text += Language_GetTextById(uiSkillTxtName + ((int) requiredSkill.Skill)) +
                                                  " [ " + requiredSkill.LevelReq + " ] </color>";
                // The blank-line break is added only after the last skill, so it appears once and
                // only when skills exist.
                if (i == creationDetails.GetSkillsRequired.Length - 1)
                {
                    uiCreationItemDescription.text += "\n\n";
                }
            }

            #region animal available

            // Housing availability is shown only for props with no linked prop id (-1). A lookup
            // result of -1 means no free housing was found.
            if (creationDetails.GetPropIdLinked == -1 && creationDetails.GetAnimalData != null)
            {
                var animalIdToCheck = creationDetails.GetAnimalData.GetAnimalId;

                var available = GameManager.Instance.Animal_GetAvailablePropId(animalIdToCheck) != -1;
                uiCreationItemDescription.text +=
                    (available
                        ? GameManager.Instance.GetChatConfirmColor
                        : GameManager.Instance.GetChatFeaturedColor);
                // Animal ids map to housing text. Chick and chicken map to the coop. Calf, cow,
                // lamb and sheep map to the barn. Piglet and pig map to the pigsty. Any other
                // animal id gets only the color tag and the closing tag, with no text between
                // them.
                if (animalIdToCheck == AnimalIds.Chick || animalIdToCheck == AnimalIds.Chicken)
                {
                    if (available)
                    {
                        uiCreationItemDescription.text += Language_GetTextById("coopAvailable");
                    }
                    else
                    {
                        uiCreationItemDescription.text += Language_GetTextById("coopNotAvailable");
                    }
                }
                else if (animalIdToCheck == AnimalIds.Calf || animalIdToCheck == AnimalIds.Cow ||
                         animalIdToCheck == AnimalIds.Lamb || animalIdToCheck == AnimalIds.Sheep)
                {
                    if (available)
                    {
                        uiCreationItemDescription.text += Language_GetTextById("barnAvailable");
                    }
                    else
                    {
                        uiCreationItemDescription.text += Language_GetTextById("barnNotAvailable");
                    }
                }
                else if (animalIdToCheck == AnimalIds.Piglet || animalIdToCheck == AnimalIds.Pig)
                {
                    if (available)
                    {
                        uiCreationItemDescription.text += Language_GetTextById("pigstyAvailable");
                    }
                    else
                    {
                        uiCreationItemDescription.text += Language_GetTextById("pigstyNotAvailable");
                    }
                }

                uiCreationItemDescription.text += "</color>\n\n";
            }

            #endregion

            #region pet available

            // Same -1 rule as for animals, but every pet uses the same pet-house message.
            if (creationDetails.GetPropIdLinked == -1 && creationDetails.GetPetData != null)
            {
                var animalIdToCheck = creationDetails.GetPetData.GetPetId;

                var available = GameManager.Instance.Pet_GetAvailablePropId(animalIdToCheck) != -1;
                uiCreationItemDescription.text +=
                    (available
                        ? GameManager.Instance.GetChatConfirmColor
                        : GameManager.Instance.GetChatFeaturedColor);
                if (available)
                {
                    uiCreationItemDescription.text += Language_GetTextById("pet_houseAvailable");
                }
                else
                {
                    uiCreationItemDescription.text += Language_GetTextById("pet_houseNotAvailable");
                }

                uiCreationItemDescription.text += "</color>\n\n";
            }

            #endregion

            #region vehicle available

            // Same -1 rule, with a garage lookup by vehicle type. A Quadricycle is described as
            // needing the big garage, and every other type the small one.
            if (creationDetails.GetPropIdLinked == -1 && creationDetails.GetVehicleData != null)
            {
                var vehicleTypeToCheck = creationDetails.GetVehicleData.GetVehicleType;

                var available = GameManager.Instance.Vehicle_GetAvailableGaragePropId(vehicleTypeToCheck) != -1;
                uiCreationItemDescription.text +=
                    (available
                        ? GameManager.Instance.GetChatConfirmColor
                        : GameManager.Instance.GetChatFeaturedColor);
                if (available)
                {
                    if (vehicleTypeToCheck == VehicleType.Quadricycle)
                    {
                        uiCreationItemDescription.text += Language_GetTextById("bigGarageAvailable");
                    }
                    else
                    {
                        uiCreationItemDescription.text += Language_GetTextById("smallGarageAvailable");
                    }
                }
                else
                {
                    if (vehicleTypeToCheck == VehicleType.Quadricycle)
                    {
                        uiCreationItemDescription.text += Language_GetTextById("bigGarageNotAvailable");
                    }
                    else
                    {
                        uiCreationItemDescription.text += Language_GetTextById("smallGarageNotAvailable");
                    }
                }

                uiCreationItemDescription.text += "</color>\n\n";
            }

            #endregion


            // The prop's description follows the requirement lines. Props with storage add their
            // slot count after it, with no line break.
            uiCreationItemDescription.text += Language_GetCreationPropsDetails(creationDetails.GetName);
            if (creationDetails.GetStorageSpace > 0)
            {
                uiCreationItemDescription.text += "(" + creationDetails.GetStorageSpace + " slots)";
            }

            // Disable crafting items to show
            for (var i = 0; i < uiCreationReqItemsObj.Length; i++)
            {
                uiCreationReqItemsObj[i].gameObject.SetActive(false);
            }

            for (var i = 0; i < creationDetails.GetItemsRequired.Length; i++)
            {
                var itemReq = creationDetails.GetItemsRequired[i];
                // Only the first matching inventory entry is used. A requirement turns green when
                // that entry's quantity covers the needed amount.
                var foundItem = GameManager.Instance.GetPlayerCharacterData.GetItemsInventory.Find(itemInInventory =>
                    itemReq.TheItem.GetItemDataId == itemInInventory.GetItemDataId);
                if (foundItem != null)
                {
                    uiCreationReqItemsObj[i].color = foundItem.GetQuantity >= itemReq.Quantity
                        ? Color.green
                        : Color.grey;
                }
                else
                {
                    uiCreationReqItemsObj[i].color = Color.grey;
                }

                uiCreationReqItemsObj[i].gameObject.SetActive(true);
                uiCreationReqItemsName[i].text = Language_GetItemName(itemReq.TheItem.GetLocalizationNameId,
                    itemReq.TheItem.IsSuperSeed);
                if (foundItem != null)
                {
                    // Owned counts below 99 are shown exactly. At 99 or more the text shows
                    // "(+99)", and an item not found shows "(0)".
                    if (foundItem.GetQuantity < 99)
                    {
                        uiCreationReqItemsQty[i].text =
                            itemReq.Quantity + " (" + foundItem.GetQuantity + ")";
                    }
                    else
                    {
                        uiCreationReqItemsQty[i].text =
                            itemReq.Quantity + " " + "(+99)";
                    }
                }
                else
                {
                    uiCreationReqItemsQty[i].text =
                        itemReq.Quantity + " " + "(0)";
                }

                uiCreationReqItemsPic[i].sprite = itemReq.TheItem.GetPicture;
            }
        }

        public void CreationCloseDetails()
        {
            uiCreationReqItemsWindow.SetActive(false);
        }

        public void CreationRotateInstructionToggle(bool toggle)
        {
            _uiRotateInstruction.SetActive(toggle);
        }


        /// <summary>
        /// Updates a relationship entry, indexed by NPC id, for each NPC in the interacted list. It
        /// removes the cover and sets the level and name. Entries for NPCs not in the list are left
        /// as they are.
        /// </summary>
        private void RelationshipUpdate()
        {
            // update all the player relationships with NPCs
            for (var i = 0; i < GameManager.Instance.GetSavedDataWorld.GetNpcInteractedList.Count; i++)
            {
                var npc = GameManager.Instance.GetSavedDataWorld.GetNpcInteractedList[i];
                uiNpcRelationshipsList[(int) npc.GetNpcId].ToggleNpcCover(false);
                uiNpcRelationshipsList[(int) npc.GetNpcId].SetNpcInformation(npc.GetRelationshipLevel,
                    charactersNames[(int) npc.GetNpcId]);
            }
        }

        /// <summary>
        /// Opens the detail window for one NPC. Nothing happens while a tutorial is open or if the
        /// NPC is not in the saved interacted list, and in either case no sound plays.
        /// </summary>
        public void RelationshipSelect(int idCharacter)
        {
            // Don't show detail if tutorial is open 
            if (GameManager.Instance.IsAnyTutorialOpen)
                return;

            //check if the player has interacted with this character
            var npc = GameManager.Instance.GetSavedDataWorld.NpcGetFromListByIdType((CharacterIds) idCharacter);
            if (npc != null)
            {
                audioItemSelect.Play();
                var npcLogic = GameManager.Instance.NpcGetNpcLogicData(npc.GetNpcId);

                uiNpcDetailWindow.SetActive(true);
                uiNpcDetailName.text = charactersNames[idCharacter];
                uiNpcDetailRelPoints.text = npc.GetRelationshipLevel + "%";
                uiNpcDetailFavFood.sprite = GameManager.Instance.NpcGetNpcLogicData(npc.GetNpcId).GetFavoriteFood
                    .GetPicture;
                uiNpcDetailPicture.sprite = npcLogic.GetPicture;
                // The favorite food picture is tinted black at a relationship of 50 or less and
                // white above 50.
                uiNpcDetailFavFood.color = npc.GetRelationshipLevel > 50 ? Color.white : Color.black;

                //set the level text to the correct one
                if (npc.GetRelationshipLevel >= 25)
                {
                    uiNpcDetailDescription.text = Language_GetNpc(npc.GetNpcId, "sb_0");

                    if (npc.GetRelationshipLevel >= 50)
                    {
                        uiNpcDetailDescription.text += "\n" + Language_GetNpc(npc.GetNpcId, "sb_1");
                    }

                    if (npc.GetRelationshipLevel >= 75)
                    {
                        uiNpcDetailDescription.text += "\n" + Language_GetNpc(npc.GetNpcId, "sb_2");
                    }

                    if (npc.GetRelationshipLevel >= 95)
                    {
                        uiNpcDetailDescription.text += "\n" + Language_GetNpc(npc.GetNpcId, "sb_3");
                    }

                    // Codes in the combined text are replaced once, after all unlocked lines have
                    // been joined.
                    uiNpcDetailDescription.text =
                        GameManager.Instance.GetTextReplacedByCodes(false, uiNpcDetailDescription.text, "");
                }
                else
                {
                    uiNpcDetailDescription.text = Language_GetTextById("discoverMore");
                }
            }
        }

        public void RelationshipDetailClose()
        {
            uiNpcDetailWindow.SetActive(false);
        }

        // *** Messages ***

        public void MessagesUiReset()
        {
            // Hides the detail window and every message button. A button comes back only when
            // MessageUpdateUi is called with its index.
            uiMsgsDetailsWindow.SetActive(false);

            for (var i = 0; i < uiMsgsButtons.Length; i++)
            {
                uiMsgsButtons[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the message button at arrayOrder and passes the message and its saved state to the
        /// matching handler. arrayOrder must be a valid index into both arrays.
        /// </summary>
        public void MessageUpdateUi(int arrayOrder, MessageData msgData, MessageSaveData msgSaved)
        {
            uiMsgsButtons[arrayOrder].gameObject.SetActive(true);

            uiMsgsHandlers[arrayOrder].SetupMsgData(msgData, msgSaved);

            // The delete button of the shared details view is hidden each time any message slot is
            // filled.
            uiMsgsDetails.ButtonDelete.SetActive(false);
        }
    }
}
