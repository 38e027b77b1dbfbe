/*
 * Asset holding every editor-set setting of one quest: debug, multiplayer and demo flags, its id
 * and localization code, its type, related NPC, interaction start point, prefabs to spawn and the
 * ordered phases that make up its progress. Nearly everything is read-only from outside;
 * SetUniqueId and SetAddedToQuestManager are the only writers, assigning the id and marking the
 * asset as registered. Two properties scan the phases to report whether any phase completes
 * through collected items or a built creation. GetPrefabsByPhase maps a phase index to its entry
 * in _prefabsByPhase.
 */
using System;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    [System.Serializable]
    // ScriptableObjects need this class
    public class QuestData: ScriptableObject
    {
        [Header("======== DEBUG / INFO")]
        [Tooltip("Can the player complete this quest?")]
        [SerializeField]private bool _cantCompleteYet;
        [Tooltip("Which phase should we show that we cant complete the quest?")]
        [SerializeField]private int _phaseToShowDebugMsg;
        [Header("======== MULTIPLAYER")]
        [Tooltip("Is this quest available also in multiplayer?")]
        [SerializeField]private bool multiplayerAvailable;
        [Tooltip("Is this quest available ONLY in multiplayer?")]
        [SerializeField]private bool _isMultiplayerOnly;
        [Tooltip("Should the Owl chat instead of the player?")]
        [SerializeField]private bool _owlTellsStory;
        [Header("======== SETUP DATA")]
        [Tooltip("Unique ID. Should NOT be set manually, but by the editor.")]
        [SerializeField]private int questId = -1;
        [Tooltip("Unique name and will work together with localization.")]
        [SerializeField]private string questNameCode = "";
        [Tooltip("Type of quest that will show up to player. Side quests usually have no linked quests."+
                 "Quests that are just UPDATE will not trigger as new quests.")]
        [SerializeField]private QuestType questType;
        [Tooltip("Which NPC should this quest relate to?")] 
        [SerializeField]private CharacterIds _npcId;
        [Tooltip("After finishing this quest, should you get a picture from the moment?")]
        [SerializeField] private bool saveDiaryPic;
        [Header("======== SIDE QUESTS ONLY")]
        [Tooltip("Start this quest when player talks to the NPC, set interaction result to start from!")]
        [SerializeField]private NpcInteractionResult _interactionPhase;
        [Header("======== PREFABS TO SPAWN")]
        [Tooltip("On new game, spawn prefabs where the player can actually get the quest from (not obligatory)")]
        [SerializeField]private GameObject initialPrefabData;
        [Tooltip("At any point, the quest can instantiate prefabs to the player (player will own it)." +
                 "Array order SHOULD be phases.")]
        [SerializeField]private PhasePrefabsCreation[] _prefabsByPhase;
        
        [Header("======== OPEN QUESTS ONLY")]
        [Tooltip("Temporary data to allow or not this quest to be available, IF THIS IS AN OPEN QUEST.")]
        [SerializeField]private bool debugOpenQuestAvailable;
        [Header("======== QUEST PHASES")]
        [Tooltip("Phases that happen when you get the quest. If you add one element, " +
                 "you should add one for each" +
                 "part of the phase below. Also, you SHOULD have in localization document.")]
        [SerializeField]private QuestDataPhase[] questPhases;
        [Header("======== INTERNAL ONLY")]
        [Tooltip("DO NOT CHANGE MANUALLY! This works only for the Unity Editor.")]
        [SerializeField, ReadOnly]private bool alreadyAddedToQuestManager;
        
        [Header("======== DEMO")]
        [Tooltip("Is this quest available in the GAME?")]
        [SerializeField]private bool demoAvailable;
        [Tooltip("Does this should work only for the demo?")]
        [SerializeField]private bool onlyWorksForDemo;
        // =======================================       
        // PUBLIC METHODS
        // =======================================

        public void SetUniqueId(int newId)
        {
            // Stored as given, with no uniqueness or range check in this method.
            questId = newId;
        }

        public void SetAddedToQuestManager()
        {
            alreadyAddedToQuestManager = true;
        }
        
        // =======================================       
        // GETTERS & SETTERS
        // =======================================
        public bool CantCompleteYet => _cantCompleteYet;
        public int GetPhaseToShowDebugMsg => _phaseToShowDebugMsg;
        public bool IsMultiplayerAvailable => multiplayerAvailable;
        public bool IsMultiplayerOnly => _isMultiplayerOnly;
        public bool IsOwlTellsStory => _owlTellsStory;
        
        public int GetQuestId => questId;
        public string GetQuestNameCode => questNameCode;
        public QuestType GetQuestType => questType;
        public CharacterIds GetCharacterId => _npcId;
        public bool GetSaveDiaryPic => saveDiaryPic;
        public GameObject GetInitialPrefabData => initialPrefabData;
        /// <summary>
        /// Indexes past the end give null instead of throwing: with three entries, phaseId 2
        /// returns the third and phaseId 3 returns null.
        /// </summary>
        public PhasePrefabsCreation GetPrefabsByPhase(int phaseId)
        {
            if (phaseId < _prefabsByPhase.Length)
            {
                return _prefabsByPhase[phaseId];
            }

            return null;
            
        }
        public NpcInteractionResult GetInteractionPhase => _interactionPhase;
        
        /// <summary>
        /// True at the first phase whose inventory rule has a non-null ItemsFromCreationData, or a
        /// NormalItemsFromInventory with at least one element; a quest with no phases gives false.
        /// </summary>
        public bool CheckCompletePhaseByItemCollect // For developing purposes
        {
            get
            {
                for (var a = 0; a < questPhases.Length; a++)
                {
                    if (questPhases[a].GetCompleteWhenInInventory.ItemsFromCreationData != null)
                    {
                        return true;
                    }
                    if (questPhases[a].GetCompleteWhenInInventory.NormalItemsFromInventory != null && questPhases[a].GetCompleteWhenInInventory.NormalItemsFromInventory.Length > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// True as soon as any phase has a creation to build assigned; false when none has or when
        /// there are no phases.
        /// </summary>
        public bool CheckCompletePhaseWhenBuildSomething // For developing purposes
        {
            get
            {
                for (var a = 0; a < questPhases.Length; a++)
                {
                    if (questPhases[a].GetCompleteWhenYouBuildCreation != null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        public QuestDataPhase[] GetQuestPhases => questPhases;
        public bool GetDebugOpenQuestAvailable => debugOpenQuestAvailable;
        public bool DemoAvailable => demoAvailable;
        public bool OnlyWorksForDemo => onlyWorksForDemo;
        public bool IsQuestInQuestManager => alreadyAddedToQuestManager;
        /// <summary>
        /// A null or empty questNameCode counts as having no localized name.
        /// </summary>
        public bool HasLocalizationName => !string.IsNullOrEmpty(questNameCode);

    }
}
