/*
 * Keeps the authored list of quests and decides which of them run, as one scene-wide instance. At
 * load, CheckAllQuests matches the list against the world save and spawns the initial prefab of
 * each quest that is not completed and suits the demo and multiplayer mode. It then creates any
 * missing starting quests through GameManager and reports back that the check is done. During
 * play, GetRandomOpenQuest and GetSideQuestByNpc pick from the same list by quest type, NPC and
 * player progress. The Online_ methods raise a waiting flag and forward quest actions to
 * MultiplayerMatch only in a multiplayer game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Multiplayer;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    public class QuestManager : JokerBehaviour
    {
        public static QuestManager Instance { get; private set; }

        [Header("======== SETUP DATA")]
        [SerializeField] private GameManager gameManager;
        [Tooltip("Place where initial quests prefabs will spawn to")]
        [SerializeField] private Transform questInitialSpawnParent;
        [Tooltip("DO NOT CHANGE THIS MANUALLY. List of quests to be spawned/created.")]
        [SerializeField, ReadOnly] private List<QuestData> questsList;
        
        [Header("======== CUSTOM CASES")]
        [Tooltip("Quest required to be finished before the open quests, for this character, start happening.")]
        [SerializeField] private QuestData _questReqForCaptain;
        [Tooltip("Quest required to be finished before the open quests, for this character, start happening.")]
        [SerializeField] private QuestData _questReqForElder;
        [Tooltip("Quest that will run at the beginning of the game (or if the player does not have it).")]
        [SerializeField] private QuestData[] _startingQuests;
        
        [Tooltip("Custom spawn points for quests prefabs.")]
        [SerializeField] private Transform[] _prefabsSpawnPoints;
        
        [Header("======== MULTIPLAYER")]
        [Tooltip("To work online.")]
        [SerializeField] private MultiplayerMatch _multiplayerMatch;
        [Tooltip("Other players will request a quest interaction when creating.")]
        [SerializeField, ReadOnly] private bool _multiplayerQuestWaitingRequest;
        
        private void Awake()
        {
            // Any later instance destroys its own GameObject, so the first one to wake stays in
            // Instance.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        public void CheckAllQuests(SaveDataWorld savedData)
        {
            for (var a = 0; a < questsList.Count; a++)
            {
                // A quest with no saved entry gives null here, so it counts as not completed and
                // still spawns its prefab.
                var questSelected = savedData.GetQuestsList.Find
                    (x => x.GetQuestId == questsList[a].GetQuestId);
                if (questSelected != null && questSelected.IsCompleted) { continue; }

                // Demo builds keep only quests marked DemoAvailable, and full builds drop quests
                // marked OnlyWorksForDemo.
                if (IsGameDemo)
                { if (!questsList[a].DemoAvailable) { continue; } }
                else
                { if (questsList[a].OnlyWorksForDemo) { continue; } }

                // Multiplayer keeps only quests available online, and single player drops quests
                // marked multiplayer-only.
                if (IsMultiplayer)
                { if (!questsList[a].IsMultiplayerAvailable) { continue; } }
                else
                { if (questsList[a].IsMultiplayerOnly) { continue; } }
                
                // A quest that passes every filter but has no initial prefab spawns nothing.
                if (questsList[a].GetInitialPrefabData != null)
                {
                    Instantiate(questsList[a].GetInitialPrefabData, questInitialSpawnParent);
                }
            }
            
            // Check if each of starting quests should start:
            for (var a = 0; a < _startingQuests.Length; a++)
            {
                if (gameManager.Quest_CheckIfHasQuestAdded(_startingQuests[a].GetQuestId)) { continue; }
                if (IsMultiplayer && !_startingQuests[a].IsMultiplayerAvailable) { continue; }
                gameManager.Quest_CreateSideQuest(_startingQuests[a]);
            }

            // Await for game manager to finish this check.
            gameManager.Game_QuestsInitialChecked();
        }

        /// <summary>
        /// Scans the whole list. It returns false without adding if the ID already exists, and true
        /// after appending.
        /// </summary>
        public bool AddItemToList(QuestData questToAdd)
        {
            if (questsList.Any(t => t.GetQuestId == questToAdd.GetQuestId)) { return false; }
            questsList.Add(questToAdd);
            return true;
        }

        public void CleanListForMissingQuests()
        {
            // RemoveAt shifts the next element into index a, so a-- makes the loop check that
            // index again. For [A, null, null, B], both nulls are removed and B lands at index 1.
            for (var a = 0; a < questsList.Count; a++)
            {
                if (questsList[a] != null) { continue; }
                Debug.Log("Found missing quest, removing from list.");
                questsList.RemoveAt(a);
                a--;
            }
        }
        
        /// <summary>
        /// Each quest gets its list position as its ID, and the method returns the count, which is
        /// the next free ID. Five quests get IDs 0 to 4, and the return value is 5. Reordering the
        /// list and calling this again changes which ID each quest holds.
        /// </summary>
        public int ResetAllQuestIds()
        {
            var newQId = 0;
            for (var a = 0; a < questsList.Count; a++)
            {
                questsList[a].SetUniqueId(newQId);
                newQId++;
            }
            return newQId;
        }

        public QuestData GetQuestBasedOnId(int questId)
        {
            // Returns the first quest with that ID, or null when none matches.
            return questsList.Find(x => x.GetQuestId == questId);
        }
        
        /// <summary>
        /// A candidate must be an OpenQuest whose Captain or Elder gate quest, if it has one, is
        /// completed. Its NPC must not be the player's spouse or pending wedding partner, and must
        /// appear in the world's list of NPCs the player has interacted with. Candidates still
        /// running (active and not completed) are then removed, and one of the rest is picked at
        /// random. When nothing is left, the result is null.
        /// </summary>
        public QuestData GetRandomOpenQuest(List<QuestSaveData> listOfActiveQuests)
        {
            var npcsInteractList = gameManager.GetSavedDataWorld.GetNpcInteractedList;
            
            // Creates a list of all open quests from NPCs that the player already talked to.
            var openQuestsAvailable = new List<QuestData>();
            for (var a = 0; a < questsList.Count; a++)
            {
                // Open quest type.
                if (questsList[a].GetQuestType != QuestType.OpenQuest) { continue; }
                
                // Captain quests are online.
                if (questsList[a].GetCharacterId == CharacterIds.Captain &&
                    !GameManager.Instance.Quest_CheckIfHasQuestCompleted(_questReqForCaptain.GetQuestId)) { continue; }
                
                // Elder quests are online.
                if (questsList[a].GetCharacterId == CharacterIds.Elder &&
                    !GameManager.Instance.Quest_CheckIfHasQuestCompleted(_questReqForElder.GetQuestId)) { continue; }
                
                // If the player is in a marriage dialogue or is already married, that character needs to be out of "open quests".
                if ((gameManager.GetSavedDataPlayer.IsMarried || gameManager.GetSavedDataPlayer.IsWaitingWedding) &&
                    gameManager.GetSavedDataPlayer.GetMarriedToNpc == questsList[a].GetCharacterId) { continue; }
                
                // The player must talk to the NPC first.
                var foundCharInList = npcsInteractList.Any(t => t.GetNpcId == questsList[a].GetCharacterId);
                
                if (!foundCharInList) { continue; }
                openQuestsAvailable.Add(questsList[a]);
            }

            if (openQuestsAvailable.Count > 0)
            {
                // Check if the NPC does not already have this quest running.
                
                for (var a = 0; a < listOfActiveQuests.Count; a++)
                {
                    for (var b = 0; b < openQuestsAvailable.Count; b++)
                    {
                        // For each active, not completed entry, the first candidate with the same
                        // ID is removed. The break then moves on to the next active entry, so the
                        // inner loop never keeps going over the list it just shifted.
                        if (openQuestsAvailable[b].GetQuestId != listOfActiveQuests[a].GetQuestId ||
                            listOfActiveQuests[a].IsCompleted) { continue; }
                        openQuestsAvailable.RemoveAt(b);
                        break;
                    }
                }

                if (openQuestsAvailable.Count > 0)
                {
                    // The integer Range excludes its maximum, so with 3 candidates the index is 0,
                    // 1 or 2, each equally likely.
                    var ran = UnityEngine.Random.Range(0, openQuestsAvailable.Count);
                    return openQuestsAvailable[ran];
                }
            }

            return null;
        }

        /// <summary>
        /// Return the first quest that the NPC_ID has, if it is not already done by the player.
        /// </summary>
        /// <param name="npcId">NPC with quests.</param>
        /// <param name="interactionResult">Interaction running.</param>
        /// <returns>Quest found to be started.</returns>
        public QuestData GetSideQuestByNpc(CharacterIds npcId, NpcInteractionResult interactionResult)
        {
            // List order decides the winner when several side quests of this NPC qualify.
            for (var a = 0; a < questsList.Count; a++)
            {
                var qData = questsList[a];
                if (IsMultiplayer && !qData.IsMultiplayerAvailable) { continue; }
                if (qData.GetCharacterId != npcId) { continue; }
                if (qData.GetQuestType != QuestType.SideQuest) { continue; }
                // This compares enum values, so the interaction result must be at or past the
                // quest's required phase in the enum's declared order.
                if (interactionResult < qData.GetInteractionPhase) { continue; }
                if (gameManager.Quest_CheckIfHasQuestCompleted(qData.GetQuestId)) { continue; }
                return qData;
            }
            return null;
        }

        public Transform GetPrefabsSpawnPoints(int spawnPointId)
        {
            // An index at or past the array length logs an error and returns null.
            if (spawnPointId >= _prefabsSpawnPoints.Length)
            {
                Debug.LogError("QuestManager ERROR: wrong prefab spawn point ID!");
                return null;
            }
            return _prefabsSpawnPoints[spawnPointId];
        }

        #region ONLINE

        public bool IsMultiplayerQuestWaitingRequest => _multiplayerQuestWaitingRequest;

        public void MultiplayerCancelWaitingRequest()
        {
            _multiplayerQuestWaitingRequest = false;
        }

        /// <summary>
        /// Sends the creation to other players only in multiplayer, and leaves the waiting flag as
        /// it is.
        /// </summary>
        public void Online_CreateOpenQuest(int questListId, int questNewId, int phaseId, int propIdToReference)
        {
            if (!IsMultiplayer) { return; }
            _multiplayerMatch.Send_Quest_CreateOpenQuest
                (questListId, questNewId, phaseId, propIdToReference);
        }
        
        public void Online_ActivateOpenQuest(int questIdReference, int questPhaseId, int propOwnedId)
        {
            // The flag is set before the mode check, so it turns true in single player too. The
            // same holds in the Online_ methods below.
            _multiplayerQuestWaitingRequest = true;
            if (!IsMultiplayer) { return; }
            _multiplayerMatch.Send_Quest_ActivateOpenQuest(questIdReference, questPhaseId, propOwnedId);
        }
        
        public void Online_ActivateOtherQuests(int questIdReference, int questPhaseId, int propOwnedId,
            bool askItemsForQuest, bool lockNpcToWaitForAction, bool completeWhenTalkToNpc,
            bool talkNpcAndComplete)
        {
            _multiplayerQuestWaitingRequest = true;
            if (!IsMultiplayer) { return; }
            _multiplayerMatch.Send_Quest_ActivateOtherQuests(questIdReference, questPhaseId,
                propOwnedId, askItemsForQuest, lockNpcToWaitForAction, completeWhenTalkToNpc,
                talkNpcAndComplete);
        }

        public void Online_Quest_FinishPhase(int questIdReference, int questPhaseId)
        {
            _multiplayerQuestWaitingRequest = true;
            if (!IsMultiplayer) { return; }
            _multiplayerMatch.Send_Quest_FinishPhase(questIdReference, questPhaseId);
        }
        
        public void Online_Quest_CancelQuest(int questIdReference, int questPhaseId, bool showUiMsg)
        {
            _multiplayerQuestWaitingRequest = true;
            if (!IsMultiplayer) { return; }
            _multiplayerMatch.Send_Quest_CancelQuest(questIdReference, questPhaseId, showUiMsg);
        }
        
        public void Online_Quest_JustAddQuest(int questIdReference, int questPhaseId)
        {
            _multiplayerQuestWaitingRequest = true;
            if (!IsMultiplayer) { return; }
            _multiplayerMatch.Send_Quest_SimpleAdd(questIdReference, questPhaseId);
        }
        #endregion
    }
}
