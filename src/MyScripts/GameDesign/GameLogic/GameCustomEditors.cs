/*
 * Keeps the editor-side counters for the next unique IDs of props, buildings, items and quests,
 * along with settings for randomly scaling props. Item and quest counters can be rebuilt by having
 * the scene's ItemManager or QuestManager renumber everything and storing the value it returns.
 * The prop scaling settings are only exposed through read-only getters.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class GameCustomEditors : JokerBehaviour
    {
        [Tooltip("Next unique ID to be used in Props in the scene level, these IDs will be used to identify a PROP. MUST NOT BE CHANGED MANUALLY.")]
        [SerializeField, ReadOnly] private int nextUniquePropId;
	
        [Tooltip("Next unique ID to be used in BUILDINGS in the scene. MUST NOT BE CHANGED MANUALLY.")]
        [SerializeField, ReadOnly] private int nextUniqueBuildingId;

        [Tooltip("Next unique ID to be used when you create a new Item, these IDs will be used to identify an item. MUST NOT BE CHANGED MANUALLY.")]
        [SerializeField] private int nextUniqueItemId;

        [Tooltip("Next unique ID to be used when you create a new Quest. MUST NOT BE CHANGED MANUALLY.")]
        [SerializeField] private int nextUniqueQuestId;

        /// <summary>
        /// Other code advances these counters through the setters; this class itself never
        /// increments them.
        /// </summary>
        public int NextUniquePropId
        {
            get => nextUniquePropId;
            set => nextUniquePropId = value;
        }

        public int NextUniqueBuildingId
        {
            get => nextUniqueBuildingId;
            set => nextUniqueBuildingId = value;
        }

        public int NextUniqueItemId
        {
            get => nextUniqueItemId;
            set => nextUniqueItemId = value;
        }

        /// <summary>
        /// Needs an ItemManager in the open scene. The counter is zeroed first, then replaced by
        /// whatever ResetAllItemIds returns.
        /// </summary>
        public void ResetUniqueItemIds()
        {
            nextUniqueItemId = 0;
            Debug.Log("Resetting items ID, this may take a few minutes...");
            var itemManager = FindObjectOfType<ItemManager>();
            nextUniqueItemId = itemManager.ResetAllItemIds();
        }

        public int NextUniqueQuestId
        {
            get => nextUniqueQuestId;
            set => nextUniqueQuestId = value;
        }
        
        /// <summary>
        /// Same pattern as items: needs a QuestManager in the scene, and its return value becomes
        /// the next quest ID.
        /// </summary>
        public void ResetUniqueQuestIds()
        {
            nextUniqueQuestId = 0;
            var quest = FindObjectOfType<QuestManager>();
            nextUniqueQuestId = quest.ResetAllQuestIds();
            Debug.Log("Quest unique IDs were reset! If you forgot to add a quest to QuestManager, it will not count as an unique ID.");
        }
        
        /// <summary>
        /// Lower and upper bounds of the random prop scale, 1 to 1.4 by default.
        /// </summary>
        [Tooltip("The default random scale.")]
        [SerializeField] private float propRandomBaseMin = 1f;
	
        [Tooltip("The default random scale.")]
        [SerializeField] private float propRandomBaseMax = 1.4f;
		
        [Tooltip("The default random scale.")]
        [SerializeField] private InteractionType propTypeToScale;
        
        [Tooltip("All child objects from this parent will be changed.")]
        [SerializeField] private GameObject propParentToScale;

        public float GetPropRandomBaseMin => propRandomBaseMin;

        public float GetPropRandomBaseMax => propRandomBaseMax;

        public InteractionType GetPropTypeToScale => propTypeToScale;

        public GameObject GetPropParentToScale => propParentToScale;
    }
}
