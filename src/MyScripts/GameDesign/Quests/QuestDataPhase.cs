/*
 * Serializable description of one quest phase: flags for how talking to the NPC advances or
 * completes it, chat phases and prefabs to run, optional completion triggers (items held, a
 * creation built, an interaction done, a crop watered), items to remove, an NPC target and a
 * reward. All settings are read through getters; GetNumberOfInteraction is the only computed
 * value. QuestPhaseNpcAsTarget groups the NPC the phase points at, the texts used for it and the
 * items to hand over, with ShouldDeliverItems telling whether any delivery is asked for.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Characters;
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    [System.Serializable]
    public class QuestDataPhase
    {
        [Tooltip("Internal description to remember what this phase is about. Check Quest documentation.")]
        [SerializeField, UsedImplicitly]
        [TextArea(6, 20)]
        private string     descriptionInternal;
        [Tooltip("Set if it is only the player who will talk. Used for quests, not really NPC interaction. "+
                 "If this is TRUE, there should be ONLY ONE chatPhase.")]
        [SerializeField] private bool     onlyPlayerWillSpeak;
        [Tooltip("The NPC will send a chat message to the player when interacting with him/her. Quest will not " +
                 "advance or be completed, because the quest is waiting for some other condition.")]
        [SerializeField] private bool     lockNpcToChat;
        [Tooltip("Set this quest phase to be completed after the player sleeps.")]
        [SerializeField] private bool     sleepToComplete;
        [Tooltip("Complete this phase when talking to NPC and shows the next phase right away. If it is with the " +
                 "'ShouldDeliverItems', the NEXT PHASE SHOULD have that option. ALSO, if you want to make a NPC complete " +
                 "a phase, after just" +
                 " talking to them, add the texts to chat phase in NEXT phase only " +
                 "(but the next phase will be the one active)! Leave it blank for open quests.")]
        [SerializeField] private bool     completeWhenTalkToNpc;
        [Tooltip("This option will make it run the texts phases FROM THE NEXT phase directly from the same phase. " +
                 "Do not use with " +
                 "'completeWhenTalkToNpc' at the same time.")]
        [SerializeField] private bool     _advanceWhenTalkToNpcFromThisPhase;
        [Tooltip("Different from completeWhenTalkToNpc, this one will complete the quest but also show npc normal texts.")]
        [SerializeField] private bool     _talkToNpcAndShowChatToComplete;

        [Header("========= CHAT AND PREFABS")]
        [Tooltip("Phases of the chat, to work with player answers.")]
        [SerializeField] private NpcChatPhase[] chatPhases;
        [Tooltip("Some quests will be heavy scripted and it should instantiate a quest prefab to " +
                 "change camera,player, etc. The instantiated prefabs will be destroyed after the quest call ends.")]
        [SerializeField] private GameObject[] questPhasePrefab;

        [Header("========= CUSTOM COMPLETES")] 
        [Tooltip("Items to complete the quest phase AS SOON as the player gets it in the inventory.")]
        [SerializeField] private QuestItemsToComplete _completeWhenInInventory;
        [Tooltip("Complete this phase when the player builds this creation data.")]
        [SerializeField] private CreationData _completeWhenYouBuildCreation;
        [Tooltip("Complete this phase when the player executes a character interaction.")]
        [SerializeField] private CharacterInteraction _completeWhenDoInteraction;
        [Tooltip("CUSTOM: Complete this phase when the player water a crop")]
        [SerializeField] private bool _completeCustomWaterCrop;
        [Tooltip("Remove these items from inventory when it completes this phase.")]
        [SerializeField] private ItemDataQuantity[] _itemsToRemoveWhenPhaseComplete;

        [Header("========= NPCS AS TARGETS")]
        [Tooltip("Use this when a NPC is the target of this quest phase.")]
        [SerializeField] private QuestPhaseNpcAsTarget npcAsTarget;

        [Header("========= REWARDS")]
        [Tooltip("What rewards the player will get when he/she completes this phase?")]
        [SerializeField] private QuestPhaseReward reward;
        // =================================
        // GETTERS & SETTERS
        // =================================
        public bool GetOnlyPlayerWillSpeak => onlyPlayerWillSpeak;
        public bool GetLockNpcToChat => lockNpcToChat;
        public bool GetSleepToComplete => sleepToComplete;
        // It could be gotten from elsewhere, like the diary game
        public bool GetCompleteWhenTalkToNpc => completeWhenTalkToNpc;
        public bool GetAdvanceWhenTalkToNpcFromThisPhase => _advanceWhenTalkToNpcFromThisPhase;
        public bool GetTalkToNpcAndShowChatToComplete => _talkToNpcAndShowChatToComplete;
        
        
        public NpcChatPhase[] GetChatPhases => chatPhases;
        public GameObject[] GetQuestPhasePrefab => questPhasePrefab;
        
        public QuestItemsToComplete GetCompleteWhenInInventory => _completeWhenInInventory;
        public CreationData GetCompleteWhenYouBuildCreation => _completeWhenYouBuildCreation;
        public CharacterInteraction GetCompleteWhenDoInteraction => _completeWhenDoInteraction;
        public bool GetCompleteCustomWaterCrop => _completeCustomWaterCrop;
        public ItemDataQuantity[] GetItemsToRemoveWhenPhaseComplete => _itemsToRemoveWhenPhaseComplete;
        
        public QuestPhaseReward GetReward => reward;
        
        public QuestPhaseNpcAsTarget GetNpcAsTarget => npcAsTarget;
        // =================================
        // PUBLIC METHODS
        // =================================
        public int GetNumberOfInteraction()
        {
            if (chatPhases.Length > 0)
            {
                var totalInteractions = chatPhases[0].GetNpcTextCodes.Length;
                if (questPhasePrefab.Length > totalInteractions)
                {
                    totalInteractions = questPhasePrefab.Length;
                }

                return totalInteractions;
            }

            return 0;
        }
    }

    [System.Serializable]
    public struct QuestPhaseNpcAsTarget
    {
        public CharacterIds                 NpcId;
        [Tooltip("Text ID for this NPC when you want to show an overall text, act as a joker.")]
        public string                       TextIdOverallUse;
        [Tooltip("Text ID for this NPC to ask if the player has all the items.")]
        public NpcChatPhase[]               ChatAskingForItems;
        [Tooltip("All items that the player needs to deliver to the NPC or quest, in case it has to.")]
        public ItemDataQuantity[]           ItemsToDeliver;

        // =================================
        // GETTERS & SETTERS
        // =================================
        public bool ShouldDeliverItems => ItemsToDeliver.Length > 0;
    }
}
