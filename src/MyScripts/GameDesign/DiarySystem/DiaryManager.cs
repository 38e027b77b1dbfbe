/*
 * Records diary entries in the player's saved data and captures a screenshot for each one
 * accepted. AddNewEntry passes the current game date and the entry to the saved data and only
 * starts ProcessEntry when that call returns true. ProcessEntry toggles the HUD before and after
 * the capture, then shows a localized message. LoadPictureFromDiary reads pictures back under the
 * same key, built from the game mode and the save slot.
 */
using System.Collections;
using System.Linq;
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Ui;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.DiarySystem
{
    public class DiaryManager : JokerBehaviour
    {
        #region Variables

        [Header("======== SETUP")]
        [SerializeField] private GameManager _gameManager;
        [SerializeField] private PlayerHud _playerHud;
        [SerializeField] private TakeScreenPicture _takeScreenPicture;
        
        private PlayerManager _playerManager;
        
        /// <summary> Just for static access. </summary>
        public static DiaryManager Instance { get; private set; }

        #endregion
        
        
        #region Unity API

        private void Awake()
        {
            // A second instance destroys its own GameObject, so the first one created stays as
            // Instance.
            if (Instance != null) Destroy(gameObject);
            else Instance = this;
        }

        private void Start()
        {
            // Set in Start, and the methods below need it, so callers must wait until Start has
            // run.
            _playerManager = PlayerManager.Instance;
        }
        
        #endregion


        #region Custom Functions
        
        public bool CheckExistentEntry(DiaryEntryId entryId)
        {
            return _playerManager.GetSavedDataPlayer.GetDiaryLogs.Any(t => t.DiaryId == entryId);
        }

        public void AddNewEntry(DiaryEntryId entryId, string miscData = "")
        {
            // A false return from the saved data means the entry was not stored, and no picture or
            // message follows.
            if (!_playerManager.GetSavedDataPlayer.DiaryAddNewEntry(_gameManager.GetCurrentDate, entryId, miscData)) return;
            
            Debug.Log("Adding new diary data..." + entryId);
            StartCoroutine(ProcessEntry(entryId));
        }

        private IEnumerator ProcessEntry(DiaryEntryId entryId)
        {
            _playerHud.MainHudToggle();
            var saveID = "sp";
            if (IsMultiplayer) saveID = "mp";
            // Key example: in multiplayer, if the slot value is 2, the key is "mp2", and
            // LoadPictureFromDiary must build the same key.
            saveID += _playerManager.GetSaveSlotSelected;

            _playerHud.GetAudioPhoto.Play();
            yield return (StartCoroutine(_takeScreenPicture.TakeScreenshot(saveID, entryId.ToString())));
            yield return (new WaitForSeconds(0.2f));
            _playerHud.MainHudToggle();
            
            _gameManager.GetLocalPlayerController.ShowUi3dMessage(Language_GetTextById("diary_moment"));
        }

        public void LoadPictureFromDiary(DiaryEntryId entryId, RawImage rawImg)
        {
            var saveID = "sp";
            if (IsMultiplayer) saveID = "mp";
            saveID += _playerManager.GetSaveSlotSelected;
            
            _takeScreenPicture.LoadPicture(saveID, entryId.ToString(), rawImg);
        }
        
        #endregion
    }
}
