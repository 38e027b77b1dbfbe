/*
 * Drives the player HUD's inventory filter, item repair and drop slider, skill panels, quest list
 * and quest detail window, pinned quest tracker, interaction icon and chat dialogue widgets. Most
 * methods take data from their callers or from GameManager, PlayerManager and ItemManager and
 * write it into UI elements, switching objects on or off, setting texts and playing sounds. Shared
 * fields tie them together: lastInvItemTypeSelected holds the inventory filter, lastSelectedQuest
 * holds the quest whose details are shown, and the active state of the pinned quest entries
 * decides which track button QuestReadPinedIcons shows. Quest texts are built by joining localized
 * strings, colour strings from GameManager and <br> tags, then passing the result through
 * GameManager.GetTextReplacedByCodes.
 */
using System;
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Characters;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public partial class PlayerHud : JokerBehaviour
    {
        #region INVENTORY
        /// <summary>
        /// Rebuilds the inventory grid for one filter. 99 means all items; any other value is an
        /// ItemType cast to int, and its button and image sit at that value plus one, because slot
        /// 0 is the all-items entry. For example, subMenuId 2 turns image 3 green and titles the
        /// menu with localizationItemTypeName plus the name of ItemType 2.
        /// </summary>
        public void InventorySelectSubMenu(int subMenuId)
        {
            lastInvItemTypeSelected = subMenuId;

            // Every filter button is disabled and uncoloured first. Below, only the all-items
            // button and the types that have at least one unequipped item are enabled again.
            for (int i = 0; i < uiInventorySubMenuImgs.Length; i++)
            {
                uiInventorySubMenuBtns[i].interactable = false;
                uiInventorySubMenuImgs[i].color = Color.white;
            }

            uiInventorySubMenuBtns[0].interactable = true;

            if (lastInvItemTypeSelected == 99)
            {
                uiInventorySubMenuImgs[0].color = Color.green;
                uiInventorySubMenuTitle.text = Language_GetTextById("allItems");
            }

            else
            {
                uiInventorySubMenuImgs[lastInvItemTypeSelected + 1].color = Color.green;
                uiInventorySubMenuTitle.text = Language_GetTextById(localizationItemTypeName + ((ItemType)lastInvItemTypeSelected).ToString());
            }

            // The grid and the quick-slot borders are cleared before the item loop, so slots whose
            // item is no longer owned do not keep stale icons.
            InventoryItemsReset();

            // Bag capacity passed here is the bag's slot count plus temporaryMinInvSlots.
            InventorySetBagLevel(temporaryPlayerData.GetNumberOfItemsInsideBag,
                temporaryPlayerData.GetItemSlotsByBag + temporaryMinInvSlots);

            for (int i = 0; i < uiQuickSlotsBorder.Length; i++)
            {
                uiQuickSlotsBorder[i].color = uiQuickBarNoItemColor;
            }

            for (int i = 0; i < temporaryPlayerData.GetItemsInventory.Count; i++)
            {
                var itemSave = temporaryPlayerData.GetItemsInventory[i];
                var item = ItemManager.Instance.GetItemDataById(itemSave.GetItemDataId);
                // A missing item definition ends the whole method, so items after it in the list
                // are neither drawn nor placed in quick slots.
                if (item == null)
                {
                    Debug.LogError($"PlayerHud: ERROR reading id {i}, item is null in GameManager");
                    return;
                }

                if (!itemSave.IsEquippedInBody)
                {
                    uiInventorySubMenuBtns[(int)item.GetItemType + 1].interactable = true;
                }

                // Items worn on the body are drawn whatever the filter is; other items are drawn
                // only when they match the filter or the filter is 99.
                if (lastInvItemTypeSelected == 99 || (int)item.GetItemType == lastInvItemTypeSelected ||
                    itemSave.IsEquippedInBody)
                {
                    InventoryUpdateItemUi(i, itemSave, item);
                }

                //player owns and item and the item is on a quick slot, add it to the hud
                if (itemSave.GetQuickSlot != -1)
                {
                    UpdateQuickItemSlot(itemSave.GetQuickSlot, item, itemSave.GetQuantity, itemSave.GetResistanceLeft);
                }
            }
        }

        public void InventorySubMenuSetName(int subMenuId)
        {
        }


        #endregion

        #region INVENTORY_ACTIONS
        /// <summary>
        /// Repairs the item currently open in the details window. If no item is selected, the
        /// window is closed instead.
        /// </summary>
        public void RepairItem()
        {
            if (lastSavedItemSelected == null)
            {
                uiItemDetailsWindow.SetActive(false);
                Debug.Log(
                    "ERROR: item NOT found to repair!");
                return;
            }

            // The unique id is kept before the repair call, so the same item can be found again
            // after the inventory changes.
            lastUniqueItemIdSelected = lastSavedItemSelected.GetUniqueSystemId;

            // The repair button, hammer sound and closing of the detail buttons happen only when
            // GameManager reports that the repair succeeded.
            if (GameManager.Instance.InventoryRepairItem(lastSavedItemSelected))
            {
                _uiInventoryRepairBtn.SetActive(false);
                _audioHammerRepair.Play();
                CloseButtonsFromItemDetails(false);
            }
        }

        /// <summary>
        /// Shows the drop quantity slider with the given range and starts it at 1. The range is set
        /// before the value, so the value is checked against the new bounds.
        /// </summary>
        private void Inventory_SetDropSlider(int min, int max)
        {
            _uiInventoryDropSlider.minValue = min;
            _uiInventoryDropSlider.maxValue = max;
            _uiInventoryDropSlider.value = 1;

            _uiInventoryQtyDropSel.gameObject.SetActive(true);
            _uiInventoryDropSlider.gameObject.SetActive(true);
            Inventory_SliderDropUpdate();
        }

        /// <summary>
        /// Copies the slider value into the quantity label; it is called whenever the slider moves
        /// and once when the slider opens.
        /// </summary>
        public void Inventory_SliderDropUpdate()
        {
            _uiInventoryQtyDropSel.text = _uiInventoryDropSlider.value.ToString();
        }
        #endregion

        #region SKILLS
        /// <summary>
        /// For each skill, lights stars 0 to level minus one and refreshes that skill's progress
        /// through SkillSelect.
        /// </summary>
        public void UpdateSkillList(CharacterData playerData)
        {
            for (int i = 0; i < playerData.GetSkillListLevel.Length; i++)
            {
                for (int j = 0; j < playerData.GetSkillListLevel[i]; j++)
                {
                    uiSkillsData.skillHandlers[i].StarUnlock(j);
                }

                // also update details and icons
                SkillSelect(i);
            }

            // SkillSelect turns the detail panels on for every skill, so they are hidden only
            // after the loop. Moving this earlier would leave them visible.
            uiSkillDetailsTop.SetActive(false);
            uiSkillDetailsDescr.SetActive(false);
        }

        /// <summary>
        /// Opens the skill detail panels and fills that skill's progress text and bar from the
        /// player's current XP and the XP needed for the next level. For example, 30 of 120 XP
        /// shows "30 / 120" and a bar fill of 0.25.
        /// </summary>
        public void SkillSelect(int skillId)
        {
            uiSkillDetailsTop.SetActive(true);
            uiSkillDetailsDescr.SetActive(true);

            float curXp = GameManager.Instance.GetPlayerCharacterData.GetSkillListXp[skillId];
            float nextXp = GameManager.Instance.GetPlayerCharacterData.GetSkillXpPointsToNextLevel((SkillType)skillId);
            uiSkillsData.skillXpProgress[skillId].text = curXp.ToString() + " / " + nextXp.ToString();
            uiSkillsData.skillXpBars[skillId].fillAmount = curXp / nextXp;

            uiSkillsData.skillDetailLevel.text = Language_GetTextById(uiSkillTxtName + skillId.ToString());
            uiSkillsData.skillDetailDescription.text =
                Language_GetSkills(uiSkillTxtDescr + skillId.ToString());
        }

        /// <summary>
        /// Shows the level of one star out of five and lists the texts for indexes 0 to starId
        /// under keys built from skill id, star id and index. For example, skill 3, star 2 joins
        /// skill3_2_0, skill3_2_1 and skill3_2_2 with &lt;br&gt;.
        /// </summary>
        public void SkillStarSelect(int skillId, int starId)
        {
            uiSkillDetailsTop.SetActive(true);
            uiSkillDetailsDescr.SetActive(true);

            // shows the Level of reseach to player
            uiSkillsData.skillDetailLevel.text =  Language_GetTextById("level") + " " + (starId + 1).ToString() + " / 5";

            // clear the old text, as we need to get all previously learned techs
            uiSkillsData.skillDetailDescription.text = "";

            // The first entry has no <br> before it, so the list does not start with an empty
            // line.
            for (int i = 0; i < starId + 1; i++)
            {
                uiSkillsData.skillDetailDescription.text += ((i == 0 ? "" : "<br>") + Language_GetSkills("skill" + skillId.ToString() + "_" + starId.ToString() + "_" + i.ToString()));
            }
        }
        #endregion

        #region QUEST_GENERAL_UI
        /// <summary>
        /// Hides the details window and every quest entry before the list is filled again through
        /// QuestUpdateUi.
        /// </summary>
        public void QuestItemsReset()
        {
            uiQuestDetailsWindow.SetActive(false);
            for (int i = 0; i < uiQuestItems.Length; i++)
            {
                uiQuestItems[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills one quest entry and then selects it, so after a refill the last quest passed in is
        /// the one shown in the details window.
        /// </summary>
        public void QuestUpdateUi(int arrayOrder, QuestData questToUpdate, int phase, int timesFinished, int daysLeft)
        {
            uiQuestItems[arrayOrder].gameObject.SetActive(true);
            uiQuestHandlers[arrayOrder].SetupQuestData(questToUpdate, phase, timesFinished, daysLeft);

            uiQuestDetailsWindow.SetActive(true);
            QuestSelect(questToUpdate, phase, timesFinished, daysLeft);
        }

        /// <summary>
        /// Moves gamepad focus to a quest entry; with mouse input nothing happens.
        /// </summary>
        public void QuestFocusUi(int arrayOrder)
        {
            if(GamepadPlatformSetter.UsingGamepad)
            {
                UiGamePadHelper.Instance.SetFocus(uiQuestItems[arrayOrder].gameObject);
            }
        }

        /// <summary>
        /// Fills the quest details window for one quest and phase, then refreshes the track
        /// buttons. A phase of -1 on an open quest shows only its title and how many times it was
        /// solved for its NPC. A phase of 0 or more rebuilds the description and reward texts.
        /// </summary>
        public void QuestSelect(QuestData questDetails, int phaseId, int timesFinished, int daysLeft)
        {
            // The field is assigned before the null check, so a null quest also clears the current
            // selection.
            lastSelectedQuest = questDetails;
            if (lastSelectedQuest == null)
            {
                Debug.LogError($"ERROR: quest NOT found to select!");
                return;
            }

            // check if it's a multiphase quest or a single openQuest
            if (lastSelectedQuest.GetQuestType == QuestType.OpenQuest && phaseId == -1)
            {
                uiQuestDetailsData.TxtQuestName.text = Language_GetQuestName(lastSelectedQuest.GetQuestNameCode + "title");
                uiQuestDetailsData.TxtQuestName.text = GameManager.Instance.GetTextReplacedByCodes(true, uiQuestDetailsData.TxtQuestName.text, GameManager.Instance.GetChatAnswerColor);

                uiQuestDetailsData.TxtDescription.text = Language_GetTextById("openQuest_solved") + " ";
                string textNpcName = GameManager.Instance.GetNpcNameCodeByCharacterId(questDetails.GetCharacterId);
                uiQuestDetailsData.TxtDescription.text += GameManager.Instance.GetTextReplacedByCodes(true, textNpcName, GameManager.Instance.GetChatAnswerColor);
                // Produces, for example, "<solved text> <NPC name>: 3" for a quest finished three
                // times.
                uiQuestDetailsData.TxtDescription.text += ": " + timesFinished.ToString();
            }

            // or if it's a multi-phase
            else
            {
                uiQuestDetailsData.TxtQuestName.text = Language_GetQuestName(lastSelectedQuest.GetQuestNameCode + phaseId.ToString());
                uiQuestDetailsData.TxtQuestName.text = GameManager.Instance.GetTextReplacedByCodes(true, uiQuestDetailsData.TxtQuestName.text, GameManager.Instance.GetChatAnswerColor);
            }

            // show description and rewards
            if (phaseId >= 0)
            {
                // Description text is built by prepending, so later phases end up above earlier
                // ones. For phaseId 2 on a multi-phase quest, the final order is: required items,
                // phase 2 description, phase 1 name and description, phase 0 name and description.
                uiQuestDetailsData.TxtDescription.text = "";
                uiQuestDetailsData.TxtReward.text = "";

                // Only phases 0 to phaseId are visited; the break below stops at the first phase
                // after the current one.
                for (int i = 0; i < questDetails.GetQuestPhases.Length; i++)
                {
                    // we don't need to show rest of unlocked phases
                    if (i > phaseId)
                    {
                        break;
                    }

                    // undated with reward phase        
                    if (i == phaseId)
                    {
                        // updated with reward text
                        var curPhase = lastSelectedQuest.GetQuestPhases[i];

                        // Each reward part is added only when its amount is positive, and a ", "
                        // separator is added only when text already exists. This gives output such
                        // as "+50 XP (reputation), $20 coins".
                        if(curPhase.GetReward.XpGeneral > 0)
                        {
                            uiQuestDetailsData.TxtReward.text = "+" + curPhase.GetReward.XpGeneral.ToString() + " XP (" + Language_GetTextById("reputation") + ")";
                        }

                        if(curPhase.GetReward.SkillXpQty > 0)
                        {
                            if (!String.IsNullOrEmpty(uiQuestDetailsData.TxtReward.text))
                            {
                                uiQuestDetailsData.TxtReward.text += ", ";
                            }
                            uiQuestDetailsData.TxtReward.text += "+" + curPhase.GetReward.SkillXpQty.ToString() + " XP (" + Language_GetTextById(uiSkillTxtName + ((int)curPhase.GetReward.SkillXpType).ToString()) + ")";
                        }

                        if(curPhase.GetReward.RelPointsQty > 0)
                        {
                            if (!String.IsNullOrEmpty(uiQuestDetailsData.TxtReward.text))
                            {
                                uiQuestDetailsData.TxtReward.text += ", ";
                            }
                            uiQuestDetailsData.TxtReward.text += "+" + curPhase.GetReward.RelPointsQty.ToString() + " " + Language_GetTextById("relationship") + " (" + charactersNames[(int)curPhase.GetReward.NpcRelPoints] + ")";
                        }

                        // Coins come either from the fixed amount or, when MakeCoinsFromItems is
                        // set, from ItemManager's reward value of the items this phase asks to be
                        // delivered.
                        if (curPhase.GetReward.CoinsReward > 0 && curPhase.GetReward.MakeCoinsFromItems == false)
                        {
                            if (!String.IsNullOrEmpty(uiQuestDetailsData.TxtReward.text))
                            {
                                uiQuestDetailsData.TxtReward.text += ", ";
                            }
                            uiQuestDetailsData.TxtReward.text += "$" + curPhase.GetReward.CoinsReward.ToString() + " " + Language_GetTextById("coins");
                        }
                        else if (curPhase.GetReward.MakeCoinsFromItems)
                        {
                            if (!String.IsNullOrEmpty(uiQuestDetailsData.TxtReward.text))
                            {
                                uiQuestDetailsData.TxtReward.text += ", ";
                            }
                            uiQuestDetailsData.TxtReward.text += "$" + ItemManager.Instance.GetRewardValueOfGivenItems(curPhase.GetNpcAsTarget.ItemsToDeliver).ToString() + " " + Language_GetTextById("coins");
                        }

                        for (int j = 0; j < curPhase.GetReward.ItemsToReward.Length; j++)
                        {
                            if (!String.IsNullOrEmpty(uiQuestDetailsData.TxtReward.text))
                            {
                                uiQuestDetailsData.TxtReward.text += ", ";
                            }

                            ItemDataQuantity itemToReward = curPhase.GetReward.ItemsToReward[j];

                            uiQuestDetailsData.TxtReward.text += "+" + itemToReward.Quantity + " " + Language_GetItemName(itemToReward.TheItem.GetLocalizationNameId, itemToReward.TheItem.IsSuperSeed);
                        }
                    }

                    // if the player can't finish quest because it's missing items in the inventory
                    if(questDetails.CantCompleteYet && questDetails.GetPhaseToShowDebugMsg == i)
                    {
                        uiQuestDetailsData.TxtDescription.text = "<b>" + Language_GetTextById("cantCompleteQuestYet") + "</b><br><br>" + uiQuestDetailsData.TxtDescription.text;
                    }

                    // write the first line, which describes the quest goal
                    if (questDetails.GetQuestType == QuestType.OpenQuest)
                    {
                        // only open quest has description on the same line as quest name
                        if (i == phaseId)
                        {
                            uiQuestDetailsData.TxtDescription.text = Language_GetQuestDescription(lastSelectedQuest.GetQuestNameCode + i.ToString()) + "<br><br>" + uiQuestDetailsData.TxtDescription.text;
                            uiQuestDetailsData.TxtDescription.text = GameManager.Instance.GetTextReplacedByCodes(true, uiQuestDetailsData.TxtDescription.text, GameManager.Instance.GetChatAnswerColor);
                        }
                    }
                    else if (i > 0)
                    {
                        if (i == phaseId)
                        {
                            uiQuestDetailsData.TxtDescription.text = Language_GetQuestDescription(lastSelectedQuest.GetQuestNameCode + i.ToString()) + "<br><br>" + uiQuestDetailsData.TxtDescription.text;
                            uiQuestDetailsData.TxtDescription.text = GameManager.Instance.GetTextReplacedByCodes(true, uiQuestDetailsData.TxtDescription.text, GameManager.Instance.GetChatAnswerColor);
                        }
                        else
                        {
                            uiQuestDetailsData.TxtDescription.text = Language_GetQuestName(lastSelectedQuest.GetQuestNameCode + i.ToString()) + "<br>" + Language_GetQuestDescription(lastSelectedQuest.GetQuestNameCode + i.ToString()) + "<br><br>" + uiQuestDetailsData.TxtDescription.text;
                            uiQuestDetailsData.TxtDescription.text = GameManager.Instance.GetTextReplacedByCodes(true, uiQuestDetailsData.TxtDescription.text, GameManager.Instance.GetChatDisabledColor);
                        }
                    }
                    else
                    {
                        // Phase 0 of a multi-phase quest is assigned rather than prepended, so it
                        // replaces any text built so far.
                        uiQuestDetailsData.TxtDescription.text = Language_GetQuestName(lastSelectedQuest.GetQuestNameCode + i.ToString()) + "<br>" + Language_GetQuestDescription(lastSelectedQuest.GetQuestNameCode + i.ToString());
                        uiQuestDetailsData.TxtDescription.text = GameManager.Instance.GetTextReplacedByCodes(false, uiQuestDetailsData.TxtDescription.text, GameManager.Instance.GetChatDisabledColor);
                    }

                    // this shows the list of items to give (from current phase)
                    if (questDetails.GetQuestPhases[i].GetNpcAsTarget.ShouldDeliverItems && i == phaseId)
                    {
                        var strBuilder = Language_GetTextById("itemsRequired") + ": " + GameManager.Instance.GetChatFeaturedColor;
                        for (int j = 0; j < questDetails.GetQuestPhases[i].GetNpcAsTarget.ItemsToDeliver.Length; j++)
                        {
                            ItemDataQuantity itemToShow = questDetails.GetQuestPhases[i].GetNpcAsTarget.ItemsToDeliver[j];
                            var textItemToShow = itemToShow.Quantity.ToString() + "x " + Language_GetItemName(itemToShow.TheItem.GetLocalizationNameId, itemToShow.TheItem.IsSuperSeed);
                            if (j == 0)
                            {
                                strBuilder += textItemToShow;
                            }
                            else
                            {
                                strBuilder += ", " + textItemToShow;
                            }
                        }
                        strBuilder += "</color><br>";

                        // time left to deliver items
                        if (questDetails.GetQuestType == QuestType.OpenQuest)
                        {
                            strBuilder += Language_GetTextById("daysLeft") + ": " + GameManager.Instance.GetChatFeaturedColor + daysLeft.ToString() + "</color><br><br>";
                        }

                        uiQuestDetailsData.TxtDescription.text = strBuilder + uiQuestDetailsData.TxtDescription.text;
                    }
                }

            }

            // The window is shown and the track buttons are refreshed for both the title-only path
            // and the full path.
            uiQuestDetailsWindow.SetActive(true);

            audioItemSelect.Play();
            QuestReadPinedIcons();
        }

        /// <summary>
        /// Shows the quest popup with a completed, new or updated title and the matching sound,
        /// then closes it after 4.9 seconds.
        /// </summary>
        public void ShowQuestMsgUi(string questName, bool isNewQuest, bool questCompleted)
        {
            uiQuestMsgShow.SetActive(true);
            uiQuestMsgName.text = questName;
            uiQuestMsgName.text = GameManager.Instance.GetTextReplacedByCodes(true, uiQuestMsgName.text, GameManager.Instance.GetChatAnswerColor);

            if (questCompleted)
            {
                uiQuestMsgTitle.text = Language_GetTextById("questCompleted");
                audioQuestComplete.Play();
            }
            else
            {
                uiQuestMsgTitle.text = isNewQuest ? Language_GetTextById("newQuest") : Language_GetTextById("questUpdated");
                audioNewQuest.Play();
            }

            // Gambiarra 2020 - para não dar erro de espelhamento
            Invoke(nameof(QuestFixBugUiOn), 0.2f);

            Invoke(nameof(CloseQuestMsgUi), 4.9f);
        }
        // Gambiarra 2020 - para não dar erro de espelhamento
        private void QuestFixBugUiOn()
        {
            uiQuestPinedParent.gameObject.SetActive(false);
            Invoke(nameof(QuestFixBugUiOff), 1f);
        }
        // Gambiarra 2020 - para não dar erro de espelhamento
        private void QuestFixBugUiOff()
        {
            uiQuestPinedParent.gameObject.SetActive(true);
        }
        private void CloseQuestMsgUi()
        {
            uiQuestMsgShow.SetActive(false);
        }

        /// <summary>
        /// Same popup as ShowQuestMsgUi with the failed title and sound, but without hiding the
        /// pinned list for a moment.
        /// </summary>
        public void ShowQuestFailedMsgUi(string questName)
        {
            uiQuestMsgShow.SetActive(true);
            uiQuestMsgName.text = questName;
            uiQuestMsgName.text = GameManager.Instance.GetTextReplacedByCodes(true, uiQuestMsgName.text, GameManager.Instance.GetChatAnswerColor);

            uiQuestMsgTitle.text = Language_GetTextById("questFailed");
            audioQuestFailed.Play();

            Invoke(nameof(CloseQuestMsgUi), 4.9f);
        }

        #endregion

        #region QUEST_PINED
        /// <summary>
        /// disable all quests pined tracking
        /// </summary>
        public void QuestPinedDisableAll()
        {
            // After every pinned entry is hidden, QuestReadPinedIcons will find no match and show
            // the "not tracked" button for the selected quest.
            for (int i = 0; i < uiQuestPinedList.Length; i++)
            {
                uiQuestPinedList[i].gameObject.SetActive(false);
            }
            QuestReadPinedIcons();
        }

        /// <summary>
        /// Updates pined quest containing the last quest selected (or clicked ptn)
        /// </summary>
        public void QuestPinedSet(int arrayId, QuestData questDetails, int phase, int daysLeft)
        {
            // Only the current phase can produce text; earlier phases are skipped, and the loop
            // stops at the current phase in every case. If the phase neither delivers nor collects
            // items, the text stays empty.
            var txtItemsRequired = "";

            // show the items required (not when returning it in the multi phase, now, there is a flag at quest)
            for (int i = 0; i < questDetails.GetQuestPhases.Length; i++)
            {
                if (i > phase)
                {
                    break;
                }

                // waiting to deliver items
                if (questDetails.GetQuestPhases[i].GetNpcAsTarget.ShouldDeliverItems && i == phase)
                {
                    // Delivery phases list the items to hand over, plus days left for open quests.
                    txtItemsRequired = Quest_ShowRequiredItemsOnScreen(questDetails.GetQuestPhases[i].GetNpcAsTarget.ItemsToDeliver);
                    txtItemsRequired += "</color>";
                    
                    if (questDetails.GetQuestType == QuestType.OpenQuest)
                    {
                        txtItemsRequired += Language_GetTextById("daysLeft") + ": " + GameManager.Instance.GetChatFeaturedColor + daysLeft.ToString() + "</color>";
                    }

                    break;
                }
                // waiting to collect items
                else if (questDetails.CheckCompletePhaseByItemCollect && i == phase)
                {
                    if (questDetails.GetQuestPhases[i].GetCompleteWhenInInventory.ItemsFromCreationData != null)
                    {
                        txtItemsRequired += Quest_ShowRequiredItemsOnScreen(
                            questDetails.GetQuestPhases[i].GetCompleteWhenInInventory.ItemsFromCreationData
                                .GetItemsRequired);
                        txtItemsRequired += "</color>";
                    }

                    if (questDetails.GetQuestPhases[i].GetCompleteWhenInInventory.NormalItemsFromInventory.Length != 0)
                    {
                        txtItemsRequired += Quest_ShowRequiredItemsOnScreen(
                            questDetails.GetQuestPhases[i].GetCompleteWhenInInventory.NormalItemsFromInventory);
                        txtItemsRequired += "</color>";
                    }

                    break;
                }
            }

            // set the details of pined quests
            uiQuestPinedList[arrayId].SetQuestDetails(questDetails.GetQuestId,
                Language_GetQuestName(questDetails.GetQuestNameCode + "title"),
                Language_GetQuestName(questDetails.GetQuestNameCode + phase.ToString()),
                txtItemsRequired);
            // The entry is switched on before QuestReadPinedIcons runs, because that check only
            // matches active entries.
            uiQuestPinedList[arrayId].gameObject.SetActive(true);
            QuestReadPinedIcons();
        }

        /// <summary>
        /// Builds one line per item, "3 x Name&lt;br&gt;", each starting with a colour string. The
        /// confirm colour is used when the player holds at least the required quantity and the
        /// featured colour otherwise. For example, needing 3 while holding 5 gives the confirm
        /// colour, while holding 2 gives the featured colour. An empty list returns an empty
        /// string.
        /// </summary>
        private string Quest_ShowRequiredItemsOnScreen(IReadOnlyList<ItemDataQuantity> items)
        {
            string strRequiredItemList = "";
            for (int j = 0; j < items.Count; j++)
            {
                ItemDataQuantity itemFromList = items[j];

                var txtItem = itemFromList.Quantity.ToString() + " x " + Language_GetItemName(itemFromList.TheItem.GetLocalizationNameId, itemFromList.TheItem.IsSuperSeed) + "<br>";

                string colorItem;

                if (GameManager.Instance.GetPlayerCharacterData.GetSavedItemQuantityByItemId(itemFromList.TheItem.GetItemDataId) >= itemFromList.Quantity)
                {
                    colorItem = GameManager.Instance.GetChatConfirmColor; // player has enough of this item, color it green
                }
                else
                {
                    colorItem = GameManager.Instance.GetChatFeaturedColor; // color it orange as the player is missing this item about to deliver
                }

                strRequiredItemList += colorItem + txtItem;
            }

            return strRequiredItemList;
        }

        /// <summary>
        /// Enables or disable the track button from details window, depending if the last quest selected is currently tracked or not
        /// </summary>
        private void QuestReadPinedIcons()
        {
            // With no quest selected, both track buttons keep their current state.
            if (lastSelectedQuest == null)
            {
                return;
            }

            // Both buttons are hidden first, so exactly one of them is visible when the method
            // ends.
            uiQuestPinedBtnActive.SetActive(false);
            uiQuestPinedBtnNotActive.SetActive(false);

            // A quest counts as tracked only if an active pinned entry carries its id. Null slots
            // in the array are skipped.
            for (int i = 0; i < uiQuestPinedList.Length; i++)
            {
                if(uiQuestPinedList[i] == null)
                {
                    continue;
                }
                if (uiQuestPinedList[i].gameObject.activeSelf && uiQuestPinedList[i].GetQuestId == lastSelectedQuest.GetQuestId)
                {
                    uiQuestPinedBtnActive.SetActive(true);
                    return; // found the selected quest, no need to keep looking for it
                }
            }

            uiQuestPinedBtnNotActive.SetActive(true);
        }
        #endregion

        #region QUEST_OPTIONS
        /// <summary>
        /// Toggle true to show completed quests in the tab
        /// </summary>
        public void QuestToggleCompletedQuests()
        {
            // Flips between listing active and completed quests and tells GameManager. The reward
            // label and text are hidden while completed quests are listed.
            uiQuestShowCompletedToggle = !uiQuestShowCompletedToggle;
            GameManager.Instance.Quest_ToggleCompletedQuests(uiQuestShowCompletedToggle);
            QuestUpdateTextsToggle();

            uiQuestDetailsData.RewardLabel.SetActive(!uiQuestShowCompletedToggle);
            uiQuestDetailsData.RewardText.SetActive(!uiQuestShowCompletedToggle);

            QuestReadPinedIcons(); // needs to check, when changing between quest states, that the player won't track a quest anymore
        }

        private void QuestUpdateTextsToggle()
        {
            // While completed quests are listed, the button offers to hide them and the list title
            // turns red; otherwise it offers to show them and the title is white.
            uiQuestToggleCompleteText.text = uiQuestShowCompletedToggle ? Language_GetTextById("hideCompletedQuests") : Language_GetTextById("showCompletedQuests");
            uiQuestTitleQuestsText.text = uiQuestShowCompletedToggle ? Language_GetTextById("completedQuests") : Language_GetTextById("activeQuests");
            uiQuestTitleQuestsImg.color = uiQuestShowCompletedToggle ? Color.red : Color.white;
        }
        #endregion

        #region QUEST_OPEN
        public void QuestAcceptanceWindowToggle(bool toggle)
        {
            _uiOpenQuestWindowAcceptance.SetActive(toggle);
        }
        #endregion

        #region BUTTONS_MANAGEMENT

        /// <summary>
        /// this is an animated window that shows on screen when player can interact with item or NPC
        /// </summary>
        public void IconInteractReposition(Vector3 targetPosition)
        {
            uiInteractWindow.SetActive(true);
            // Only x and y of the target are used; z is forced to 0.
            uiIconPosition.position = new Vector3(targetPosition.x, targetPosition.y, 0);
        }

        public void IconRebaseReposition(Vector3 targetPosition)
        {
            uiInteractWindow.SetActive(true);
            // The rebase icon is switched on here but not switched off by IconInteractReposition,
            // so it stays until InteractIconDisable runs.
            _uiRebaseIcon.SetActive(true);
            uiIconPosition.position = new Vector3(targetPosition.x, targetPosition.y, 0);
        }


        public void InteractIconDisable()
        {
            uiInteractWindow.SetActive(false);
            _uiRebaseIcon.SetActive(false);
        }
        #endregion

        #region CHAT_SYSTEM
        public void ChatWindowToggle(bool toggle)
        {
            uiChatWindow.SetActive(toggle);
        }
        public void ChatNpcWindowToggle(bool toggle)
        {
            uiChatNpcWindow.SetActive(toggle);
        }

        /// <summary>
        /// With toggle false the window is hidden and answers is not read. With toggle true,
        /// answers must have no more entries than there are option slots, because each answer is
        /// written to the slot with the same index.
        /// </summary>
        public void ChatAnswersWindowToggle(bool toggle, string[] answers)
        {
            if (!toggle)
            {
                uiChatAnswerWindow.SetActive(false);
                return;
            }

            // hide all options at first
            for (int i = 0; i < uiChatAnswersOptions.Length; i++)
            {
                uiChatAnswersOptionsBtn[i].SetActive(false);
            }

            // show only the options being used
            for (int i = 0; i < answers.Length; i++)
            {
                uiChatAnswersOptionsBtn[i].SetActive(true);
                uiChatAnswersOptions[i].text = answers[i];
            }
            uiChatAnswerWindow.SetActive(true);
        }

        public void ChatRelationshipBonusToggle(bool toggle, int bonus = 0)
        {
            // The window is switched off and back on around the text update, so its OnEnable runs
            // again for each new bonus.
            if (toggle)
            {
                uiChatRelationshipWindow.SetActive(false);

                // Positive bonuses get a "+" prefix and green text; zero and negative values are
                // shown as is, in white.
                if (bonus > 0)
                {
                    uiChatRelationshipTxt.text = "+" + bonus.ToString();
                    uiChatRelationshipTxt.color = Color.green;
                }
                else
                {
                    uiChatRelationshipTxt.text = bonus.ToString();
                    uiChatRelationshipTxt.color = Color.white;
                }

                uiChatRelationshipWindow.SetActive(true);
            }
            else
            {
                uiChatRelationshipWindow.SetActive(false);
            }
        }

        public void ChatNpcCharacterName(CharacterIds characterId, Sprite npcAvatar)
        {
            // The player's name comes from the saved character data and the avatar is hidden; NPC
            // names come from charactersNames, indexed by the character id's enum value.
            if (characterId == CharacterIds.Player)
            {
                uiChatCharacterName.text = PlayerManager.Instance.GetSavedDataPlayer.GetCharacterData.GetCharacterName;
                uiChatNpcAvatar.SetActive(false);
            }
            else
            {
                uiChatCharacterName.text = charactersNames[(int)characterId];
                // The NPC avatar is shown only when a sprite is given.
                uiChatNpcAvatar.SetActive(npcAvatar != null);
                uiChatNpcAvatarImg.sprite = npcAvatar;
            }
        }

        public void ChatSetText(string textChat)
        {
            // The typing sound plays on every call, including repeated lines from the same
            // speaker.
            uiChatText.text = textChat;
            audioDialogueType.Play();
        }

        public void ChatContinueButtonToggle(bool toggle)
        {
            uiChatContinueButton.SetActive(toggle);
        }


        private void ChatOptionsWindowToggle(bool toggle)
        {
            uiChatOptionsWindow.SetActive(toggle);
        }
        /// <summary>
        /// Closes the options window before handing the action to GameManager.
        /// </summary>
        public void ChatOptions_SetChat()
        {
            ChatOptionsWindowToggle(false);
            GameManager.Instance.ChatOptions_SetChat();
        }
        #endregion
    }
}
