using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.DiarySystem;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager : JokerBehaviour
    {
        #region "Chats"

        /// <summary>
        /// Runs when any chat closes. It clears the chat state first, then either hands off to a
        /// pending event or wedding flow, or returns to Playing and checks achievements.
        /// </summary>
        private void ChatFinish()
        {
            playerHud.ChatWindowToggle(false);

            // If NPC, register the diary entry
            if (tempNpcController != null)
            {
                switch (tempNpcController.GetNpcIdType)
                {
                    case CharacterIds.Artist:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metArtist);
                        break;
                    case CharacterIds.Beggar:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metBeggar);
                        break;
                    case CharacterIds.Trader:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metTrader);
                        break;
                    case CharacterIds.Herbalist:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metHerbalist);
                        break;
                    case CharacterIds.Witch:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metWitch);
                        break;
                    case CharacterIds.Mechanic:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metMechanic);
                        break;
                    case CharacterIds.Elder:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metElder);
                        break;
                    case CharacterIds.Captain:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metCaptain);
                        break;
                    case CharacterIds.Doctor:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metDoctor);
                        break;
                    case CharacterIds.Professor:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metProfessor);
                        break;
                    case CharacterIds.StudentFemale:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metStudentFemale);
                        break;
                    case CharacterIds.StudentMale:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metStudentMale);
                        break;
                    case CharacterIds.Guard:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metGuard);
                        break;
                    case CharacterIds.PubOwner:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metPubOwner);
                        break;
                    case CharacterIds.Fisherman:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metFisherman);
                        break;
                    case CharacterIds.Pilot:
                        DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_metPilot);
                        // This runs on every finished Pilot chat, not only the first one, so the
                        // 100 points are added each time.
                        NpcAddRelationshipPoints(CharacterIds.Pilot, 100);
                        break;
                    // PlayerParents gets no diary entry but still goes through ChatEnd below.
                    case CharacterIds.PlayerParents:
                        break;
                    default:
                        // Every CharacterIds value must have a case here. An unlisted one throws
                        // and aborts the rest of ChatFinish, so the chat state below is never
                        // cleared.
                        throw new ArgumentOutOfRangeException();
                }

                // NPC chat finished
                tempNpcController.ChatEnd();
                // After this, ChatOptions_SetTrade and ChatOptions_SetCancel would dereference
                // null, so they must only be reachable while the chat-or-trade options are open.
                tempNpcController = null;
            }
            tempPropChatDataArray = null;
            tempNpcChatData = null;
            tempQuestData = null;
            playerHud.QuestAcceptanceWindowToggle(false);

            Debug.Log("GameManager: CHAT finished...");
            playerHud.ChatNpcWindowToggle(false);

            // If said "hello" to the elder, when trigger event running
            if (_gameEventsManager.IsEventRunning && tempNpcId == CharacterIds.Elder)
            {
                // Both early returns skip SetGameState(Playing) and the achievement checks. The
                // event or wedding flow is then responsible for the game state.
                playerHud.GameEventShowPrompt();
                return;
            }

            // If chat came from rehearsal start, start it
            if (_weddingChatCheck)
            {
                Wedding_PrepareCalendar();
                return;
            }
            
            // default: not a chat to show event
            SetGameState(GameState.Playing);
            if (!_storyCompletedInGame)
            {
                CursorToggle(false);
            }
            else
            {
                // Once the story is completed, the cursor stays visible on IslandOfSix.
                if (lastWorldScenePoint != WorldScenesAndPoints.IslandOfSix) CursorToggle(false);
            }

            // Achievement checker after chat finished
            if (PlayerMetAllNpcs())
                AchievementsManager.Instance.SetAchievement(AchievementId.All_NPC);
            // Both checks run after every chat, so an achievement can unlock on whichever chat
            // completes the condition.
            if (PlayerMaxedOutRelationshipsWithNpcs())
                AchievementsManager.Instance.SetAchievement(AchievementId.Smooth_talker);
        }

        public void ChatChooseAnswer(int choice)
        {
            tempNpcReplyOrder = choice;
            // While items are being asked for a quest, the choice is only recorded and no
            // relationship points apply.
            if (tempAskingItemsForQuest)
            {
                ChatContinue();
                return;
            }

            // set relationship points -> reply
            if (tempNpcChatData[tempNpcChatPhaseOrder].GetAnswersTextCodes.Length !=
                tempNpcChatData[tempNpcChatPhaseOrder].GetRelationshipPoints.Length)
            {
                Debug.LogError("GameManager: ERROR: wrong array for chat and answers.");
                return;
            }
            // choice indexes the points array directly. The length check above only keeps the
            // answers and points arrays matched; it does not bound choice.
            int relationPts = (int) tempNpcChatData[tempNpcChatPhaseOrder].GetRelationshipPoints[choice];

            // for answers: show msg only if different than zero
            if (relationPts != 0)
            {
                playerHud.ChatRelationshipBonusToggle(true, relationPts);
                NpcAddRelationshipPoints(tempNpcId, relationPts);
            }
            
            // continue conversation, next reply
            ChatContinue();
        }
        
        /// <summary>
        /// iconType values are 0 = hide, 1 or 2 = interact icon, 3 = rebase icon. Any other value
        /// does nothing, and a null target leaves the icon where it was.
        /// </summary>
        public void ChatIconSet(int iconType, Transform iconTarget = null)
        {
            // disable
            if (iconType == 0)
            {
                playerHud.InteractIconDisable();
            }
            // option (don't repo) and addstuff (repo)
            else if (iconType == 1 || iconType == 2)
            {
                if(iconTarget != null)
                    playerHud.IconInteractReposition(CameraSystem.CameraController.Instance.ConvertPositionToCanvas(
                        iconTarget.position));
            }
            // rebase
            else if (iconType == 3)
            {
                if(iconTarget != null)
                    playerHud.IconRebaseReposition(CameraSystem.CameraController.Instance.ConvertPositionToCanvas(
                        iconTarget.position));
            }
        }
        
        /// <summary>
        /// To select if trade or chat
        /// </summary>
        /// <param name="npc"></param>
        public void ChatOptions_Show(Characters.NpcController npc)
        {
            tempNpcController = npc;
            SetGameState(GameState.ChatTrade);
            CursorToggle(true);
        }
        
        /// <summary>
        /// Chat button
        /// </summary>
        public void ChatOptions_SetChat()
        {
            localPlayerController.ChatWithNpcStart();
        }
        
        /// <summary>
        /// Trade button
        /// </summary>
        public void ChatOptions_SetTrade()
        {
            TradeStartInteraction(tempNpcController.GetNpcIdType);
        }
        
        /// <summary>
        /// Cancel button
        /// </summary>
        public void ChatOptions_SetCancel()
        {
            tempNpcController.ChatEnd();
            tempNpcController = null;
            SetGameState(GameState.Playing);
            CursorToggle(false);
        }
        
        #endregion
        #region "Global checks"

        private void Handle_EveryTimeCheckers()
        {
            // The timer is counted down by the game time scale per call. At a scale of 0.25 per
            // call, the checks fire every 4 calls.
            everyCheckersGlobalTimer -= GetGameTimeScale;
            if (everyCheckersGlobalTimer <= 0f)
            {
                // set values
                GetSavedDataWorld.HandlesChecksData(powerGeneratorFuelDecrease, energyDefaultDistance);
                
                // finish all checkers
                everyCheckersGlobalTimer = 1f;
            }
        }

        private void HandlePropLifePoints()
        {
            if (showPropLpTimer > 0f)
            {
                // This counts in frame time, unlike the game-time checker above. The position is
                // converted again every frame so the label follows the camera.
                showPropLpTimer -= Time.deltaTime;
                playerHud.PropShowLifePoints(lastPropLp, lastPropMaxLp, CameraSystem.CameraController.Instance.ConvertPositionToCanvas(savedPropLpPosition));
                if (showPropLpTimer <= 0f)
                {
                    PropHideLifePoints();
                }
            }
        }
        
        #endregion
        #region "World life"
        
        private GameObject CreateLocalPlayer(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            GameObject newLocalPlayer = Instantiate(prefab, pos, rot);
            return newLocalPlayer;
        }
        
        private GameObject CreateObjectProp(int propOrderId, Vector3 pos, Quaternion rot, int ownedId, bool castOnline = false)
        {
            // propOrderId indexes the prefab list, so it must be within its range.
            GameObject newObjProp =
                Instantiate(propsManager.GetListOfPropsPrefabs[propOrderId], pos, rot, parentForObjsByPlayer);
            if (ownedId >= 0)
            {
                // The "@ownedId" suffix is what RemoveOwnedPropFromScene splits on. Props created
                // with a negative id get no suffix and are reported as wrong names there.
                newObjProp.name = newObjProp.name + "@" + ownedId;
            }
            _listOfAllPropsCreated.Add(newObjProp);

            if (castOnline)
            {
                Online_PropCreateFromCreationMode(propOrderId, pos, rot, ownedId);
            }
            
            return newObjProp;
        }
        
        // This prop will not be saved in world. Once deleted, it is completely gone
        private void CreateQuestProp(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            Instantiate(prefab, pos, rot);
        }

        public void CreateItemInScene(ItemData item, Vector3 position, int quantity, bool stackUp, float resLeft = 100f, bool droppedFromPlayer = false)
        {
            // A stackable item with stackUp becomes one drop carrying the whole quantity.
            // Otherwise there is one drop per unit. For quantity 5, that gives 1 drop of 5 versus
            // 5 drops of 1.
            int amountToDrop = stackUp ? 1 : quantity;
            if (!item.IsStackable)
            {
                amountToDrop = quantity;
            }
            for (int i = 0; i < amountToDrop; i++)
            {
                // stack up or drop 1 item 
                int qtt = stackUp ? quantity : 1;
                if(!item.IsStackable)
                {
                    qtt = 1;
                }
                
                // Online: create
                if (IsMultiplayer)
                {
                    // Online creation identifies the item by prefab name and item id, not by
                    // prefab reference.
                    _multiplayerMatch.Send_CreateItem(item.GetPrefab.name, position, item.GetItemDataId, resLeft, qtt, droppedFromPlayer, localPlayerController.transform.position);
                }
                // Offline
                else
                {
                    InteractionHandler go = Instantiate(item.GetPrefab, position, Quaternion.identity).GetComponent<InteractionHandler>();
                    go.GetComponentItem.SetItemData(item);
                    go.GetComponentItem.SetResistanceLeft(resLeft);
                    go.GetComponentItem.DropItem(qtt, localPlayerController.transform.position, droppedFromPlayer);
                }
            }
            UpdateInventoryHud();
        }

        public void CreateThrowableWeapon(int throwableId, Vector3 posToSpawn, Vector3 direction)
        {
            // send call to instantiate weapon
            if (IsMultiplayer)
            {
                // ThrowSetup is applied locally to the object returned by the send call. The
                // prefab at throwableId must carry PropThrowableWeapon.
                _multiplayerMatch.Send_CreateThrowableItem(throwableItemsPrefabs[throwableId].name, posToSpawn).GetComponent<PropThrowableWeapon>().ThrowSetup(direction);
            }
            // offline
            else
            {
                Instantiate(throwableItemsPrefabs[throwableId], posToSpawn, Quaternion.identity).GetComponent<PropThrowableWeapon>().ThrowSetup(direction);
            }
        }

        public void CreateThrowableItem(int throwableId, Vector3 posToSpawn, Vector3 direction)
        {
            // send call to instantiate weapon
            if (IsMultiplayer)
            {
                // Same array as the weapon path, but this prefab must carry PropThrowablePetBall
                // instead.
                _multiplayerMatch.Send_CreateThrowableItem(throwableItemsPrefabs[throwableId].name, posToSpawn).GetComponent<PropThrowablePetBall>().ThrowSetup(direction);
            }
            // offline
            else
            {
                Instantiate(throwableItemsPrefabs[throwableId], posToSpawn, Quaternion.identity).GetComponent<PropThrowablePetBall>().ThrowSetup(direction);
            }
        }

        private GameObject CreateLandVehicle(int vehicleId, Vector3 pos, Quaternion rot)
        {
            // Only ids 3, 4 and 5 count toward the vehicle achievements. The count is added before
            // the vehicle is instantiated.
            if (vehicleId == 3) AchievementsManager.Instance.AddVehicleBuilt(VehicleType.Bicycle);
            else if (vehicleId == 4) AchievementsManager.Instance.AddVehicleBuilt(VehicleType.Scooter);
            else if (vehicleId == 5) AchievementsManager.Instance.AddVehicleBuilt(VehicleType.Quadricycle);
            
            return Instantiate(vehiclesList[vehicleId].GetVehiclePrefab, pos, rot, parentForLandVehiclesByPlayer);
        }
        
        // Destroy (offline/online, online now updates in scene with a custom available function)
        public void DestroyGameObject(GameObject objToDestroy)
        {
            if (IsMultiplayer)
            {
                _multiplayerMatch.DestroyGameObject(objToDestroy);
            }
            else
            {
                Destroy(objToDestroy);
            }
        }
        
        // Destroy (only online Online)
        public void DestroyGameObject(int onlineObjId)
        {
            // Online ids only exist in a match, so offline this logs and does nothing.
            if (!IsMultiplayer)
            {
                Debug.LogError("ERROR: online ID should not be destroyed OFFLINE!");
                return;
            }
            
            _multiplayerMatch.Send_DestroyGameObject(onlineObjId);
        }
        
        // Destroy (offline/online) but accepts prop ID to destroy
        public void RemoveOwnedPropFromScene(int propId, bool syncOnline = false)
        {
            // only destroy if player owned the prop (p.e. in the forest, a tent could be a prop owned by a player and it should not be destroyed when the player leaves the tent)
            // also applied to online
            if (propId == -1 && !IsMultiplayer) return;
                
            // check if still in scene, then destroy
            for (int i = 0; i < _listOfAllPropsCreated.Count; i++)
            {
                if (_listOfAllPropsCreated[i] == null)
                {
                    Debug.LogError("ERROR: null game object in the list, array position: " + i);
                    continue;
                }
                
                string[] pName = _listOfAllPropsCreated[i].name.Split('@');
                if (pName.Length <= 1)
                {
                    Debug.LogError("ERROR: WRONG game object name set in the list, array position: " + i);
                    continue;
                }
                
                // Matching is done on the text after '@', so the id must be written the same way
                // CreateObjectProp wrote it.
                if (pName[1] == propId+"") // because prop id was not passed as string
                {
                    _listOfAllPropsCreated[i].SetActive(false);
                    // Removal is followed by break, so the index shift from RemoveAt never affects
                    // the loop. Only the first matching object is handled.
                    _listOfAllPropsCreated.RemoveAt(i);
                    break;
                }
            }
            
            // remove prop from list in game manager
            GetSavedDataWorld.RemoveCreatedProp(propId);
            
            // now destroy in online scene too
            if (syncOnline)
            {
                // -1 is never sent online, even when syncOnline is set.
                if (Online_IsConnectedAndInRoom && propId != -1)
                    Online_PropDestroyOwnedByPlayer(propId);
            }
        }

        #endregion
        #region "Map & World"

        public void DayCycleAdvanceTime(float hour)
        {
            timeWeatherManager.SetCurrentTimeOfDay(hour);
        }

        private void WorldMapToggle()
        {
            worldMap3d.SetActive(gameState == GameState.MapMode || gameState == GameState.SailingMenu || gameState == GameState.PlayerSailing);
            
            for (int i = 0; i < uiMapsCovers.Length; i++)
            {
                uiMapsCovers[i].SetActive(false);
            }
            // The covers array is indexed by the scene enum, so it needs one entry per
            // WorldScenesAndPoints value. All covers are hidden first, so exactly one is visible.
            uiMapsCovers[(int) lastWorldScenePoint].SetActive(true);
            
            OnWorldMapActive?.Invoke(worldMap3d.activeSelf);
        }
        
        #endregion
        #region "Day Pass"
        
        public void DayTurnOver(bool forcedPass)
        {
            Debug.Log("GameManager: A DAY HAS PASSED IN GAME - d/m/y [" + GetCurrentDate.day + "/" + GetCurrentDate.month + "/" + GetCurrentDate.year + "]");
            
            // Diary year 2 (new game)
            if (GetCurrentDate.year == 2) DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_firstYear);
            
            #region "Day Pass: Items & Props"
            
            // (1) Decrease props days and check by if they recreated
            int count = GetSavedDataWorld.GetListOfPropsInteracted.Count;
            // All entries are decremented first and expired ones removed afterwards, so removal
            // never shifts indices inside the loop.
            for (int i = 0; i < count; i++)
            {
                GetSavedDataWorld.GetListOfPropsInteracted[i].DecreaseDaysLeft();
            }
            GetSavedDataWorld.GetListOfPropsInteracted.RemoveAll(x => x.GetDaysLeft <= 0);

            // (2) Check destroyed props, decrease days and check by if they were recovered
            count = GetSavedDataWorld.GetListOfSceneryPropsDestroyed.Count;
            for (int i = 0; i < count; i++)
            {
                GetSavedDataWorld.GetListOfSceneryPropsDestroyed[i].DecreaseDaysLeft();
            }
            GetSavedDataWorld.GetListOfSceneryPropsDestroyed.RemoveAll(x => x.GetDaysLeft <= 0);

            // (3) Player inventory: Decrease organic items days spoiled
            count = playerCharacterData.GetItemsInventory.Count;
            for (int i = 0;  i  < count; i++)
            {
                // count is captured before the loop. Removals below can shrink the list, and this
                // guard skips indices past its new end.
                if (i >= playerCharacterData.GetItemsInventory.Count)
                {
                    Debug.Log("WARNING GameManager: item length is wrong when day turn over.");
                    continue;
                }
                
                ItemSaveData tempItem = playerCharacterData.GetItemsInventory[i];
                if (tempItem.CanSpoil)
                {
                    ItemData tempRefItem = MyScripts.GameDesign.ItemSystem.ItemManager.Instance.GetItemDataById(tempItem.GetItemDataId);
                    // Loses one resistance per day, capped by the item's base resistance.
                    tempItem.ChangeResistance(-1, tempRefItem.GetBaseResistance);
                    if (tempItem.GetResistanceLeft <= 0)
                    {
                        // Trash is added and the equipped item unequipped before the spoiled unit
                        // is removed. The resistance reset means the rest of the stack starts
                        // fresh. For a stack of 3, one unit becomes trash and 2 remain at base
                        // resistance.
                        InventoryAddItem(itemForOrganicTrash, 1, itemForOrganicTrash.GetBaseResistance, false);
                        InventoryRemoveItemEquipped(tempRefItem.GetItemType, tempItem.GetUniqueSystemId, tempRefItem.GetCharacterGraphicId);
                        tempItem.SetResistance(tempRefItem.GetBaseResistance);
                        playerCharacterData.RemoveItem(tempItem.GetUniqueSystemId, false, 1);
                    }
                }
            }
            
            // (4) Player props/storages: Decrease organic items days spoiled (exception above for free refrigerators) and charge energy
            List<PropSaveData> listOfAllCreatedProps = GetSavedDataWorld.GetListOfStoragesCreated;
            for (int i = 0; i < listOfAllCreatedProps.Count; i++)
            {
                // Refrigerators, aquariums, insect houses, wormeries and locked treasure chests
                // keep their contents from spoiling.
                if (!listOfAllCreatedProps[i].IsRefrigerator && !listOfAllCreatedProps[i].IsAquarium && !listOfAllCreatedProps[i].IsInsectHouse && !listOfAllCreatedProps[i].IsWormery)
                {
                    if (!listOfAllCreatedProps[i].IsTreasureChest || listOfAllCreatedProps[i].IsTreasureChestUnlocked)
                    {
                        int itemsInStorageCount = listOfAllCreatedProps[i].GetStorageItemList.Count;
                        for (int j = 0; j < itemsInStorageCount; j++)
                        {
                            ItemSaveData tempItem = listOfAllCreatedProps[i].GetStorageItemList[j];
                            if (tempItem.CanSpoil)
                            {
                                // Storage items use a fixed cap of 999 instead of their base
                                // resistance.
                                tempItem.ChangeResistance(-1, 999f);
                                if (tempItem.GetResistanceLeft <= 0)
                                {
                                    // need to create a uniqueid (playerid + number) + create a new ItemSaveData because it's a changed item
                                    {
                                        // The trash item is added before the spoiled one is
                                        // removed, and it gets a fresh unique id from world data.
                                        int amountOfItemsToCreate = 1; // since only one can be spoiled in a day. if there was 40 items in there, in 40 days, the 40 could be spoiled, but not before
                                        ItemSaveData newSpoiledItem = PlayerManager.Instance.ItemCopyFromReference(GetSavedDataWorld.GetUniqueItemIdAndSetNext(), itemForOrganicTrash, amountOfItemsToCreate, timeWeatherManager.GetCurrentDate, itemForOrganicTrash.GetBaseResistance);
                                        listOfAllCreatedProps[i].AddNewItemToStorage(itemForOrganicTrash, newSpoiledItem);
                                    }
                                
                                    // remove item spoiled
                                    if (listOfAllCreatedProps[i].RemoveItemFromStorage(tempItem.GetUniqueSystemId, false, 1) == 1)
                                    {
                                        // reset count because an item was removed
                                        itemsInStorageCount = listOfAllCreatedProps[i].GetStorageItemList.Count;
                                        // adjust position so the loop does not jump to next item skipping the forwards one (swapped above right away)
                                        j--;
                                    }
                                    else
                                    {
                                        ItemData tempRefItem = MyScripts.GameDesign.ItemSystem.ItemManager.Instance.GetItemDataById(tempItem.GetItemDataId);
                                        tempItem.SetResistance(tempRefItem.GetBaseResistance); // means remove item was not successful, so no item was removed in the loop (which guarantees the item was not destroyed and it won't start over with a hole too)
                                    }
                                }
                            }
                        }
                    }
                }
            }
            
            // (5) Player props: Crop days
            List<PropSaveData> getPropsOnlyCrops = GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.GetCropItemIdPlanted > -1 || x.IsCropWatered);
            // Selects plots that are planted or watered, so a watered but empty plot also gets the
            // harvest day update.
            for (int i = 0; i < getPropsOnlyCrops.Count; i++)
            {
                getPropsOnlyCrops[i].CropUpdateHarvestDay();
            }
            
            #endregion
            #region "Day Pass: Quests"
            
            // (6) Player quests: decrease quest days left
            for (int i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                // The quest count is re-read each iteration because Quest_Failed can change the
                // list.
                if (GetSavedDataWorld.GetQuestsList[i].GetQuestType == QuestType.OpenQuest && !GetSavedDataWorld.GetQuestsList[i].IsCompleted)
                {
                    GetSavedDataWorld.GetQuestsList[i].DecreaseDaysLeft();
                    if (GetSavedDataWorld.GetQuestsList.Count <= i) // doing a double check because in an array same object can be removed and rearranged & I don't want to cause errors
                    {
                        Debug.LogError("CRITICAL WARNING: a quest does not exist at given array '" + i + "'. CHECK!");
                        continue;
                    }

                    // decrease days, destroy quest, set reload
                    if (GetSavedDataWorld.GetQuestsList[i].GetDaysLeftToComplete < 0) // 0 (press 'pass day') or less (skip day in sleep mode)
                    {
                        // Failure needs days below zero. A quest with 1 day left reaches 0 this
                        // turn and fails on the next one.
                        Quest_Failed(QuestManager.Instance.GetQuestBasedOnId(GetSavedDataWorld.GetQuestsList[i].GetQuestId), GetSavedDataWorld.GetQuestsList[i].GetPhaseRunning);
                    }
                }
            }
            UpdateQuestHud();
            
            #endregion
            #region "Day Pass: New Day"

            if (tempStorageInteracted != null)
            {
                StorageUpdateHud();
            }

            // Daily: (Sleep) check if there are events in time and create: custom msgs, chest tasks, NPC random quests (only if random or custom event happened dates are cleared. If they were not cleared, this is skipped)
            if (forcedPass || gameState == GameState.SleepMode && !IsGameDemo)
            {
                // random npc quest
                if (!IsMultiplayer || IsMasterClient)
                {
                    Quest_Random_Generate();
                }
            }
            UpdateInventoryHud();
            
            // step 2: day end tasks (set in the middle, in order to prevent change errors while using lists):
            //  check if player can still afford to pay staff, if not this is the daily maintenance, then they will run away
            if (!IsMultiplayer || IsMasterClient)
            {
                // The check is against zero, not against the daily cost, so any positive balance
                // still pays the staff.
                if (playerCharacterData.GetCoins <= 0)
                {
                    StaffFireAll();
                }
                else
                {
                    PlayerAddOrRemoveCoins(_financeStaffDailyDebit, FinanceTransaction.DebitStaff);
                    UpdateStaffCostsDaily();
                }
            }

            VacancyHouse_Run();

            // check achievement: survive a year
            if (GetCurrentDate.year > 1) AchievementsManager.Instance.SetAchievement(AchievementId.Live_island);
            
            // Bank notification expiration
            Banking_IncreaseDaysPassed();
            
            // Raised last, after world, quest, staff and bank updates for the day are done.
            OnDayPassed?.Invoke();

            #endregion
        }

        #endregion
        #region "Weather"

        private void WeatherChanged()
        {
            if (timeWeatherManager.IsRainingOrSnowing)
            {
                // adjust crops
                for (int i = 0; i < GetSavedDataWorld.GetListOfPropsCreated.Count; i++)
                {
                    // Rain or snow calls CropSetWatered on every created prop, not only on crops.
                    GetSavedDataWorld.GetListOfPropsCreated[i].CropSetWatered();
                }
            }
        }

        #endregion
        #region "Building In / Building Out"
        
        /**
         * Players always go in sequence: out, in, out, in.
         * @point - new point that the player went "in"
         * @idPosition - where the position the player should go at this new scene loaded.
         */
        public void MovePlayerInOrOutPrepare(WorldScenesAndPoints point, int idPosition)
        {
            ChatIconSet(0);
            // Entering GoingInsideOrOutside stops normal play until MovePlayerInOrOutFinish sets
            // Playing again.
            SetGameState(GameState.GoingInsideOrOutside);

            // MovePlayerInOrOutExecute reads these two fields, so they must be set before the
            // curtain coroutine starts.
            lastWorldScenePoint = point;
            lastSpawnId = idPosition;

            Game_LoadOrUnloadInteriors();

            // finally load fading curtain to move characters and set interiors on
            StartCoroutine(playerHud.LoadMovePlayerInOrOutToggle());
        }

        // core fading curtain call, to move in the middle of a fading curtain, where the screen is black and player can't see anything other than a black background
        public void MovePlayerInOrOutExecute()
        {
            // player transform and target spawn point
            Transform rotPlayerBefore = localPlayerController.transform;
            // Indexed by scene enum, then spawn id. SpawnSceneAmbientType must have the same
            // entries as SpawnPointsTransform.
            Transform spawn = playerSpawnList[(int) lastWorldScenePoint].SpawnPointsTransform[lastSpawnId];

            // 2 situations: multiplayer or not
            if (IsMultiplayer)
            {
                // multiplayer has to share the same space, so one player has to go left, the other right
                if (IsMasterClient)
                {
                    // Master goes half a unit right and the other player half a unit left, so they
                    // land one unit apart.
                    localPlayerController.MovePlayerToPosition(spawn.position + Vector3.right / 2);
                }
                else
                {
                    localPlayerController.MovePlayerToPosition(spawn.position + Vector3.right * -1 / 2);
                }
            }
            else
            {
                localPlayerController.MovePlayerToPosition(spawn.position);
            }
            
            // rotate player to be facing the correct direction
            Vector3 defRot = spawn.rotation.eulerAngles;
            // Only the spawn's Y rotation is used, so the character stays upright.
            playerCharacterHandler.RotateCustomGraphics(new Vector3(0, defRot.y, 0));
            
            // move camera
            CameraSystem.CameraController.Instance.MoveToPosition(rotPlayerBefore.position);
            
            // interior lighting or building out
            SceneAmbientType ambientType = playerSpawnList[(int) lastWorldScenePoint].SpawnSceneAmbientType[lastSpawnId];
            timeWeatherManager.IndoorSceneToggle(ambientType);
            Game_AudioAdjustBySceneType(ambientType);

            lastSceneAmbientType = ambientType;

            // hide map if indoor scene
            playerHud.MiniMapToggle(lastSceneAmbientType == SceneAmbientType.Outdoor);
        }

        public void MovePlayerInOrOutFinish()
        {
            SetGameState(GameState.Playing);
        }
        #endregion
        #region "UI Hud"

        // Update: Health, Energy, Coins
        private void UpdatePlayerHudFrequently()
        {
            playerHud.UpdateHealth(playerCharacterData.GetCurrentHealth, playerCharacterData.GetMaxHealth);
            playerHud.UpdateStamina(playerCharacterData.GetCurrentStamina, playerCharacterData.GetMaxStamina);
            playerHud.UpdateCoins(playerCharacterData.GetCoins);
        }
        
        // Update: PlayerHub - Inventory
        public void UpdateInventoryHud()
        {
            playerHud.InventoryUpdateList(playerCharacterData, inventoryMinSlots);
        }

        // Update: PlayerHub - Quests
        private void UpdateQuestHud()
        {
            playerHud.QuestItemsReset();
            int count = 0;
            bool questFocused = false;

            for (int i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                // The cap of 99 counts only the quests actually shown.
                if (count >= 99)
                {
                    Debug.LogError("ERROR: not possible to have more than 99 active quests");
                    break;
                }

                QuestSaveData tempQuestSave = GetSavedDataWorld.GetQuestsList[i];
                Quests.QuestData tempQuest = QuestManager.Instance.GetQuestBasedOnId(tempQuestSave.GetQuestId);

                // Shows either open quests or completed ones, depending on
                // questShowCompletedQuests, never both.
                if (!tempQuestSave.IsCompleted && !questShowCompletedQuests ||
                    tempQuestSave.IsCompleted && questShowCompletedQuests)
                {
                    playerHud.QuestUpdateUi(count, tempQuest, tempQuestSave.GetPhaseRunning, tempQuestSave.GetTimesCompletedSameQuest, tempQuestSave.GetDaysLeftToComplete);
                    
                    // focus on the first one available
                    if (!questFocused)
                    {
                        // Focus goes to the first quest shown in this pass.
                        playerHud.QuestFocusUi(count);
                        questFocused = true;
                    }
                    count++;
                }
            }
            
            // update pinned quests
            Quest_ReadPinedList();
        }

        // Update: PlayerHub - Player MyStats Profile
        private void UpdateMyStats()
        {
            playerHud.UpdatePlayerStats(GetSavedDataPlayer);
        }
        
        // Update: PlayerHub - Player Attributes
        private void UpdateSkillsHud()
        {
            playerHud.UpdateSkillList(playerCharacterData);
        }

        // Update: PlayerHub - Messages
        private void UpdateMessagesHud()
        {
            playerHud.MessagesUiReset();
            int uiOrder = 0;
            // read from end, so the latest will be at the top
            for (int i = GetSavedDataWorld.GetMessageList.Count-1; i >= 0; i--)
            {
                Messages.MessageSaveData tempMessage = GetSavedDataWorld.GetMessageList[i];
                Messages.MessageData tempMessageRef = _gameEventsManager.GetMessageDataById(tempMessage.GetMessageId);
                playerHud.MessageUpdateUi(uiOrder, tempMessageRef, tempMessage);
                uiOrder++;
            }
        }

        // Update character graphics
        private void UpdateCharacterGraphics()
        {
            int skin = (int) GetSavedDataPlayer.GetCharacterData.GetSkinColor;
            // Skin and hair colors both index the same PlayerManager color table.
            localPlayerController.SetupCharacter(GetSavedDataPlayer.GetCharacterData.GetGender, GetSavedDataPlayer.GetCharacterData.GetHairType, PlayerManager.Instance.GetColorFullOptions[skin], PlayerManager.Instance.GetColorFullOptions[(int) GetSavedDataPlayer.GetCharacterData.GetHairColor]);
            
            // setup clothes
            for (int i = 0; i < playerCharacterData.GetItemsInventory.Count; i++)
            {
                ItemSaveData itemSave = playerCharacterData.GetItemsInventory[i];
                ItemData itemRef = MyScripts.GameDesign.ItemSystem.ItemManager.Instance.GetItemDataById(itemSave.GetItemDataId);
                
                if (itemRef == null)
                {
                    Debug.LogError("GameManager: ERROR updating reading id " + i + ", item is null in GameManager");
                    // This returns instead of continuing, so items after a missing reference are
                    // not equipped.
                    return;
                }
                
                if (itemSave.IsEquippedInBody)
                {
                    if (itemRef.GetItemType == ItemType.Bag || itemRef.GetItemType == ItemType.Hat ||
                        itemRef.GetItemType == ItemType.Clothes)
                    {
                        // A negative graphic id means the item has no body graphic and is skipped.
                        if (itemRef.GetCharacterGraphicId >= 0) // means player selected an item that can be equipped in body
                            playerCharacterHandler.ItemSetEquipped(itemRef.GetItemType, itemRef.GetCharacterGraphicId, false, itemRef.GetAudioClip, true);
                    }
                }
            }
        } 

        #endregion
        #region Interactables Check Props
        
        /**
         * Check interactables when objects are created in the scene
         */
        public int PropCheckInteractedDaysLeft(int propId, int ownerId)
        {
            return GetSavedDataWorld.PropCheckInteractedDaysLeft(propId, ownerId);
        }

        public void PropAddAsInteracted(int propId, int ownedByPlayerId)
        {
            // set in manager
            GetSavedDataWorld.PropAddAsInteracted(propId, ownedByPlayerId, _propItemRespawnInDays);
            
            // set in online region
            if (IsMultiplayer && ownedByPlayerId != -1 && lastWorldScenePoint != _multiplayerMatch.GetOtherPlayerWorldScene)
            {
                // Region sync type 0 is used for interacted props and type 1 for destroyed
                // scenery.
                Online_Region_PropSync(0, propId);
            }
        }

        // used online by manager to sync with first player
        public void PropAddAsInteracted_OnlineReceive(int propId)
        {
            // Received props are stored with owner -1.
            GetSavedDataWorld.PropAddAsInteracted(propId, -1, _propItemRespawnInDays);
        }
        #endregion
        #region Interactables Check Life Points (Crops, Boxes, Furniture, Trees, among others)
        
        public void PropShowLifePoints(float currentLp, float maxLp, Vector3 pos)
        {
            // Each call restarts the 5-second display and replaces the shown values.
            showPropLpTimer = 5f;
            savedPropLpPosition = pos;
            lastPropLp = currentLp;
            lastPropMaxLp = maxLp;
        }
        
        public void PropHideLifePoints()
        {
            showPropLpTimer = 0f;
            playerHud.PropLifePointsDisable();
        }
        #endregion
        #region Props Global Searches
        
        // search for an item in scene? bed, workbenches
        public int PropCheckForBeds()
        {
            List<PropSaveData> tempList = GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.IsBed);
            return tempList.Count;
        }

        public int PropCheckForWorkbenches()
        {
            List<PropSaveData> tempList = GetSavedDataWorld.GetListOfPropsCreated.FindAll(x => x.GetPrefabId == 128); // 128 is workbench in scene
            return tempList.Count;
        }
        
        #endregion
        #region Props Scenery Destroyed
        /**
         * Function CheckIfDestroyed: Check scenery B3D props destroyed. Ex: If there are '2' props destroyed already existing (in array), and player travels, the props already destroyed (already reloaded in the array) will not be created. Note that it's reloaded when the day pass is clicked (by the player or is done by the engine).
         */
        public int PropSceneryCheckIfDestroyed(int propId)
        {
            return GetSavedDataWorld.PropCheckSceneryDestroyedDaysLeft(propId);
        }

        public void PropSceneryAddAsDestroyed(int propId, bool neverRespawn)
        {
            PropSceneryAddAsDestroyed_Set(propId, neverRespawn);

            // re-sync: if the other player comes in the same scene which was destroyed, resync the destruction!
            if (IsMultiplayer && lastWorldScenePoint != _multiplayerMatch.GetOtherPlayerWorldScene)
            {
                Online_Region_PropSync(1, propId);
            }
        }

        public void PropSceneryAddAsDestroyed_Set(int propId, bool neverRespawn = true)
        {
            // never respawn == 9999 days
            GetSavedDataWorld.PropSceneryAddAsDestroyed(propId, neverRespawn ? 9999 : _propDestroyedRespawnInDays);
        }
        #endregion
        #region Creation Data (Capsules, Boxes, Objects)
        
        [CanBeNull]
        public CreationData GetCreationDataByPropId(int propId)
        {
            // Returns the first entry linked to propId, or null if there is none.
            for (int i = 0; i < creationDataObjsList.Length; i++)
            {
                if (creationDataObjsList[i].GetPropIdLinked == propId)
                {
                    return creationDataObjsList[i];
                }
            }

            return null;
        }

        public bool AreThereEnemiesNearby()
        {
            return creaturesManager.AreThereEnemiesNearby();
        }
        #endregion
        #region Date & Time

        public DateData GetCurrentDate => timeWeatherManager.GetCurrentDate;

        public float GetCurrentTime => timeWeatherManager.GetCurrentTimeOfDay;

        public Season GetCurrentSeason => timeWeatherManager.GetCurrentDate.season;

        #endregion
    }
}
