/*
 * Generates, creates and advances quests, and drives the step-by-step chat dialogs that NPCs,
 * props and letters show. Open quests are rolled once per call from Quest_Random_Generate: each
 * one gets a waiting-list entry, a letter prop at a spawn slot and save data linking that prop to
 * the quest phase. Several check methods scan the saved quest list and call Quest_FinishPhase with
 * the next phase index when a phase's condition is met. The chat coroutines share many temp fields
 * (current NPC, chat data, phase, text and reply order, quest data). ChatContinue reads and
 * advances those fields, restarts the matching coroutine, and calls ChatFinish when nothing is
 * left to show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using DG.Tweening;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MyScripts.GameDesign.GameLogic
{
    public partial class GameManager 
    {
        // QUEST
        private void Quest_Random_Generate()
        {
            // The waiting-list count is read before anything is added, so it counts only letters
            // from earlier days.
            int totalOfOpenQuests = GetSavedDataWorld.GetOpenQuestsWaitingList.Count;
            // With alwaysCreateOpenQuests set, the random skip is bypassed, but the cap on
            // simultaneous open quests below still applies.
            if (!alwaysCreateOpenQuests)
            {
                // The integer Random.Range excludes its upper bound, so the roll is 0 to 14. For
                // example, with chancesToGetOpenQuest at 10, rolls 11 to 14 skip the day, which is
                // 4 chances in 15. While one or zero letters wait, this roll is never made.
                if (totalOfOpenQuests > 1 && Random.Range(0, 15) > chancesToGetOpenQuest)
                {
                    Debug.Log("GameManager: no Open Quest created for this day.");
                    return;
                }
            }

            // This is a hard cap that holds even when alwaysCreateOpenQuests is on. The count is
            // taken before adding, so at most openQuestSimultaneously letters can wait at once.
            if (totalOfOpenQuests >= openQuestSimultaneously)
            {
                Debug.Log("GameManager: too many Open Quests waiting in list, canceling the day creation.");
                return;
            }

            // A null result means no open quest qualifies for the current saved quest list. That
            // case is logged and the day ends with no letter.
            QuestData questDataGenerate =
                QuestManager.Instance.GetRandomOpenQuest(GetSavedDataWorld.GetQuestsList); // rng
            if (questDataGenerate == null)
            {
                Debug.Log("GameManager: Not possible to create RNG Open Quest, player needs to get to know more npcs!");
                return;
            }

            // A quest with no phases is rejected here, because Random.Range(0, 0) below would give
            // phase 0 and index past the array later.
            if (questDataGenerate.GetQuestPhases.Length == 0)
            {
                Debug.LogError("GameManager: ERROR: there is no phase to generate");
                return;
            }

            int npcId = -1;
            // This maps the quest giver to the prop id used for the letter. Every listed NPC maps
            // to the same prop, while the player character and parents leave npcId at -1 so the
            // next check stops creation. Any character id not listed throws.
            switch (questDataGenerate.GetCharacterId)
            {
                case CharacterIds.Trader:
                case CharacterIds.Herbalist:
                case CharacterIds.Witch:
                case CharacterIds.Mechanic:
                case CharacterIds.Elder:
                case CharacterIds.Captain:
                case CharacterIds.Beggar:
                case CharacterIds.Doctor:
                case CharacterIds.Professor:
                case CharacterIds.StudentFemale:
                case CharacterIds.StudentMale:
                case CharacterIds.Guard:
                case CharacterIds.PubOwner:
                case CharacterIds.Fisherman:
                case CharacterIds.Artist:
                case CharacterIds.Pilot:
                    npcId = 139; // Quest_Letter_Box | normal letter
                    break;
                case CharacterIds.PlayerCharacter:
                    break;
                case CharacterIds.PlayerParents:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // This catches the player and parent cases from the switch, which have no letter prop.
            if (npcId == -1)
            {
                Debug.LogError("GameManager: ERROR: no NPC id found for Open Quest");
                return;
            }

            // random quest phase
            int randomPhase = Random.Range(0, questDataGenerate.GetQuestPhases.Length);

            // A fresh unique owned-prop id is taken and the counter is moved on, so every
            // generated letter gets its own save identity even when the same quest repeats.
            Quest_CreateOpenQuest(questDataGenerate.GetQuestId, GetSavedDataWorld.GetUniqueOwnedPropIdAndSetNext(),
                randomPhase, npcId);
        }

        /// <summary>
        /// Creates one open quest letter. It adds the quest to the player's waiting list first,
        /// then spawns the prop at the slot matching its list position, then records save data
        /// tying the prop to the quest and phase. The host repeats the creation online. The ids
        /// passed in are used as is, so callers on other clients can rebuild the same letter.
        /// </summary>
        public void Quest_CreateOpenQuest(int questListId, int questNewId, int phaseId, int propIdToReference)
        {
            // The quest is looked up by its list id, and its own id and character are what get
            // logged and saved.
            QuestData questToPutAtList = QuestManager.Instance.GetQuestBasedOnId(questListId);

            // add Open Quest to waiting list
            if (!PlayerManager.Instance.OpenQuestAddToWaitingList(questToPutAtList, phaseId,
                propIdToReference, questDaysToSolveOpenQuests))
            {
                // If the waiting list refuses the quest, no prop is spawned and no save data is
                // written, so the list and the scene stay in step.
                Debug.Log("GameManager: could not create prop for open quest");
                return;
            }

            // After a successful add the new quest is the last entry. With two letters already
            // waiting, the count is 3 and the letter uses spawn slot 2. Each waiting letter
            // therefore lands on its own slot, in order.
            int openQuestWaitingListTotal = GetSavedDataWorld.GetOpenQuestsWaitingList.Count - 1; // the new letter's own place (the list already holds it)

            // creates prop
            GameObject thePropCreated = CreateObjectProp(propIdToReference,
                questLetterSpawnPlaces[openQuestWaitingListTotal].position,
                questLetterSpawnPlaces[openQuestWaitingListTotal].rotation, questNewId, false);

            // The spawned prop is expected to carry an InteractionHandler; its prefab instance id
            // goes into the save record.
            InteractionHandler theInteractionHandler = thePropCreated.GetComponent<InteractionHandler>();

            // The save record is keyed by questNewId, stamped with the current date, and captures
            // the spawned transform.
            PropSaveData thePropSaveData = GetSavedDataWorld.AddNewCreatedProp(
                questNewId, 
                theInteractionHandler.GetPrefabInstanceId,
                GetCurrentDate,
                thePropCreated.transform);

            // Tagging the prop's save data with quest id and phase links the letter back to its
            // quest, then the handler is given that same record so it is marked as player-owned.
            thePropSaveData.SetQuestDetailsForProp(questToPutAtList.GetQuestId, phaseId);
            theInteractionHandler.SetOwnedByPlayer(thePropSaveData);

            Debug.Log("GameManager: Random Open Quest created - " + questToPutAtList.GetQuestId + ", NPC: " +
                      questToPutAtList.GetCharacterId);

            // Only the master client broadcasts. Other clients, and single player, create the
            // letter locally only.
            if (IsMultiplayer == true && IsMasterClient == true)
            {
                QuestManager.Instance.Online_CreateOpenQuest(questListId, questNewId, phaseId, propIdToReference);
            }
        }

        /// <summary>
        /// Adds or updates a side quest at the given phase, defaulting to the first. In multiplayer
        /// it is sent online only when sendOnline is true, so a call that came from the network can
        /// pass false.
        /// </summary>
        public void Quest_CreateSideQuest(QuestData quest, int phaseId = 0, bool sendOnline = false)
        {
            PlayerManager.Instance.QuestAddOrUpdate(quest, phaseId, false);
            Debug.Log("GameManager: Side Quest created - " + quest.GetQuestId);

            if (IsMultiplayer == true) // if multiplayer, send to host
            {
                if (sendOnline == true)
                {
                    QuestManager.Instance.Online_Quest_JustAddQuest(quest.GetQuestId, phaseId);
                }
            }
        }

        /// <summary>
        /// Scans every unfinished quest flagged as completable by item collection. It finishes the
        /// running phase when the player holds every required item in enough quantity. Phases that
        /// finish through an interaction or watering a crop are skipped, so those are left to their
        /// own checks.
        /// </summary>
        private void Quest_CheckIfCanCompleteByItemCollect()
        {
            // I really hate this method...it's made with a lot of loops (I hate performance issues)

            // get all incompleted quests
            for (var i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                QuestSaveData questSavedData = GetSavedDataWorld.GetQuestsList[i];
                if (questSavedData.IsCompleted == false && questSavedData.CanCompleteByItemCollect == true)
                {
                    QuestData questData = QuestManager.Instance.GetQuestBasedOnId(questSavedData.GetQuestId);
                    // The running phase index is used directly into the phase array, so saved
                    // phase values must stay inside the quest's phase range.
                    QuestDataPhase questPhase = questData.GetQuestPhases[questSavedData.GetPhaseRunning];

                    // only complete by item collect if the quest must NOT complete by player interaction
                    if (questPhase.GetCompleteWhenDoInteraction == CharacterInteraction.None &&
                        !questPhase.GetCompleteCustomWaterCrop)
                    {
                        // check able to complete quest by item collect
                        int missingItems = 0;

                        // missingItems is a tri-state: 0 means no requirement list was checked, 1
                        // means something is missing, 2 means every checked requirement was met.
                        // Only 2 finishes the phase, so a phase with neither list stays open.
                        if (questPhase.GetCompleteWhenInInventory.ItemsFromCreationData != null)
                        {
                            missingItems = 2; // starts to false

                            // For each required entry, the player's saved item with that id must
                            // exist with quantity at least the required amount. The first failure
                            // marks the phase missing and stops the scan.
                            var n = questPhase.GetCompleteWhenInInventory.ItemsFromCreationData.GetItemsRequired;
                            for (int j = 0; j < n.Length; j++)
                            {
                                // if player has the item data
                                ItemSaveData playerItemFound =
                                    playerCharacterData.GetSavedItemByItemId(n[j].TheItem.GetItemDataId);
                                if (playerItemFound != null)
                                {
                                    // if player has the item in the needed QUANTITY
                                    if (playerItemFound.GetQuantity >= n[j].Quantity)
                                    {
                                        continue;
                                    }
                                    else // no quantity needed
                                    {
                                        missingItems = 1; // will be used to check at last
                                        break;
                                    }
                                }
                                else
                                {
                                    // no item found
                                    missingItems = 1; // will be used to check at last
                                    break;
                                }
                            }
                        }

                        // The inventory list is checked only if the creation list did not already
                        // fail. For example, with the creation items met (2) and an empty normal
                        // list, the value stays 2 and the phase completes. With a normal list
                        // present it is reset to 2 and re-checked, so both lists must pass.
                        if (missingItems != 1 && questPhase.GetCompleteWhenInInventory.NormalItemsFromInventory.Length > 0)
                        {
                            missingItems = 2; // starts to false
                            var n = questPhase.GetCompleteWhenInInventory.NormalItemsFromInventory;
                            for (int j = 0; j < n.Length; j++)
                            {
                                // if player has the item data
                                ItemSaveData playerItemFound =
                                    playerCharacterData.GetSavedItemByItemId(n[j].TheItem.GetItemDataId);
                                if (playerItemFound != null)
                                {
                                    // if player has the item in the needed QUANTITY
                                    if (playerItemFound.GetQuantity >= n[j].Quantity)
                                    {
                                        continue;
                                    }
                                    else // no quantity needed
                                    {
                                        missingItems = 1; // will be used to check at last
                                        break;
                                    }
                                }
                                else
                                {
                                    // no item found
                                    missingItems = 1; // will be used to check at last
                                    break;
                                }
                            }
                        }

                        // The next phase index is passed, along with whether the quest supports
                        // multiplayer, which Quest_FinishPhase uses.
                        if (missingItems == 2)
                        {
                            // complete quest
                            Debug.Log("Quest " + questSavedData.GetQuestId + ", phase " + questSavedData.GetPhaseRunning +
                                      " completed by custom item requirements.");
                            Quest_FinishPhase(questSavedData.GetQuestId, questSavedData.GetPhaseRunning + 1,
                                questData.IsMultiplayerAvailable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the running phase of unfinished build-flagged quests once a prop linked to the
        /// phase's creation data exists in the saved world. Interaction and crop-watering phases
        /// are left out, as in the item check.
        /// </summary>
        private void Quest_CheckIfCanCompleteByBuild()
        {
            // get all incompleted quests
            for (var i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                QuestSaveData questSavedData = GetSavedDataWorld.GetQuestsList[i];
                if (questSavedData.IsCompleted == false && questSavedData.CanCompleteByBuildSomething == true)
                {
                    QuestData questData = QuestManager.Instance.GetQuestBasedOnId(questSavedData.GetQuestId);
                    QuestDataPhase questPhase = questData.GetQuestPhases[questSavedData.GetPhaseRunning];

                    // only complete by build if the quest must NOT complete by player interaction
                    if (questPhase.GetCompleteWhenDoInteraction == CharacterInteraction.None &&
                        !questPhase.GetCompleteCustomWaterCrop)
                    {
                        // A phase flagged for building but with no creation data never completes
                        // through this path.
                        CreationData creationData = questPhase.GetCompleteWhenYouBuildCreation;
                        if (creationData != null)
                        {
                            // if player already has this prop in the scene
                            if (GetSavedDataWorld.GetPropByPrefabId(creationData.GetPropIdLinked) != null)
                            {
                                Debug.Log("Quest " + questSavedData.GetQuestId + ", phase " + questSavedData.GetPhaseRunning +
                                          " completed by prop built with creation mode.");
                                Quest_FinishPhase(questSavedData.GetQuestId, questSavedData.GetPhaseRunning + 1,
                                    questData.IsMultiplayerAvailable);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called with the interaction the player just did. Every unfinished quest whose running
        /// phase asks for exactly that interaction moves to its next phase, so one interaction can
        /// advance several quests in the same pass.
        /// </summary>
        public void Quest_CheckIfCanCompleteByPlayerInteraction(CharacterInteraction playerInteraction)
        {
            // get all incompleted quests
            for (var i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                QuestSaveData questSavedData = GetSavedDataWorld.GetQuestsList[i];
                if (questSavedData.IsCompleted == false)
                {
                    QuestData questData = QuestManager.Instance.GetQuestBasedOnId(questSavedData.GetQuestId);
                    QuestDataPhase questPhase = questData.GetQuestPhases[questSavedData.GetPhaseRunning];

                    // Crop-watering phases are excluded so they only finish through
                    // Quest_CheckIfCanCompleteByCustom_WaterCrop.
                    if (!questPhase.GetCompleteCustomWaterCrop)
                    {
                        // if player did interaction needed by quest
                        if (questPhase.GetCompleteWhenDoInteraction == playerInteraction)
                        {
                            Debug.Log("Quest phase finish by player interaction: " + playerInteraction);
                            Quest_FinishPhase(questSavedData.GetQuestId, questSavedData.GetPhaseRunning + 1,
                                questData.IsMultiplayerAvailable);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Finishes every unfinished quest whose running phase is marked as a crop-watering phase.
        /// It does not look at which crop was watered.
        /// </summary>
        public void Quest_CheckIfCanCompleteByCustom_WaterCrop()
        {
            // get all incompleted quests
            for (var i = 0; i < GetSavedDataWorld.GetQuestsList.Count; i++)
            {
                QuestSaveData questSavedData = GetSavedDataWorld.GetQuestsList[i];
                if (questSavedData.IsCompleted == false)
                {
                    QuestData questData = QuestManager.Instance.GetQuestBasedOnId(questSavedData.GetQuestId);
                    QuestDataPhase questPhase = questData.GetQuestPhases[questSavedData.GetPhaseRunning];

                    // if player is watering the crop of the current phase
                    if (questPhase.GetCompleteCustomWaterCrop)
                    {
                        Debug.Log("Quest phase finish by watering crop...");
                        Quest_FinishPhase(questSavedData.GetQuestId, questSavedData.GetPhaseRunning + 1,
                            questData.IsMultiplayerAvailable);
                    }
                }
            }
        }

        /// <summary>
        /// Coroutine that waits one physics step before completing a quest.
        /// </summary>
        public IEnumerator Quest_CompleteQuest(int questId, bool castOnline = false)
        {
            yield return new WaitForFixedUpdate();

            // && binds tighter than ||, so the local branch runs when castOnline is false, or when
            // this is a multiplayer non-master client. Only a master or single-player call with
            // castOnline true sends the request with the quest's current phase.
            if (IsMultiplayer == true && IsMasterClient == false || castOnline == false)
            {
                // local
                PlayerManager.Instance.QuestComplete(questId);
            }
            else
            {
                // online, send to master
                Quest_RequestCompleting(questId, Quest_GetCurrentPhase(questId));
            }

            // The trailing yield just ends the coroutine after one more frame.
            yield return null;
        }

        /// <summary>
        /// Returns the running phase of the first unfinished save entry with this quest id, or -1
        /// when there is none. That covers a quest that is missing or already completed.
        /// </summary>
        private int Quest_GetCurrentPhase(int questId)
        {
            List<QuestSaveData> list = GetSavedDataWorld.GetQuestsList;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].GetQuestId == questId && list[i].IsCompleted == false)
                {
                    return list[i].GetPhaseRunning;
                }
            }

            return -1;
        }

        #region patch note (0.6.00) - ChatWithNpc method -> renamed: ChatStartWithNpc

        /// <summary>
        /// Shows one step of an NPC conversation. A first call stores the NPC, chat data and
        /// controller in temp fields and resets every counter. Later calls from ChatContinue pass
        /// firstStart false and rely on those fields to show the next text, a reply to a chosen
        /// answer, or the answer list.
        /// </summary>
        public IEnumerator ChatStartWithNpc(CharacterIds npcId,
            NpcChatPhase[] npcChatPhaseArray, bool firstStart, NpcController npcController)
        {
            Debug.Log("GameManager: ================== Chat start with NPC");
            if (firstStart == true)
            {
                tempNpcId = npcId;
                tempNpcChatData = npcChatPhaseArray;
                tempNpcController = npcController;
                tempNpcChatPhaseOrder = 0; // resets
                tempNpcChatTextOrder = 0; // resets
                // A reply order of -1 means no answer has been chosen. Any value of 0 or more
                // selects an entry in the phase's reply text codes.
                tempNpcReplyOrder = -1; // resets
                tempNpcChatWaitingAnswer = false; // resets
                // This clears the cancel flag set by ChatContinue_CancelQuest, so a refusal from
                // an earlier chat does not carry into this one.
                _tempOpenQuestTempAnswer = false; // resets

                SetGameState(GameState.RunningNpcChat);

                // let player know how much he or she can boost the relationship checking reply option
                playerHud.ChatRelationshipBonusToggle(false, 0);

                CursorToggle(true, forceToggle: false);
            }

            yield return new WaitForFixedUpdate();
            // Clicks are ignored until the text for this step has finished, and the flag is
            // switched back on at the end of each path.
            chatWaitingToContinue = false; // turn off chat logic for mouse click

            // to be sure we disable answer window and continue chat button
            playerHud.ChatAnswersWindowToggle(false, null);
            playerHud.ChatContinueButtonToggle(false);

            // npc animation
            if (tempNpcChatData[tempNpcChatPhaseOrder].GetDoNotChangeNpcAnimation == false)
            {
                tempNpcController.SendAnimationToPlay(
                    tempNpcChatData[tempNpcChatPhaseOrder].GetAnimationActionId,
                    true, true);
            }

            yield return new WaitForFixedUpdate();

            // show npc expression
            tempNpcController.ChangeFaceTemporary(
                tempNpcChatData[tempNpcChatPhaseOrder].GetFaceToChat);

            // START OF TEXT CHECK

            if (tempNpcReplyOrder >= 0 &&
                tempNpcChatData[tempNpcChatPhaseOrder].GetNpcReplyTextCodes.Length > 0)
            {
                // NPC is replying the text, show it...
                
                Debug.Log("Chat check: npc has reply order and npc has text codes to reply.");

                // When the NPC is collecting quest items, the target phase's delivery list is
                // checked against the inventory. Only a full match with reply 0 removes them.
                if (tempAskingItemsForQuest == true)
                {
                    Debug.Log("Chat check: asking for items for quest.");

                    int itemsFound = 0;
                    int n = tempQuestData.GetQuestPhases[tempQuestPhase].GetNpcAsTarget.ItemsToDeliver.Length;
                    // Matched inventory entries and the quantities to take are gathered first and
                    // removed only after every requirement is known to be met. A partial match
                    // therefore removes nothing.
                    List<ItemSaveData> itemsIdToRemove = new List<ItemSaveData>(); // for security
                    List<int> itemsQtyToRemove = new List<int>(); // for security
                    
                    for (int i = 0; i < n; i++)
                    {
                        var item = tempQuestData.GetQuestPhases[tempQuestPhase].GetNpcAsTarget.ItemsToDeliver[i]
                            .TheItem;
                        var itemQty = tempQuestData.GetQuestPhases[tempQuestPhase].GetNpcAsTarget.ItemsToDeliver[i]
                            .Quantity;

                        // do it only if it's not debugging
                        if (_debugSolveOpenQuest.isOn == false)
                        {
                            for (int j = 0; j < playerCharacterData.GetItemsInventory.Count; j++)
                            {
                                ItemSaveData playerItem = playerCharacterData.GetItemsInventory[j];
                                // Stackable items need a single stack holding at least the
                                // required quantity, and smaller stacks are passed over.
                                // Non-stackable items are gathered one entry per match until
                                // enough entries share the id. For example, three required and
                                // three matching entries in the inventory counts as found on the
                                // third.
                                if (item.GetItemDataId == playerItem.GetItemDataId)
                                {
                                    if (item.IsStackable)
                                    {
                                        if (itemQty > playerItem.GetQuantity) // missing quantity items...
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            itemsIdToRemove.Add(playerItem);
                                            itemsQtyToRemove.Add(itemQty);
                                            itemsFound++;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        itemsIdToRemove.Add(playerItem);
                                        itemsQtyToRemove.Add(1);
                                        if (itemsIdToRemove.Count(x => x.GetItemDataId == item.GetItemDataId) >= itemQty)
                                        {
                                            itemsFound++;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With the debug solve toggle on, every requirement counts as found
                            // and, below, nothing is removed from the inventory.
                            itemsFound++;
                        }
                    }

                    // Items are handed over only when all are found and the player chose answer 0.
                    // Answer 1 with all items present still takes the else branch and shows the
                    // normal refusal reply.
                    if (itemsFound >= n && tempNpcReplyOrder == 0)
                    {
                        // if reply order is ZERO it means YES
                        Debug.Log("Quest check in npc chat: all items found.");
                        // This result is read by ChatContinue to choose between finishing the
                        // phase and closing the quest unfinished.
                        tempItemsForQuestFound = true;

                        yield return StartCoroutine(ChatExecuteRead(tempNpcId,
                            tempNpcChatData[tempNpcChatPhaseOrder].GetNpcReplyTextCodes[0],
                            true,false, 
                            npcManager.GetNpcAvatarByFaceId(tempNpcId, 
                                tempNpcChatData[tempNpcChatPhaseOrder].GetFaceToChat)));

                        // do it only if it's not debugging
                        if (_debugSolveOpenQuest.isOn == false)
                        {
                            // remove all items...
                            Debug.Log("Deleting items for quest: " + itemsIdToRemove.Count);
                            // The two lists are filled in step, so index i1 pairs each entry with
                            // the quantity to take from it.
                            for (int i1 = 0; i1 < itemsIdToRemove.Count; i1++)
                            {
                                Debug.Log("Deleting item " + i1 + ": " + itemsIdToRemove[i1].GetItemDataId);
                                InventoryDeleteItem(itemsIdToRemove[i1], itemsQtyToRemove[i1]);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("Quest check in npc chat: still items missing for quest.");
                        tempItemsForQuestFound = false;

                        // Choosing yes without the items shows the quest's overall-use text with
                        // the normal face. Choosing no shows the phase's second reply text.
                        if (tempNpcReplyOrder == 0) // show item missing message
                        {
                            yield return StartCoroutine(ChatExecuteRead(tempNpcId,
                                tempQuestData.GetQuestPhases[tempQuestPhase].GetNpcAsTarget.TextIdOverallUse,
                                true, false, 
                                npcManager.GetNpcAvatarByFaceId(tempNpcId, FaceTextureOrder.Normal)));
                        }
                        else // show normal no message
                        {
                            yield return StartCoroutine(ChatExecuteRead(tempNpcId,
                                tempNpcChatData[tempNpcChatPhaseOrder].GetNpcReplyTextCodes[1],
                                true, false, 
                                npcManager.GetNpcAvatarByFaceId(tempNpcId, 
                                    tempNpcChatData[tempNpcChatPhaseOrder].GetFaceToChat)));
                        }
                    }
                }
                else
                {
                    // other regular chat (show text/reply)
                    Debug.Log("Check npc chat: execute normal chat text (show text)...");
                    // For normal chats, the chosen reply order picks the reply text directly, so
                    // every answer needs a reply text at the same index.
                    yield return StartCoroutine(ChatExecuteRead(tempNpcId,
                        tempNpcChatData[tempNpcChatPhaseOrder].GetNpcReplyTextCodes[tempNpcReplyOrder],
                        true, false, 
                        npcManager.GetNpcAvatarByFaceId(tempNpcId, 
                            tempNpcChatData[tempNpcChatPhaseOrder].GetFaceToChat)));
                }

                // A true loop flag for the chosen reply steps the phase back one and resets the
                // text order. ChatContinue's phase advance then returns to this question phase, so
                // the same question is asked again.
                if (tempNpcChatData[tempNpcChatPhaseOrder].GetNpcLoopQuestion.Length > 0)
                {
                    // if this answer (the one choosen by player) has a QUESTION active
                    try
                    {
                        if (tempNpcChatData[tempNpcChatPhaseOrder].GetNpcLoopQuestion[tempNpcReplyOrder] == true)
                        {
                            tempNpcChatPhaseOrder -= 1;
                            tempNpcChatTextOrder = 0; // reset text
                        }
                    }
                    catch (Exception e)
                    {
                        // This fires when the loop-flag array is shorter than the reply index. It
                        // is logged with the NPC type and rethrown, so the coroutine stops.
                        Debug.LogError("GameManager: ERROR: npc reply loop order is wrong (" +
                                       tempNpcController.GetNpcIdType + "), maybe array null - " + e);
                        throw;
                    }
                }

                Debug.Log("Check npc chat: finished showing texts and show continue button.");

                yield return new WaitForFixedUpdate();

                // general code
                {
                    // Clearing the reply order makes the next ChatContinue take the normal text
                    // path instead of replaying this reply.
                    tempNpcReplyOrder = -1; // disable reply

                    chatWaitingToContinue = true; // turn on chat logic for mouse click
                    playerHud.ChatContinueButtonToggle(true);

                    tempNpcChatWaitingAnswer = false; // player cannot choose answers
                }
            }
            else // NPC has no reply, just show text
            {
                Debug.Log("Chat check: npc has no reply order, executing show texts...");

                // no reply order
                tempNpcReplyOrder = -1; // disable reply

                // The text order picks which of the phase's texts to show. ChatContinue moves it
                // on by one per click.
                yield return StartCoroutine(ChatExecuteRead(tempNpcId,
                    tempNpcChatData[tempNpcChatPhaseOrder].GetNpcTextCodes[tempNpcChatTextOrder],
                    true, false, 
                    npcManager.GetNpcAvatarByFaceId(tempNpcId, 
                        tempNpcChatData[tempNpcChatPhaseOrder].GetFaceToChat)));
                yield return new WaitForFixedUpdate();

                // used for reading (no item collect call)
                chatWaitingToContinue = true; // turn on chat logic for mouse click


                // if there is no more text to show but there are textCodes for answers, allow player to choose
                if (tempNpcChatTextOrder >= tempNpcChatData[tempNpcChatPhaseOrder].GetNpcTextCodes.Length - 1 &&
                    tempNpcChatData[tempNpcChatPhaseOrder].GetAnswersTextCodes.Length > 0)
                {
                    Debug.Log("Chat check: showing answers to player...");

                    // show answers to player
                    string[] answers =
                        new string[tempNpcChatData[tempNpcChatPhaseOrder].GetAnswersTextCodes.Length];
                    for (int i = 0; i < answers.Length; i++)
                    {
                        answers[i] = Language_GetNpc(tempNpcId,
                            tempNpcChatData[tempNpcChatPhaseOrder].GetAnswersTextCodes[i]);
                        // Each answer gets its codes replaced with the default chat colour, unlike
                        // the main text, which uses the answer colour in ChatExecuteRead.
                        answers[i] = GetTextReplacedByCodes(true, answers[i], chatDefaultColor);
                    }

                    playerHud.ChatAnswersWindowToggle(true, answers);

                    tempNpcChatWaitingAnswer = true; // player can choose an answer
                }
                else
                {
                    Debug.Log("Chat check: no answers to show to player, show continue button...");

                    playerHud.ChatContinueButtonToggle(true);

                    tempNpcChatWaitingAnswer = false; // player cannot choose answers

                    // if open quest, must show choice too...
                    if (tempQuestData != null)
                    {
                        if (tempQuestData.GetQuestType == QuestType.OpenQuest)
                        {
                            playerHud.ChatContinueButtonToggle(false);
                            playerHud.QuestAcceptanceWindowToggle(true);
                        }
                    }
                }
            }
        }

        #endregion

        #region patch note (0.6.00) - ChatWithPropLetter method -> renamed: ChatStartPropChat

        /// <summary>
        /// Shows one page of a prop or letter chat. A start call stores the data and whether it is
        /// a letter, then resets the page to 0. Later pages come from ChatContinue with start
        /// false, which also passes fromItem false, so only the first page can read an item
        /// description.
        /// </summary>
        public IEnumerator ChatStartPropChat(PropChatData propChatDataArray,
            bool isLetter, bool fromItem, bool start)
        {
            if (start == true)
            {
                tempPropChatDataArray = propChatDataArray;
                tempPropChatDataIsLetter = isLetter;
                tempPropChatDataOrder = 0;

                SetGameState(GameState.RunningPropChat);

                // let player know how more he or she can boost the relationship checking reply option
                playerHud.ChatRelationshipBonusToggle(false, 0);

                CursorToggle(true, forceToggle: false);
            }

            yield return new WaitForFixedUpdate();
            chatWaitingToContinue = false; // turn off chat logic for mouse click

            // to be sure we disable answer window and continue chat button
            playerHud.ChatAnswersWindowToggle(false, null);
            playerHud.ChatContinueButtonToggle(false);

            if (tempPropChatDataIsLetter == true)
            {
                // Letters read from their message data, using the message's character and its text
                // codes. Plain prop chats read from the prop's own text codes as the player
                // character.
                yield return StartCoroutine(ChatExecuteRead(tempPropChatDataArray.GetMessageDataRef.GetCharacterId,
                    tempPropChatDataArray.GetMessageDataRef.GetTextCodes[tempPropChatDataOrder],
                    false,false));
            }
            else // normal chat
            {
                yield return StartCoroutine(ChatExecuteRead(CharacterIds.PlayerCharacter, 
                    tempPropChatDataArray.GetChatTextCodes[tempPropChatDataOrder],
                    false, fromItem));
            }
            
            yield return new WaitForFixedUpdate();

            // since no answers are available, show the continue button!
            chatWaitingToContinue = true; // turn on chat logic for mouse click
            playerHud.ChatContinueButtonToggle(true);
        }

        #endregion

        #region patch note (0.6.00) ChatExecuteText method -> renamed: ChatExecuteRead

        /// <summary>
        /// Loads one text, resolves it by source, fills in codes, and plays it letter by letter.
        /// The source is an item description when isItem is set, otherwise the NPC language table
        /// for NPCs, or the dialogue table.
        /// </summary>
        private IEnumerator ChatExecuteRead(CharacterIds charId, string textCode,
            bool isNpc = false, bool isItem = false, Sprite npcAvatar = null)
        {
            chatTextLoaded = ""; // resets text first
            chatLetterLoaded = "";

            playerHud.ChatWindowToggle(true);
            playerHud.ChatNpcWindowToggle(true);

            // While this is true the text reveals gradually. Setting it false elsewhere makes the
            // reveal coroutine show the whole text at once.
            showingChatLetters = true; // turns on skip text feature here

            // player HUD setting
            playerHud.ChatNpcCharacterName(charId, npcAvatar);

            // loads all texts in chat
            if (isItem == false)
            {
                chatTextLoaded = isNpc ? Language_GetNpc(charId, textCode) : Language_GetDialogues(textCode); 
            }
            else
            {
                chatTextLoaded = Language_GetItemDescription(textCode);
            }

            chatTextLoaded = GetTextReplacedByCodes(true, chatTextLoaded, chatAnswerColor);

            // shows npc chat
            yield return StartCoroutine(nameof(ChatShowTextLetterByLetter));
        }
        
        /// <summary>
        /// Reveals chatTextLoaded one character at a time, waiting chatTextSpeed between visible
        /// characters. A rich-text tag from '&lt;' to '&gt;' is appended with no display or wait,
        /// so tags never appear half-written. For example, "Hi &lt;b&gt;x" shows H, i and space one
        /// by one, adds &lt;b&gt; instantly, then shows x.
        /// </summary>
        private IEnumerator ChatShowTextLetterByLetter()
        {
            // letter by letter
            bool skip = false; // avoids tag core

            foreach (char c in chatTextLoaded.ToCharArray())
            {
                // Skipping puts the complete text on screen and ends the coroutine, so the rest of
                // the characters are not processed.
                if (showingChatLetters == false)
                {
                    chatLetterLoaded = ""; // resets
                    chatLetterLoaded = chatTextLoaded;
                    playerHud.ChatSetText(chatLetterLoaded);
                    yield break;
                }

                chatLetterLoaded += c.ToString();
                // The '<' check comes after the character is appended, so the opening bracket
                // joins the text but starts skip mode instead of being displayed alone.
                if (c != char.Parse("<") && skip == false) // cool effect but may use more CPU...
                {
                    playerHud.ChatSetText(chatLetterLoaded);
                    yield return new WaitForSeconds(chatTextSpeed);
                }
                else if (skip == false)
                {
                    skip = true; // ignore next letters
                }
                else // skipping
                {
                    if (c == char.Parse(">"))
                    {
                        skip = false; // continues normal speed letter by letter
                    }
                }
            }
        }

        #endregion

        // QUEST

        public void ChatContinue_CancelQuest()
        {
            // Marks the open quest as refused before continuing. ChatContinue reads this flag once
            // the quest chat ends and fails the quest instead of moving on.
            _tempOpenQuestTempAnswer = true;
            ChatContinue();
        }
        /// <summary>
        /// Moves any running chat or quest dialog on by one step, based on the game state. When
        /// more content remains it restarts the matching coroutine and returns with the chat still
        /// open. Only when a flow is exhausted does it handle quest progress and reach ChatFinish
        /// at the end.
        /// </summary>
        public void ChatContinue()
        {
            // While a quest still has interaction steps left, the quest runner is restarted and
            // the chat stays open.
            if (gameState == GameState.RunningQuest && questStepsInteraction < tempQuestNrOfInteractions)
            {
                Debug.Log("Chat CONTINUE: running quest call again, there are more steps...");

                StartCoroutine(Quest_Run());
                return;
            }

            if (gameState == GameState.RunningQuest)
            {
                Debug.Log("Chat CONTINUE: running quest check...");

                // finish phase
                if (tempLockNpcForChatInQuest == false)
                {
                    Debug.Log("Chat CONTINUE: finishing quest phase (accepted)!");
                    
                    Quest_FinishPhase(tempQuestData.GetQuestId, tempQuestPhase, true);
                }

                if (tempLockNpcForChatInQuest == true)
                {
                    tempLockNpcForChatInQuest = false; // disable to not lock anemore
                }
            }
            else if (gameState == GameState.RunningPropChat)
            {
                Debug.Log("Chat CONTINUE: CHAT RunningPropChat check...");
                // check if chat with prop is finished
                int propChatLenght = tempPropChatDataArray.GetChatTextCodes.Length;
                if (tempPropChatDataIsLetter == true)
                {
                    propChatLenght = tempPropChatDataArray.GetMessageDataRef.GetTextCodes.Length;
                }
                
                // On the last page a letter is added to the message list before the chat closes. A
                // plain prop chat just closes.
                if (tempPropChatDataOrder >= propChatLenght - 1)
                {
                    Debug.Log("Chat CONTINUE: Finished PROP chat interaction, checking letter...");
                    // end of prop/letter chat

                    // if it's a normal prop chat, just close the chat...
                    // else, means it's a letter chat, so, check to add letter to list

                    if (tempPropChatDataIsLetter == true)
                    {
                        Debug.Log("Chat CONTINUE: Added message/letter to list!");
                        MessageAddNewToList(tempPropChatDataArray.GetMessageDataRef, true);
                    }
                }
                else
                {
                    // next text to prop chat or letter
                    Debug.Log("Chat CONTINUE: increased order, continuing to chat prop...");
                    tempPropChatDataOrder++; // next step
                    StartCoroutine(ChatStartPropChat(tempPropChatDataArray,
                        tempPropChatDataIsLetter, false,false));
                    return;
                }
            }
            else if (gameState == GameState.RunningNpcChat) // finish chat with NPC...
            {
                Debug.Log("Chat CONTINUE: CHAT RunningNpcChat check...");

                // if we was waiting for an answer choice and ended loop at reply order...
                if (tempNpcReplyOrder >= 0 &&
                    tempNpcChatData[tempNpcChatPhaseOrder].GetNpcReplyTextCodes.Length > 0)
                {
                    Debug.Log("Chat CONTINUE: NPC has something to say...!");

                    // if NPC is "SAYING SOMETHING" related to our choice (YES OR NO answer), continue chatting...
                    StartCoroutine(ChatStartWithNpc(tempNpcId,
                        tempNpcChatData, false, tempNpcController));
                    return;
                }
                else // main text for chatting (NPC_2 text data)
                {
                    // check with npc chat text (how many texts we have in that phase)
                    // is it the last chat order?
                    if (tempNpcChatTextOrder >= tempNpcChatData[tempNpcChatPhaseOrder].GetNpcTextCodes.Length - 1)
                    {
                        Debug.Log("Chat CONTINUE: Finished NPC chat texts, checking phases!");

                        // is this NPC chat the last?
                        if (tempNpcChatPhaseOrder >= tempNpcChatData.Length - 1)
                        {
                            Debug.Log("Chat CONTINUE: Finished NPC chat phases too!");
                        }
                        else
                        {
                            // next part of npc chat
                            tempNpcChatPhaseOrder++;
                            tempNpcChatTextOrder = 0; // resets text order
                            // Gets into next phase of chat text
                            StartCoroutine(ChatStartWithNpc(tempNpcId,
                                tempNpcChatData, false, tempNpcController));
                            return;
                        }
                    }
                    else
                    {
                        Debug.Log("Chat CONTINUE: npc chat order increased");
                        tempNpcChatTextOrder++; // next npc chat text
                        // Gets into next chat text
                        StartCoroutine(ChatStartWithNpc(tempNpcId,
                            tempNpcChatData, false, tempNpcController));
                        return;
                    }

                    // moving quest if active it
                    if (tempOnChatFromQuest == true && tempCompletePhaseAfterFinishChat == false)
                    {
                        Debug.Log("Chat CONTINUE: Moving on quest after chat interaction!");
                        tempOnChatFromQuest = false;

                        // this will be used to lock player and NPC to keep chatting until player wants to complete quest or not
                        if (_tempOpenQuestTempAnswer == true)
                        {
                            Debug.Log("Chat CONTINUE: finishing quest phase (CANCELED)!");
                            
                            Quest_Failed(tempQuestData, tempQuestPhase, false, true);
                            
                            ChatFinish();
                            _tempOpenQuestTempAnswer = false;
                            return;
                        }
                        
                        // Going back to RunningQuest and moving the step counter hands control to
                        // the next quest step, without closing through ChatFinish here.
                        SetGameState(GameState.RunningQuest);
                        CursorToggle(true, forceToggle: false);

                        questStepsInteraction++;
                        StartCoroutine(Quest_Run());
                        return;
                    }

                    // moving quest if active it
                    if (tempAskingItemsForQuest == true) // this is an general item collecting (not CraftingData_Collect_SO default)
                    {
                        Debug.Log("Chat CONTINUE: Moving on quest after items checked!");
                        tempAskingItemsForQuest = false;

                        questStepsInteraction++;

                        // if item is missing, text already showed to player
                        if (tempItemsForQuestFound == false)
                        {
                            // let's show player REJECT quest message
                            Quest_CloseAndDontFinish();
                        }
                        else
                        {
                            tempItemsForQuestFound = false; // disable it (did the work needed)
                            // tempQuestPhase is raised before the call, so Quest_FinishPhase gets
                            // the next phase index just like the automatic checks.
                            tempQuestPhase++;
                            Quest_FinishPhase(tempQuestData.GetQuestId, tempQuestPhase, true);
                        }
                    }
                    
                    if (tempQuestData != null)
                    {
                        Debug.Log("Chat CONTINUE: Checking quest phase to finish (tempQuestData not null...");
                    }
                    else
                    {
                        Debug.Log("Chat CONTINUE: Checking quest phase to finish (tempQuestData IS NULL...");
                    }

                    // phase finish
                    // if last debate/chat is about quest completing
                    int idToQuest = tempNpcChatData[tempNpcChatPhaseOrder].GetQuestIdToInteract;
                    int phaseToQuest = tempNpcChatData[tempNpcChatPhaseOrder].GetQuestPhaseToComplete;
                    if ((idToQuest >= 0 && phaseToQuest >= 0) || tempCompletePhaseAfterFinishChat == true)
                    {
                        Debug.Log("Chat CONTINUE: Quest finished by talking to NPC");

                        if (tempCompletePhaseAfterFinishChat == false && idToQuest >= 0)
                        {
                            Debug.Log("Chat CONTINUE: Trying to get quest based on ID...");
                            tempQuestData = QuestManager.Instance.GetQuestBasedOnId(idToQuest);
                            // The phase after the named one is passed on. For example, a chat
                            // naming phase 2 finishes with phase 3.
                            tempQuestPhase = phaseToQuest + 1; // keep moving
                        }

                        // If the flag was set but no quest data is held, or the phase is negative,
                        // nothing is finished and only a warning is logged.
                        if (tempQuestData != null && tempQuestPhase >= 0)
                        {
                            Quest_FinishPhase(tempQuestData.GetQuestId, tempQuestPhase, true);
                        }
                        else
                        {
                            Debug.Log(
                                "WARNING: quest data to check was NULL or tempQuestPhase was -1!");
                        }
                    }
                }
            }
            
            // Reached by ending quests, finished prop or letter chats and finished NPC chats
            // alike. Every branch that keeps the dialog going has returned before this point.
            ChatFinish();
        }
    }
}
