/*
 * Trigger volume that adds one diary entry when the local player enters it, then deactivates
 * itself so it fires once. It also deactivates at startup if the entry already exists.
 */
using System.Collections;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;

namespace MyScripts.GameDesign.DiarySystem
{
    public class DiaryTrigger : JokerBehaviour
    {
        #region Variables

        [Header("======== SETUP")] 
        [SerializeField] private DiaryEntryId _diaryEntryId;
        
        [Header("======== SPECIALS")]
        [Tooltip("Requires one boat to trigger.")]
        [SerializeField] private bool _requiresBoat;

        #endregion


        #region Unity API

        private void Start()
        {
            // Waits one frame so that the Start methods of other objects, including DiaryManager's
            // player lookup, have run before the check.
            StartCoroutine(CheckExistentEntryNextFrame());
        }

        private void OnTriggerEnter(Collider objCollided)
        {
            if (GameEventsManager.Instance.IsEventRunning) return;
            if (!objCollided.CompareTag("Player")) return;
            // In multiplayer, only the locally owned player's collider counts.
            if (IsMultiplayer && !objCollided.GetComponent<PlayerController>().Online_IsMine) return;
            // With the boat requirement set, the world's sea vehicle list must not be empty.
            if (_requiresBoat && GameManager.Instance.GetSavedDataWorld.GetVehiclesSeaList.Count == 0) return;

            DiaryManager.Instance.AddNewEntry(_diaryEntryId);
            DisableMe();
        }
        #endregion

        private void DisableMe()
        {
            gameObject.SetActive(false);
        }

        private IEnumerator CheckExistentEntryNextFrame()
        {
            yield return null;
            if (DiaryManager.Instance.CheckExistentEntry(_diaryEntryId)) DisableMe();
        }
    }
}
