/*
 * Reacts to the player entering a point-of-interest volume. When a Player-tagged collider enters,
 * and in multiplayer only if it belongs to the local client, it shows the POI message, optionally
 * switches to the region soundtrack, refreshes a floating name label, records the region for
 * achievements and, in tutorial mode with this tutorial not yet done, queues its tutorial
 * messages. Leaving the volume switches the region soundtrack off again. The label is refreshed at
 * Start, on every sub-map load and on each entry, and is shown only once GameManager reports the
 * POI as discovered.
 */
using MyScripts.Achievements;
using MyScripts.GameDesign.Characters;
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;
using TMPro;

namespace MyScripts.GameDesign.GameLogic
{
    [RequireComponent(typeof(Collider))]
    public class PoiTrigger : JokerBehaviour {
        [Header("==== DO NOT SAVE PREFAB ===="), Tooltip("What is the POI ID to call for the event? Check the Localization DOC.")]
        [SerializeField] private string poiId;
        [Header("======== CAVE TYPE FOR STATS"), Tooltip("Set this to true so we can mark it in Stats when player finds it.")]
        [SerializeField] private bool _isCave;
        [Header("======== CREATION MODE"), Tooltip("Tells if the player can build in this region (crafting / building).")]
        [SerializeField] private CreationRegion playerBuildRegion;
        [Header("======== SOUNDTRACK"), Tooltip("Change the soundtrack for this region?")]
        [SerializeField] private bool changeSoundtrack;
        [Tooltip("Change the soundtrack for this region?")]
        [SerializeField] private AudioClip regionAudioClip;
        [Header("======== UI")]
        [SerializeField] private Transform _uiPoiGameObject;
        [SerializeField] private TextMeshProUGUI _uiPoiName;
        /// <summary>
        /// Becomes true once the label has been detached and reset, so that one-time setup is not
        /// repeated on later refreshes.
        /// </summary>
        [SerializeField, ReadOnly] private bool _uiPoiReady;
        [Header("======== TUTORIAL ONLY"), Tooltip("If there is a tutorial message to show after pop up from this POI, add here.")]
        [SerializeField] private System.Collections.Generic.List<string> tutorialMsgId;
        [Tooltip("What is the tutorial type to mark as completed?")]
        [SerializeField] private TutorialType tutorialType;
        
        #region Unity Functions
        private void Start()
        { CheckPoiForUi(); }
        
        /// <summary>
        /// Subscribed only while enabled, so a disabled trigger does not refresh its label on
        /// sub-map loads.
        /// </summary>
        private void OnEnable()
        { GameManager.OnSubMapLoaded += CheckPoiForUi; }

        private void OnDisable()
        { GameManager.OnSubMapLoaded -= CheckPoiForUi; }
        #endregion

        #region Trigger
        private void OnTriggerEnter(Collider other)
        {
            // Let's check if it's the player so we can start the word pop
            if (other.CompareTag("Player"))
            {
                // First, if multiplayer, check if alert is for the local player
                if (IsMultiplayer && !other.GetComponent<PlayerController>().Online_IsMine)
                { return; }

                GameManager.Instance.Game_ShowPoiMessage(poiId, _isCave);

                if (changeSoundtrack)
                { GameManager.Instance.Game_AudioCheckPoi(true, regionAudioClip); }
                
                CheckPoiForUi();
                
                AchievementsManager.Instance.AddRegionVisited(poiId, _isCave);

                // Tutorial messages are skipped when the world save has tutorial mode off or when
                // this trigger's tutorial type is already marked done.
                if (!GameManager.Instance.GetSavedDataWorld.GetTutorialModeEnabled)
                { return; }
                
                // Should we trigger Tutorials?
                if (GameManager.Instance.GetSavedDataWorld.GetTutorialSaveData.CheckIfTutorialIsDone(tutorialType))
                { return; }

                if (tutorialMsgId.Count > 0)
                {
                    for (int i = 0; i < tutorialMsgId.Count; i++)
                    { GameManager.Instance.Tutorial_SendMsgToShow(tutorialMsgId[i], tutorialType);  }
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                // First, if multiplayer, check if alert is for the local player
                if (IsMultiplayer && !other.GetComponent<PlayerController>().Online_IsMine)
                { return; }
                
                // Exit passes false with no clip, handing the soundtrack choice back to
                // GameManager.
                if (changeSoundtrack)
                { GameManager.Instance.Game_AudioCheckPoi(false, null); }
            }
        }
        #endregion

        #region UI
        private void CheckPoiForUi()
        {
            if (_uiPoiGameObject == null)
            { return; }
            
            if (GameManager.Instance == null)
            { return; }
            
            // Organize structure
            if (!_uiPoiReady)
            {
                // Unparenting leaves the label in the world at the trigger's position with unit
                // scale, unaffected from then on by the parent's transform.
                _uiPoiGameObject.SetParent(null);
                _uiPoiGameObject.localScale = Vector3.one;
                _uiPoiGameObject.position = transform.position;
                
                // Blank it at start so we are able to check if Text has to be updated on next enter
                _uiPoiName.text = "";
                
                _uiPoiReady = true;
            }

            // Past this check, the localized name is fetched only while the label text is blank,
            // so the lookup runs once; the label is then shown or hidden by the POI's discovered
            // state.
            if (string.IsNullOrEmpty(poiId) || _uiPoiName == null)
            { return; }
            
            // Get the Name for the UI
            if (string.IsNullOrEmpty(_uiPoiName.text))
            { _uiPoiName.text = GameManager.Instance.GetTextReplacedByCodes
                    (false, Language_GetPoi(poiId), GameManager.Instance.GetChatAnswerColor); }

            // Check if POI was discovered by player!
            _uiPoiGameObject.gameObject.SetActive(GameManager.Instance.Game_CheckIfPoiWasDiscovered(poiId));

        }
        #endregion
    }
}
