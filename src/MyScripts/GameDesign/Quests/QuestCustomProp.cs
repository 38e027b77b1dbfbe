/*
 * Sets the active state of a scene object found by name according to quest progress, and removes
 * itself once a chosen quest phase is reached. PrepareCall runs two seconds after Start and again
 * on each GameManager sub-map load. It first checks whether the end phase is already reached, then
 * finds the prop by name, keeping the first hit across calls, and sets it active to the opposite
 * of disableTheProp. DisableProp, reached from that check or from a matching OnQuestPhaseFinish
 * event, sets the prop active to disableTheProp itself and destroys this object. The _willDestroy
 * flag links the two so PrepareCall can stop before searching when _dontSearchIfDestroy is on.
 */
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.Quests
{
    public class QuestCustomProp: JokerBehaviour
    {
        [Tooltip("Search this prop on the scene, based on gameObject name.")]
        [SerializeField] private string propNameToSearch;
        [Tooltip("Disable or enable the prop found in scene.")]
        [SerializeField] private bool disableTheProp;
        [Tooltip("Do not search (and disable) the prop name in case this will be destroyed.")]
        [SerializeField] private bool _dontSearchIfDestroy;
        [Header("======== SETUP")]
        [SerializeField]private int questIdOnEnd = -1;
        [SerializeField]private int questPhaseOnEnd = -1;
        /// <summary>
        /// Cached between calls, so later sub-map loads skip the name search once the prop was
        /// found.
        /// </summary>
        [SerializeField, ReadOnly]private GameObject propSelected;

        /// <summary>
        /// Set only by DisableProp; PrepareCall reads it right after CheckQuestPhase to decide
        /// whether to skip the search.
        /// </summary>
        private bool _willDestroy;
        // =================================
        // UNITY METHODS
        // =================================
        private void OnEnable()
        {
            GameManager.OnQuestPhaseFinish += CheckQuest;
            GameManager.OnSubMapLoaded += PrepareCall;

        }

        private void OnDisable()
        {
            GameManager.OnQuestPhaseFinish -= CheckQuest;
            GameManager.OnSubMapLoaded -= PrepareCall;
        }

        private void Start()
        {
            Invoke(nameof(PrepareCall), 2f);
        }

        // =================================
        // PRIVATE METHODS
        // =================================
        private void PrepareCall()
        {
            // Runs before the search, so a phase already reached triggers DisableProp while
            // propSelected may still be null; the search below still runs unless
            // _dontSearchIfDestroy is set.
            CheckQuestPhase();
            if (_willDestroy && _dontSearchIfDestroy)
            {
                return;
            }
            
            // Are we missing the prop name to search?
            if (string.IsNullOrEmpty(propNameToSearch))
            {
                return;
            }
            
            // Search and disable the prop
            if (propSelected == null)
            {
                // GameObject.Find matches by name and returns only active objects, so an inactive
                // prop is not found.
                propSelected = GameObject.Find(propNameToSearch);    
            }

            if (propSelected == null)
            {
                // The OnSubMapLoaded subscription gives later chances to find a prop that lives in
                // a sub map not yet loaded.
                Debug.Log("QuestCustomProp prop not found, waiting to be called again when a sub map loads.");
                return;
            }
            // With disableTheProp true the prop is hidden here; DisableProp then applies the
            // opposite state.
            propSelected.SetActive(!disableTheProp);
        }

        private void CheckQuestPhase()
        {
            // First option, check quest phase now
            var data = QuestManager.Instance.GetQuestBasedOnId(questIdOnEnd);
            // Uses questIdOnEnd and questPhaseOnEnd as they stand, without the -1 check that
            // CheckQuest applies.
            var result = GameManager.Instance.Quest_CheckIfPhaseReached(data, questPhaseOnEnd);
            if (result)
            {
                DisableProp();
            }
        }

        /// <summary>
        /// Both end values must differ from -1; with 5 and 1 set, only the event (5, 1) disables
        /// the prop and destroys this object.
        /// </summary>
        private void CheckQuest(int qId, int qPhase)
        {
            // If it is not -1, it needs to check when it should be destroyed
            if(questIdOnEnd != -1 && questPhaseOnEnd != -1)
                // Just check the quest condition
                if (questIdOnEnd == qId && questPhaseOnEnd == qPhase)
                {
                    DisableProp();
                }
        }
        
        private void DisableProp()
        {
            _willDestroy = true;
            // Disable the prop
            if (propSelected != null)
            {
                // The reverse of PrepareCall: with disableTheProp true the prop was hidden at
                // setup and is shown again here.
                propSelected.SetActive(disableTheProp);
            }
            
            // Also destroy this game object
            Destroy(gameObject);
        }
    }
}
