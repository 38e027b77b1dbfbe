/*
 * Runs the player's inventory actions and the quest flow for the game manager. Consuming an item
 * first checks that the player needs it, then applies its effects, spawns any item it leaves
 * behind, removes it from the inventory, and refreshes the HUD. Wearing, deleting, repairing and
 * space checks all work on `playerCharacterData` and keep the body and hands graphics in step with
 * it. For quests, `Quest_ActivateQuest` either relays to `QuestManager` online or calls
 * `Quest_Prepare`, which fills the shared `temp*` quest fields. `Quest_Run`, the chat code,
 * `Quest_FinishPhase` and `Quest_Failed` then read and clear those fields, so `Quest_Prepare` must
 * run before `Quest_Run`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.Achievements;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager : JokerBehaviour
    {
        #region Inventory   

        /// <summary>
        /// Returns false when the item is refused, for example when the player is not hungry, not
        /// thirsty, not hurt or not sick, or when a treasure map finds no place. A refused item
        /// stays in the inventory. Otherwise it returns true once the item is removed. An item that
        /// matches none of the type branches skips the effects and goes straight to retrieval and
        /// removal.
        /// </summary>
        public bool InventoryConsumeItem(ItemSaveData itemSaved)
        {
            // Reads the static item definition, which holds powers, flags and graphics, while
            // `itemSaved` holds the per-instance unique id and quantity.
            ItemData itemRef = ItemManager.Instance.GetItemDataById(itemSaved.GetItemDataId);
            int itemUniqueId = itemSaved.GetUniqueSystemId;
            // Captured before `RemoveItem` so that `InventoryRemoveItemEquipped` can still clear
            // the hand graphic after the saved entry is gone.
            int itemGraphicsOnCharacter = itemRef.GetCharacterGraphicId;

            // Food path. `GetBasePower` feeds the Hungry buffer. `GetBasePowerExtra` goes to
            // health when the item does not restore energy, and to Tired when it does, so one
            // value serves two purposes.
            if (itemRef.GetItemType == ItemType.Food && itemRef.IsConsumable)
            {
                // check if the character really needs it before eating...
                if (playerCharacterData.GetBuffersList[(int)PlayerBuffs.Hungry] <= 5f)
                {
                    playerHud.GetAudioItemCantUse.Play();
                    localPlayerController.ShowUi3dMessage(Language_GetTextById("charMsg_notHungry"));
                    UpdateInventoryHud();
                    return false;
                }

                playerCharacterData.UpdateBufferStat(PlayerBuffs.Hungry, itemRef.GetBasePower);
                if (itemRef.GetBasePowerExtra > 0 && !itemRef.CanRestoreEnergy)
                {
                    PlayerUpdateHealth(itemRef.GetBasePowerExtra);
                    VfxSystem.Instance.CallVFx(5, localPlayerController.transform.position, Quaternion.identity);
                }
                // The eating animation plays only while in the Playing state; in any other state
                // only the eating sound plays.
                if (gameState == GameState.Playing) { playerCharacterHandler.SetCharacterInteraction(CharacterInteraction.Eating, 0, null, itemRef.GetCharacterGraphicId); }
                else { playerCharacterHandler.GetAudioEating.Play(); }
                playerHud.UiMessage_ShowAny(Language_GetTextById("youFeelLessHungry"));

                // This test runs after the hunger update, so it uses the value after the meal. If
                // the value is now below 10 and the item is flagged as a meal trigger, WellFed is
                // raised by 90.
                if (playerCharacterData.GetBuffersList[(int)PlayerBuffs.Hungry] < 10f && itemRef.IsMealTrigger)
                {
                    playerCharacterData.UpdateBufferStat(PlayerBuffs.WellFed, 90f);
                }
                // Curing sends -100 to Poisoned, which is the same amount the sickness medicine
                // below uses.
                if (itemRef.GetCanCureSickness) { playerCharacterData.UpdateBufferStat(PlayerBuffs.Poisoned, -100); }
                if (itemRef.CanRestoreEnergy) { playerCharacterData.UpdateBufferStat(PlayerBuffs.Tired, itemRef.GetBasePowerExtra); }

                
                PlayerCheckBuffsIcons();
            }
            else if (itemRef.GetItemType == ItemType.Drink && itemRef.IsConsumable)
            {
                // Drinks that restore energy skip the thirst check, so they can be drunk even when
                // Thirsty is at or below 5.
                if (!itemRef.CanRestoreEnergy && playerCharacterData.GetBuffersList[(int)PlayerBuffs.Thirsty] <= 5f)
                {
                    playerHud.GetAudioItemCantUse.Play();
                    localPlayerController.ShowUi3dMessage(Language_GetTextById("charMsg_notThirsty"));
                    UpdateInventoryHud();
                    return false;
                }

                playerCharacterData.UpdateBufferStat(PlayerBuffs.Thirsty, itemRef.GetBasePower);
                if (itemRef.CanRestoreEnergy)
                {
                    playerCharacterData.UpdateBufferStat(PlayerBuffs.Tired, itemRef.GetBasePowerExtra);
                }
                // Only the item whose data id is 153 also heals, and it uses the absolute value of
                // its extra power, so a negative value still raises health.
                if (itemRef.GetItemDataId == 153)
                {
                    PlayerUpdateHealth(Mathf.Abs(itemRef.GetBasePowerExtra));
                    VfxSystem.Instance.CallVFx(5, localPlayerController.transform.position, Quaternion.identity);
                }

                if (gameState == GameState.Playing) { playerCharacterHandler.SetCharacterInteraction(CharacterInteraction.Drinking, 0, null, itemRef.GetCharacterGraphicId); }
                else { playerCharacterHandler.GetAudioDrinking.Play(); }
                playerHud.UiMessage_ShowAny(Language_GetTextById("youFeelLessThirsty"));
                PlayerCheckBuffsIcons();
            }
            else if (itemRef.GetItemType == ItemType.Medicine && itemRef.IsConsumable)
            {
                // Medicine has two modes. Without the cure flag it heals by `GetBasePower`. With
                // it, it only clears Poisoned and never heals.
                if (!itemRef.GetCanCureSickness)
                {
                    // Refuses only when current health equals max health exactly. Any gap, for
                    // example 99 out of 100, lets the item be used.
                    if (Mathf.Abs(playerCharacterData.GetMaxHealth - playerCharacterData.GetCurrentHealth) <= 0)
                    {
                        playerHud.GetAudioItemCantUse.Play();
                        localPlayerController.ShowUi3dMessage(Language_GetTextById("charMsg_notHurt"));
                        UpdateInventoryHud();
                        return false;
                    }

                    playerCharacterData.UpdateHealth(itemRef.GetBasePower);
                }
                else
                {
                    // check if the character is sick...
                    if (playerCharacterData.GetBuffersList[(int)PlayerBuffs.Poisoned] <= 1)
                    {
                        playerHud.GetAudioItemCantUse.Play();
                        localPlayerController.ShowUi3dMessage(Language_GetTextById("charMsg_notSick"));
                        UpdateInventoryHud();
                        return false;
                    }

                    playerCharacterData.UpdateBufferStat(PlayerBuffs.Poisoned, -100);
                }

                // Medicine reuses the drinking animation and the drinking sound.
                if (gameState == GameState.Playing) { playerCharacterHandler.SetCharacterInteraction(CharacterInteraction.Drinking, 0, null, itemRef.GetCharacterGraphicId); }
                else { playerCharacterHandler.GetAudioDrinking.Play(); }

                PlayerCheckBuffsIcons();
            }
            else if(itemRef.IsMapTreasure)
            {
                bool hasTreasureActive = _treasurePlaceManager.ActivateRandomTreasurePlace();
                if (!hasTreasureActive) 
                {
                    // A non-master client in multiplayer waits for the master client's feedback.
                    // The state change and menu toggle happen here, and the map stays in the
                    // inventory.
                    if (IsMultiplayer && !IsMasterClient)
                    {
                        // waiting for answer from master client
                        SetGameState(GameState.Online_WaitingTreasureFeedback);
                        playerHud.PlayerMenusToggle(2);
                    }

                    return false; 
                }
            }

            // If the item leaves something behind, that item is spawned at the player's position
            // with quantity 1 and its own base resistance.
            if (itemRef.GetItemToRetrieve != null) 
            {
                CreateItemInScene(itemRef.GetItemToRetrieve, localPlayerController.transform.position, 1, false, itemRef.GetItemToRetrieve.GetBaseResistance);
            }
            // `RemoveItem` returns -1 when the unique id is not found. It returns 1 when the entry
            // was equipped, and only then is the hands slot cleared.
            int result = playerCharacterData.RemoveItem(itemUniqueId);
            if (result == -1) { Debug.LogError("GameManager: ERROR: item NOT FOUND to use"); }
            else if(result == 1) // 1 to remove from body
            {
                InventoryRemoveItemEquipped(itemRef.GetItemType, itemUniqueId, itemGraphicsOnCharacter);
            }

            // The use-time coroutine starts only in the Playing state. HUD and stats are refreshed
            // in every state.
            if (gameState == GameState.Playing) { StartCoroutine(PlayerExecutingAction(itemRef.GetUseTime)); }
            UpdateInventoryHud();
            UpdateMyStats();
            return true;
        }

        /// <summary>
        /// With `equip` true the item is worn and any other worn item of the same type is released.
        /// With `equip` false it is taken off. Bags also change how many slots the inventory has.
        /// </summary>
        public void InventoryWearItemToggle(ItemSaveData itemSaved, bool equip)
        {
            // Asking to equip an item that is already worn is rejected before anything changes.
            if (itemSaved.IsEquippedInBody && equip)
            {
                Debug.LogError("GameManager: ERROR: Already wearing item!");
                return;
            }

            ItemData itemRef = ItemManager.Instance.GetItemDataById(itemSaved.GetItemDataId);

            // A bag cannot be removed while the bag holds more items than the base slots. For
            // example, with 10 base slots and 12 items the removal is refused.
            if (itemRef.GetItemType == ItemType.Bag && !equip)
            {
                if (GetPlayerCharacterData.GetNumberOfItemsInsideBag > inventoryMinSlots)
                {
                    playerHud.GetAudioItemCantUse.Play();
                    return;
                }
            }
            if (itemRef.GetItemType == ItemType.Bag && equip)
            {
                // A new bag is refused when its capacity plus the base slots is less than the
                // items already held. For example, base power 5 plus 10 base slots is 15, which is
                // below 16 items, so it is refused.
                if ((itemRef.GetBasePower + inventoryMinSlots) < GetPlayerCharacterData.GetNumberOfItemsInsideBag)
                {
                    playerHud.GetAudioItemCantUse.Play();
                    return;
                }
            }

            // UN-EQUIP other wearing items
            if (equip) 
            {
                // Only one worn item per type is allowed. The old item's flag is cleared directly,
                // without removing its graphic here.
                ItemSaveData currentWearingItem = GetPlayerCharacterData.GetWearingItemByType(itemRef.GetItemType);
                if(currentWearingItem != null)
                {
                   if(currentWearingItem.GetUniqueSystemId != itemSaved.GetUniqueSystemId)
                   {
                        // only un-equip the other item if they are different
                        currentWearingItem.SetEquippedBody = false;
                   }
                }
            }

            // The bag flag and the base power rounded to an int are passed, so the saved data can
            // set the slot count when a bag is worn.
            bool success = playerCharacterData.SetWearingItem(itemSaved.GetUniqueSystemId, equip, (itemRef.GetItemType == ItemType.Bag), 
                                                                                                 (int)Mathf.Round(itemRef.GetBasePower));
            if (!success)
            {
                Debug.LogError("GameManager: ERROR: item not found to wear/un-wear!");
            }
            else
            {
                // Only one bag of a stack can be worn. For example, with quantity 3, two are added
                // back as a new entry and this entry is set to 1.
                if (itemRef.GetItemType == ItemType.Bag && itemSaved.GetQuantity > 1)
                {
                    InventoryAddItem(itemRef, itemSaved.GetQuantity - 1, itemRef.GetBaseResistance);
                    itemSaved.SetQuantity = 1;
                }

                // A character graphic id of -1 or lower means the item has no visual on the
                // character, so only the data changes.
                if (itemRef.GetCharacterGraphicId > -1)
                {
                    if (equip) { playerCharacterHandler.ItemSetEquipped(itemRef.GetItemType, itemRef.GetCharacterGraphicId, false, itemRef.GetAudioClip, true); }
                    else { playerCharacterHandler.ItemRemoveEquipped(itemRef.GetItemType, itemRef.GetCharacterGraphicId); }
                }
            }

            // Runs even when `SetWearingItem` fails, so health accessories and the HUD are always
            // re-evaluated.
            PlayerUpdateIfUsingAccessoryForHealth();
            UpdateInventoryHud();
        }
        
        /// <summary>
        /// Deletes `qty` units of a saved item. It refuses while the item is worn on the body. An
        /// item held in the hands can still be deleted, and the hands slot is then cleared through
        /// `InventoryRemoveItemEquipped`.
        /// </summary>
        public void InventoryDeleteItem(ItemSaveData itemSaved, int qty)
        {
            ItemData itemRef = ItemManager.Instance.GetItemDataById(itemSaved.GetItemDataId);
            if (itemRef != null && itemSaved.IsEquippedInBody)
            {
                Debug.LogError("GameManager: ERROR: You are wearing this item, cant delete!");
                return;
            }

            Debug.Log("Removing item: " + itemSaved.GetUniqueSystemId + ", qty: " + qty);
            int itemUniqueId = itemSaved.GetUniqueSystemId;
            // The `false` argument and `qty` are passed to `RemoveItem`, while
            // `InventoryConsumeItem` relies on its defaults.
            int result = playerCharacterData.RemoveItem(itemUniqueId, false, qty);
            if (result == -1) { Debug.LogError("GameManager: ERROR: item NOT FOUND to use"); }
            else if(result == 1) // 1 to remove from body
            {
                InventoryRemoveItemEquipped(itemRef.GetItemType, itemUniqueId, itemRef.GetCharacterGraphicId);
            }

            UpdateInventoryHud();
        }

        /// <summary>
        /// Does nothing unless this unique id is the item currently held in the hands. The hand
        /// visuals are removed only when the item has a graphic id of 0 or more, but the hands slot
        /// is reset to -1 in either case.
        /// </summary>
        private void InventoryRemoveItemEquipped(ItemType iType, int itemUniqueId, int itemGraphicsOnCharacter)
        {
            if (playerCharacterData.GetItemUniqIdEquippedOnHands != itemUniqueId)
            {
                return;
            }

            if (itemGraphicsOnCharacter >= 0)
            {
                playerCharacterHandler.ItemRemoveEquipped(iType, itemGraphicsOnCharacter);
                localPlayerController.ItemRemoveEquippedOnHands();
            }
            playerCharacterData.SetItemEquippedOnHands(-1);

            PlayerUpdateIfUsingAccessoryForHealth();
        }
        /// <summary>
        /// Unlike `InventoryRemoveItemEquipped`, this clears the hands and the type's graphic
        /// without checking which item is held. The graphic id defaults to -1.
        /// </summary>
        private void InventoryRemoveAnyItemEquipped(ItemType iType, int itemGraphicsOnCharacter = -1)
        {
            playerCharacterHandler.ItemRemoveEquipped(iType, itemGraphicsOnCharacter);
            localPlayerController.ItemRemoveEquippedOnHands();
            playerCharacterData.SetItemEquippedOnHands(-1);

            PlayerUpdateIfUsingAccessoryForHealth();
        }

        /// <summary>
        /// There is free room while the bag count is below the bag slots plus the base slots. For
        /// example, 8 bag slots plus 10 base slots means 17 items still fits.
        /// </summary>
        public bool InventoryCheckIfThereIsSpace(ItemData itemRef)
        {
            if (playerCharacterData.GetNumberOfItemsInsideBag < playerCharacterData.GetItemSlotsByBag + inventoryMinSlots)
            {
                return true;
            }
            else
            {
                // When the bag is full, items that turn straight into coins are still accepted.
                if (itemRef.GiveCoinsAndConsume) { return true; }

                bool hasSpace = false;
                bool itemIsStackable = false;
                // When full, the item only fits by stacking. The first entry with the same data id
                // decides, and the result is true only if the item is stackable.
                for (int i = 0; i < playerCharacterData.GetItemsInventory.Count; i++)
                {
                    ItemSaveData itemSaved = playerCharacterData.GetItemsInventory[i];
                    if (itemRef.GetItemDataId == itemSaved.GetItemDataId)
                    {
                        hasSpace = true;
                        itemIsStackable = itemRef.IsStackable;
                        break;
                    }
                }
                if (!hasSpace || !itemIsStackable) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Deletes by item data id rather than unique id, using the first saved entry that
        /// `GetSavedItemByItemId` returns. It returns false when there is no such entry or, without
        /// `forceMaxQty`, when the quantity is too small.
        /// </summary>
        public bool InventoryTryDeleteItem(int itemId, int qty = 1, bool forceMaxQty = false)
        {
            ItemData itemRef = ItemManager.Instance.GetItemDataById(itemId);
            ItemSaveData itemSavedAux = playerCharacterData.GetSavedItemByItemId(itemId);
            if (itemSavedAux != null)
            {
                // A worn item is taken off the body with the type-wide removal, which passes
                // graphic id -1.
                if (itemSavedAux.IsEquippedInBody) { InventoryRemoveAnyItemEquipped(itemSavedAux.GetItemType); }
            }
            else { return false; }
            ItemSaveData itemToDelete = itemSavedAux;

            // If the same entry is held in the hands, the hand graphic is cleared, as in
            // `InventoryRemoveItemEquipped`.
            if (playerCharacterData.GetItemUniqIdEquippedOnHands == itemToDelete.GetUniqueSystemId)
            {
                if (itemRef.GetCharacterGraphicId >= 0)
                {
                    playerCharacterHandler.ItemRemoveEquipped(itemRef.GetItemType, itemRef.GetCharacterGraphicId);
                    localPlayerController.ItemRemoveEquippedOnHands();
                }
                playerCharacterData.SetItemEquippedOnHands(-1);
            }

            // With `forceMaxQty` the request is clamped to the quantity held. For example, asking
            // for 3 while holding 2 removes 2 and returns true.
            if (itemToDelete.GetQuantity < qty)
            {
                if (forceMaxQty)
                {
                    qty = itemToDelete.GetQuantity;
                }
                else
                {
                    return false;
                }
            }
            playerCharacterData.RemoveItem(itemToDelete.GetUniqueSystemId, false, qty);
            UpdateInventoryHud();
            return true;
        }

        /// <summary>
        /// Only tools and weapons can be repaired, and watering tools are excluded. The item must
        /// also be below its base resistance and the inventory must hold a repair item. Each
        /// successful repair uses up one point of the repair item.
        /// </summary>
        public bool InventoryRepairItem(ItemSaveData itemSaved)
        {
            ItemData itemRef = ItemManager.Instance.GetItemDataById(itemSaved.GetItemDataId);
            if (itemRef.GetItemType != ItemType.Tool && itemRef.GetItemType != ItemType.Weapon)
            {
                playerHud.GetAudioItemCantUse.Play();
                return false;
            }
            if (itemRef.CanWaterPlants)
            {
                playerHud.GetAudioItemCantUse.Play();
                return false;
            }

            if(itemSaved.GetResistanceLeft >= itemRef.GetBaseResistance)
            {
                playerHud.GetAudioItemCantUse.Play();
                return false;
            }

            List<ItemData> itemsAsRepairable = ItemManager.Instance.GetAllItemsAsRepairable();
            // The target's unique id is passed so the repair item is looked up apart from the item
            // being repaired.
            ItemSaveData itemSavedRepairs = playerCharacterData.GetItemThatCanRepair(itemsAsRepairable, itemSaved.GetUniqueSystemId);
            if (itemSavedRepairs == null)
            {
                playerHud.GetAudioItemCantUse.Play();
                return false;
            }

            ItemData itemRefForRepairs = ItemManager.Instance.GetItemDataById(itemSavedRepairs.GetItemDataId);
            // Takes one point of resistance from the repair item. When it reaches 0 or less, one
            // unit is deleted through `InventoryDeleteItem`.
            itemSavedRepairs.ChangeResistance(-1.0f * 1, itemRefForRepairs.GetBaseResistance);
            if(itemSavedRepairs.GetResistanceLeft <= 0) { InventoryDeleteItem(itemSavedRepairs, 1); }

            // Adds 1000 resistance in one step, with the base resistance passed as the second
            // argument.
            itemSaved.ChangeResistance(1.0f * 1000, itemRef.GetBaseResistance);

            UpdateInventoryHud();
            return true;
        }

        /// <summary>
        /// Counts worn items as well. `InventoryCheckIfItHasItemNoWearing` below ignores worn ones.
        /// </summary>
        public bool InventoryCheckIfItHasItem(ItemData item)
        {
            return playerCharacterData.GetSavedItemByItemId(item.GetItemDataId) != null;
        }
        public bool InventoryCheckIfItHasItemNoWearing(ItemData item)
        {
            return playerCharacterData.GetSavedItemByItemIdNotWearing(item.GetItemDataId) != null;
        }

        #endregion
        
        #region Quests

        /// <summary>
        /// Every trigger must match a saved quest that is either completed or at least at the
        /// trigger's minimum phase. A trigger with no saved quest adds nothing to the count. For
        /// example, two triggers with only one saved match give 1 &lt; 2, which is false. An empty
        /// trigger array gives 0 &gt;= 0, which is true.
        /// </summary>
        public bool Quest_CheckIfQuestsAreFinished(QuestTriggerData[] questsTriggers)
        {
            int questTriggersCompleted = 0;
            for (int i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                for (int j = 0; j < questsTriggers.Length; j++)
                {
                    QuestSaveData quest = GetSavedDataWorld.GetQuestsList[i];
                    if (quest.GetQuestId == questsTriggers[j].QuestDataRequired.GetQuestId)
                    {
                        // found quest
                        if (!quest.IsCompleted && quest.GetPhaseRunning < questsTriggers[j].MinimumPhaseRequired)
                        { return false; }
                        else { questTriggersCompleted++; }
                    }
                }
            }

            return questTriggersCompleted >= questsTriggers.Length;
        }

        /// <summary>
        /// Uses the first saved entry with this id. A quest that was never added counts as not
        /// completed.
        /// </summary>
        public bool Quest_CheckIfHasQuestCompleted(int questId)
        {
            for (int i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                QuestSaveData quest = GetSavedDataWorld.GetQuestsList[i];
                if (quest.GetQuestId == questId) { return quest.IsCompleted; }
            }
            return false;
        }

        public bool Quest_CheckIfHasQuestAdded(int questId)
        {
            for (int i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                QuestSaveData quest = GetSavedDataWorld.GetQuestsList[i];
                if (quest.GetQuestId == questId) { return true; }
            }
            return false;
        }

        /// <summary>
        /// Only the first matching saved entry is checked. The loop stops there when the phase is
        /// too low.
        /// </summary>
        public bool Quest_CheckIfPhaseReached(QuestData questToCheck, int phaseToCheck)
        {
            for (int i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                QuestSaveData quest = GetSavedDataWorld.GetQuestsList[i];
                if (quest.GetQuestId == questToCheck.GetQuestId) 
                { 
                    if(quest.GetPhaseRunning >= phaseToCheck) { return true; }
                    else { break; }
                }
            }
            return false;
        }

        /// <summary>
        /// Offline, or online for the local player's own id, this prepares and runs the quest
        /// locally. Online with `castOnline`, it only sends the request, enters a waiting state and
        /// returns early, skipping the prop removal and chat icon reset below.
        /// </summary>
        public void Quest_ActivateQuest(int playerId, int questIdReference, int questPhaseId, int propOwnedId, bool askItemsForQuest = false, bool lockNpcToWaitForAction = false, bool completeWhenTalkToNpc = false, bool talkNpcAndComplete = false, bool castOnline = false)
        {
            QuestData questRef = QuestManager.Instance.GetQuestBasedOnId(questIdReference);

            // sending invite for friends first?
            if (IsMultiplayer && castOnline)
            {
                SetGameState(GameState.Online_WaitingQuestFeedback);

                // When every option flag is false the quest is sent as an open quest. Otherwise
                // all the flags are forwarded with the other-quests call.
                if (!askItemsForQuest && !lockNpcToWaitForAction && !completeWhenTalkToNpc && !talkNpcAndComplete)
                {
                    QuestManager.Instance.Online_ActivateOpenQuest(questIdReference, questPhaseId, propOwnedId);
                } else
                {
                    QuestManager.Instance.Online_ActivateOtherQuests(questIdReference, questPhaseId, propOwnedId, askItemsForQuest, lockNpcToWaitForAction, completeWhenTalkToNpc, talkNpcAndComplete);
                }
                return;
            }
            else
            {
                if (!IsMultiplayer || playerId == Online_MyPlayerId) // local player is activating - in some cases, the sub-quest won't show in the online screen
                {
                    Quest_Prepare(questRef, questPhaseId, askItemsForQuest, lockNpcToWaitForAction, completeWhenTalkToNpc, talkNpcAndComplete);
                    
                    PhasePrefabsCreation prefabPhaseActive = questRef.GetPrefabsByPhase(questPhaseId);
                    if (prefabPhaseActive != null)
                    {
                        // Phase props are spawned only offline or by the master client, so clients
                        // do not create them a second time.
                        if (!IsMultiplayer || IsMasterClient)
                        {
                            Transform spawnPoint = QuestManager.Instance.GetPrefabsSpawnPoints(prefabPhaseActive.GetPosIdForSideQuest);
                            StartCoroutine(CreationSpawnProp(prefabPhaseActive.GetPropIdToCreate, spawnPoint.position, spawnPoint.rotation, -1, true, true));
                        }
                    }

                }
               
            }

            // is there any prop that should disappear? like face for disguise
            if (propOwnedId > -1)
            {
                RemoveOwnedPropFromScene(propOwnedId);
            }

            ChatIconSet(0);
        }
        
        /// <summary>
        /// Copies the phase settings into the shared `temp*` fields that `Quest_Run`, the chat code
        /// and `Quest_FinishPhase` read. It also resets the step counter and switches to the
        /// RunningQuest state.
        /// </summary>
        private void Quest_Prepare(QuestData quest, int phaseToCheck, bool askItemsForQuest, bool lockNpcToWaitForAction, bool completeWhenTalkToNpc, bool talkNpcAndComplete)
        {
            Debug.Log("GameManager: Quest activated: " + quest.name + ", phase " + phaseToCheck);
            ChatIconSet(0);

            SetGameState(GameState.RunningQuest);
            CursorToggle(true, false);
            questStepsInteraction = 0;

            tempQuestData = quest;
            tempQuestPhase = phaseToCheck;
            // The interaction count comes from the phase at index `phaseToCheck`, so the phase
            // must exist in `GetQuestPhases`.
            tempQuestNrOfInteractions = quest.GetQuestPhases[phaseToCheck].GetNumberOfInteraction();
            tempOnChatFromQuest = false;
            tempAskingItemsForQuest = askItemsForQuest;
            tempItemsForQuestFound = false;
            tempLockNpcForChatInQuest = lockNpcToWaitForAction;
            tempCompletePhaseAfterFinishChat = completeWhenTalkToNpc;
            tempTalkNpcAndComplete = talkNpcAndComplete;

            playerHud.QuestAcceptanceWindowToggle(false);

            // Talk-and-complete phases finish at once and never start `Quest_Run`.
            if (tempTalkNpcAndComplete)
            {
                Quest_FinishPhase(tempQuestData.GetQuestId, tempQuestPhase, true);
            }
            else
            {
                StartCoroutine(Quest_Run());
            }
        }

        /// <summary>
        /// Called when a quest prop finishes its custom move. It sets the flag that `Quest_Run`
        /// polls.
        /// </summary>
        private void Quest_OnQuestCustomMoveFinished()
        {
           questWaitingCustomMove = true;
        }

        /// <summary>
        /// Runs one step of the current phase, with `questStepsInteraction` as the step index. It
        /// spawns the step's prop and waits for it, removes the phase items, then hands off to the
        /// NPC chat or reads the player's line. Only the player-only branch, and steps past the
        /// chat phases, reach the counter increment at the end.
        /// </summary>
        private IEnumerator Quest_Run()
        {
            Debug.Log("GameManager: ================== Quest Run...");
            // Waits one physics step before resetting the chat and custom-move flags, so the new
            // step starts on a fresh frame.
            yield return new WaitForFixedUpdate();

            questHasCustomMove = false;
            questWaitingCustomMove = false;
            chatWaitingToContinue = false;
            _tempOpenQuestTempAnswer = false;
            playerHud.ChatAnswersWindowToggle(false, null);
            playerHud.ChatContinueButtonToggle(false);
            playerHud.ChatRelationshipBonusToggle(false, 0);

            playerCharacterHandler.SetChatThinking();
            QuestDataPhase questCurrentPhase = tempQuestData.GetQuestPhases[tempQuestPhase];

            // creating prefab or item 
            if (questStepsInteraction < questCurrentPhase.GetQuestPhasePrefab.Length)
            {
                questHasCustomMove = true;
                CreateQuestProp(questCurrentPhase.GetQuestPhasePrefab[questStepsInteraction], Vector3.zero, Quaternion.identity);
            }

            // The loop ends only once `Quest_OnQuestCustomMoveFinished` sets
            // `questWaitingCustomMove`.
            if (questHasCustomMove) { while (!questWaitingCustomMove) { yield return CoroutineShortWait; } }

            // remove items
            for (int i = 0; i < questCurrentPhase.GetItemsToRemoveWhenPhaseComplete.Length; i++)
            {
                ItemData itemRef = questCurrentPhase.GetItemsToRemoveWhenPhaseComplete[i].TheItem;
                int qty = questCurrentPhase.GetItemsToRemoveWhenPhaseComplete[i].Quantity;
                // `forceMaxQty` is true, so a smaller stack is removed whole instead of refusing
                // the deletion.
                InventoryTryDeleteItem(itemRef.GetItemDataId, qty, true);
            }

            // Cleared so that the check after the chat shows whether the read loaded any more
            // text.
            chatTextLoaded = "";
            chatLetterLoaded = "";

            // read chat only
            if (questCurrentPhase.GetOnlyPlayerWillSpeak)
            {
                if (questCurrentPhase.GetChatPhases.Length > 1) { Debug.LogError("GameManager: ERROR: when the quest chat is about the player speaking, there should be only ONE chatPhase. Ignoring the rest of the chat phases for now."); }

                // In player-only phases the step index selects a text code from the first chat
                // phase. Once it passes the last code, nothing is read.
                if (questStepsInteraction < questCurrentPhase.GetChatPhases[0].GetNpcTextCodes.Length)
                {
                    yield return StartCoroutine(ChatExecuteRead(CharacterIds.PlayerCharacter, questCurrentPhase.GetChatPhases[0].GetNpcTextCodes[questStepsInteraction]));
                }
            }
            else
            {
                // When the quest asks for items, the NPC chat is restarted with its
                // asking-for-items dialogue and this coroutine stops. The chat code takes over
                // from there.
                if (tempAskingItemsForQuest)
                {
                    // when the script is only asking for items..., check if the player has the items
                    CharacterIds npcTarget = questCurrentPhase.GetNpcAsTarget.NpcId;

                    // re-set the npcs chat to ask about the items
                    StartCoroutine(ChatStartWithNpc(npcTarget, questCurrentPhase.GetNpcAsTarget.ChatAskingForItems, true, npcManager.GetNpcController(npcTarget)));
                    yield break;
                }
                else
                {
                    if (questStepsInteraction < questCurrentPhase.GetChatPhases.Length)
                    {
                        tempOnChatFromQuest = true;
                        CharacterIds talkingCharacterId = questCurrentPhase.GetNpcAsTarget.NpcId;
                        // The target's id must be an NPC. A player or player-parents target logs
                        // an error and stops the step.
                        if (talkingCharacterId == CharacterIds.PlayerCharacter || talkingCharacterId == CharacterIds.PlayerParents)
                        {
                            Debug.LogError("GameManager: ERROR: quest chats should never start with a player speaking.");
                            yield break;
                        }
                        else
                        {
                            StartCoroutine(ChatStartWithNpc(talkingCharacterId, questCurrentPhase.GetChatPhases, true, npcManager.GetNpcController(talkingCharacterId)));
                            yield break;
                        }
                    }
                }
 
            }

            // check if chat has text to continue with the dialogue
            yield return new WaitForFixedUpdate();
            // The step counter advances only on paths that reach this point. Paths that hand off
            // to the NPC chat leave it unchanged.
            questStepsInteraction++;

            // When no text is left, the chat continues at once. Otherwise the flag is set and the
            // player must press the continue button.
            if (chatTextLoaded.Length <= 0)
            {
                ChatContinue();
            }
            else
            {
                chatWaitingToContinue = true;
                playerHud.ChatContinueButtonToggle(true);
            }
        }

        /// <summary>
        /// Online with `castOnline`, the finish is only relayed to `QuestManager`. Otherwise the
        /// phase is recorded, completion is checked and the rewards are paid. Then the temporary
        /// flags are cleared and `OnQuestPhaseFinish` is raised.
        /// </summary>
        public void Quest_FinishPhase(int questId, int questPhase, bool castOnline = false)
        {
            if (IsMultiplayer && castOnline)
            {
                QuestManager.Instance.Online_Quest_FinishPhase(questId, questPhase);
            }
            else
            {
                QuestData questRef = QuestManager.Instance.GetQuestBasedOnId(questId);
                Debug.Log("GameManager: Quest [" + questRef.name + "] phase [" + questPhase + "] finished!");
                PlayerManager.Instance.QuestAddOrUpdate(questRef, questPhase);
                bool questWasCompleted = PlayerManager.Instance.QuestCheckIfCompleted(questRef.GetQuestId);

                // `questPhase == 0` tells the message that a quest has just started, and
                // `questWasCompleted` marks the end.
                playerHud.ShowQuestMsgUi(Language_GetQuestName( questRef.GetQuestNameCode + "title" ), questPhase == 0, questWasCompleted);
                if (questWasCompleted) 
                {
                    PlayerAddNewStats(PlayerStat.QuestsFinished, 1);
                    AchievementsManager.Instance.CheckQuest_AbandonedHouse();
                }

                // reward in previous phase
                int previousPhase = questPhase - 1;
                // Rewards belong to the phase before. For example, finishing phase 2 pays phase
                // 1's reward, and finishing phase 0 pays nothing.
                if (previousPhase >= 0)
                {
                    QuestDataPhase questPhaseRewardRef = questRef.GetQuestPhases[previousPhase];

                    // give reward (if previous phase was a reward)
                    if (questPhaseRewardRef.GetReward.XpGeneral > 0) { Debug.Log("GameManager: Rewards: Reputation points"); PlayerAddXpPoints(questPhaseRewardRef.GetReward.XpGeneral, SkillType.NoSkill); }
                    if (questPhaseRewardRef.GetReward.SkillXpQty > 0) { Debug.Log("GameManager: Rewards: Skill pts"); PlayerAddXpPoints(questPhaseRewardRef.GetReward.SkillXpQty, questPhaseRewardRef.GetReward.SkillXpType); }
                    if (questPhaseRewardRef.GetReward.RelPointsQty > 0) { Debug.Log("GameManager: Rewards: Relationship points"); NpcAddRelationshipPoints(questPhaseRewardRef.GetReward.NpcRelPoints, questPhaseRewardRef.GetReward.RelPointsQty); }

                    // A fixed coin reward is paid only when `MakeCoinsFromItems` is off. When it
                    // is on, the sum of the target NPC's delivered items is paid instead and
                    // `CoinsReward` is ignored.
                    if (questPhaseRewardRef.GetReward.CoinsReward > 0 && !questPhaseRewardRef.GetReward.MakeCoinsFromItems) { Debug.Log("GameManager: Rewards: " + questPhaseRewardRef.GetReward.CoinsReward + " coins"); PlayerAddOrRemoveCoins(questPhaseRewardRef.GetReward.CoinsReward, FinanceTransaction.IncomeMisc);}
                    else if(questPhaseRewardRef.GetReward.MakeCoinsFromItems) 
                    { 
                        Debug.Log("GameManager: Rewards: sum value of items"); 
                        int itemsValue = ItemManager.Instance.GetRewardValueOfGivenItems(questPhaseRewardRef.GetNpcAsTarget.ItemsToDeliver);
                        PlayerAddOrRemoveCoins(itemsValue, FinanceTransaction.IncomeMisc); 
                    }
                    
                    for (int i = 0; i < questPhaseRewardRef.GetReward.ItemsToReward.Length; i++)
                    {
                        Debug.Log("GameManager: Rewards: Item added.");
                        InventoryAddItem(questPhaseRewardRef.GetReward.ItemsToReward[i].TheItem, 
                                                questPhaseRewardRef.GetReward.ItemsToReward[i].Quantity, 
                                                questPhaseRewardRef.GetReward.ItemsToReward[i].TheItem.GetBaseResistance, true);
                    }
                }

                tempCompletePhaseAfterFinishChat = false;
                tempTalkNpcAndComplete = false;
                tempOnChatFromQuest = false;
                playerHud.QuestAcceptanceWindowToggle(false);

                OnQuestPhaseFinish?.Invoke(questRef.GetQuestId, questPhase);

                UpdateQuestHud();
                UpdatePlayerHudFrequently();

                // In this branch, multiplayer with `castOnline` has already taken the relay path,
                // so the condition holds only in single player. Online, `tempQuestData` is kept.
                if (!IsMultiplayer || castOnline) { tempQuestData = null; }

                // check if it is the story quest
                if(!_storyCompletedInGame && Quest_CheckIfHasQuestCompleted(0))
                {
                    _storyCompletedInGame = true;
                    EndGamePrepare();
                    AchievementsManager.Instance.SetAchievement(AchievementId.Full_story);
                }
            }
        }

        /// <summary>
        /// Online with `castOnline`, the cancel is relayed. Otherwise the quest is saved as failed,
        /// with the third argument true, and a message or log is shown. The shared temp quest
        /// fields are overwritten and then cleared.
        /// </summary>
        public void Quest_Failed(QuestData quest, int phase, bool showUiMsg = true, bool castOnline = false)
        {
            if (IsMultiplayer && castOnline)
            {
                QuestManager.Instance.Online_Quest_CancelQuest(quest.GetQuestId, phase, showUiMsg);
            }
            else
            {
                tempQuestData = quest;
                tempQuestPhase = phase;
                PlayerManager.Instance.QuestAddOrUpdate(tempQuestData, tempQuestPhase, true);

                if (showUiMsg)
                {
                    Debug.Log("GameManager: Quest [" + tempQuestData.name + "] phase [" + tempQuestPhase + "] FAILED!");
                    playerHud.ShowQuestFailedMsgUi(Language_GetQuestName(tempQuestData.GetQuestNameCode + "title"));
                }
                else
                {
                    Debug.Log("GameManager: Quest [" + tempQuestData.name + "] phase [" + tempQuestPhase + "] CANCELED!");
                }

                UpdateQuestHud();

                // Resetting to null and -1 drops any quest the shared fields held, including one
                // that was running before the failure.
                tempQuestData = null;
                tempQuestPhase = -1;
            }
        }

        /// <summary>
        /// Needs a quest selected in the HUD. After toggling, the pinned panel is rebuilt from the
        /// saved list.
        /// </summary>
        public void Quest_PinToggle()
        {
            if(playerHud.GetLastSelectedQuest == null) 
            {
                Debug.LogError("GameManager: ERROR: no quest selected to pin"); return; 
            }

            PlayerManager.Instance.QuestPinToggle(playerHud.GetLastSelectedQuest);
            Quest_ReadPinedList();
        }

        /// <summary>
        /// Stores the filter that `UpdateQuestHud` reads, then redraws the panel.
        /// </summary>
        public void Quest_ToggleCompletedQuests(bool toggle)
        {
            questShowCompletedQuests = toggle;
            UpdateQuestHud();
        }

        /// <summary>
        /// Clears every pinned slot first, then fills the slots in saved-list order and stops after
        /// `_maxPinedQuests` entries. Any pinned quests beyond that are not shown.
        /// </summary>
        private void Quest_ReadPinedList()
        {
            playerHud.QuestPinedDisableAll();
            int pinnedUiCounter = 0;
            for (int i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                if (GetSavedDataWorld.GetQuestsList[i].IsPined)    
                {
                    playerHud.QuestPinedSet(pinnedUiCounter, 
                                            QuestManager.Instance.GetQuestBasedOnId(GetSavedDataWorld.GetQuestsList[i].GetQuestId),
                                            GetSavedDataWorld.GetQuestsList[i].GetPhaseRunning,
                                            GetSavedDataWorld.GetQuestsList[i].GetDaysLeftToComplete);
                    pinnedUiCounter++;
                    if (pinnedUiCounter >= _maxPinedQuests) { break; }
                }
            }
        }

        /// <summary>
        /// Drops the active quest reference without saving a phase result, unlike
        /// `Quest_FinishPhase` and `Quest_Failed`.
        /// </summary>
        private void Quest_CloseAndDontFinish()
        {
            tempQuestData = null;
            UpdateQuestHud();
        }

        #endregion

    }
}
