/*
 * Scripts the wedding cutscene. Start hides the chat windows, dresses the player in wedding
 * clothes, hides every spouse model and caches the NPC controllers of the guests. StartWedding
 * reads the spouse id from the player's save data, fills the chat photo and name, shows that
 * spouse's model and turns the player toward it; from then on each frame makes the cached NPCs
 * look at the spouse. NpcReachedDestination records the diary entry and achievement once, then
 * opens the chat after 2 seconds. ChatNext steps through the chat windows, and after the last one
 * it starts the fireworks, moves the camera and ends the event after a timer.
 */
using MyScripts.Achievements;
using MyScripts.GameCore;
using MyScripts.GameDesign.Characters;
using MyScripts.GameDesign.DiarySystem;
using MyScripts.GameDesign.GameLogic;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameEvents
{
    public class GameEventWeddingScripted : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private GameEventHandler _gameEventHandler;
        [Tooltip("This is the NPC a player will marry, to active to animate.")]
        [SerializeField] private GameObject[] _npcToMarry;
        [SerializeField] private AudioClip _weddingMusic;
        [SerializeField] private Transform _vCamToMove;
        [Tooltip("THe ID for wedding clothes for player graphics.")]
        [SerializeField] private int _clothesIdPlayer = 7;
        
        [Header("======== CHAT SEQUENCE")]
        [SerializeField] private Image _uiNpcToMarryPhoto;
        [SerializeField] private TextMeshProUGUI _uiNpcToMarryName;
        [SerializeField] private GameObject[] _uiChatWindows;
        [SerializeField] private GameObject _fireworksVfx;
        [SerializeField] private float _finalTimerToFinishEvent = 10f;
        
        [Header("======== RUN TIME")]
        [SerializeField][ReadOnly] private CharacterIds _ncpToMarryId;
        [SerializeField][ReadOnly] private bool _weddingCinematicStarted;
        /// <summary>
        /// The index of the chat window on screen. StartChat resets it to -1.
        /// </summary>
        [SerializeField][ReadOnly] private int _chatOrder;

        private NpcController[] _npcControllersList;
        private Transform _npcToMarryTransform;
        private bool _finishedCinematic;
        private bool _startMovingCamera;

        private void Start()
        {
            for (int i = 0; i < (_uiChatWindows.Length); i++)
            {
                _uiChatWindows[i].SetActive(false);
            }
            
            // The clothes are applied again in StartWedding.
            GameManager.Instance.PlayerForceChangeClothes(_clothesIdPlayer);

            PrepareNpcs();
        }

        private void Update()
        {
            HandleCharactersRotation();
            HandleCameraMove();
        }

        public void StartWedding()
        {
            Debug.Log("Starting wedding scripted...");
            
            _weddingCinematicStarted = true;

            GameManager.Instance.GameEventFinishedPreparation(_weddingMusic);
            GameManager.Instance.PlayerForceChangeClothes(_clothesIdPlayer);
            
            _ncpToMarryId = GameManager.Instance.GetSavedDataPlayer.GetMarriedToNpc;
            _uiNpcToMarryPhoto.sprite = NpcManager.Instance.GetNpcAvatarByFaceId(_ncpToMarryId, FaceTextureOrder.Happy);
            _uiNpcToMarryName.text = GameManager.Instance.GetNpcRealNameByCharacterId(_ncpToMarryId);
            
            // The spouse id is cast to an index, so it must be below _npcToMarry.Length.
            if (_npcToMarry[(int)_ncpToMarryId] != null)
            {
                _npcToMarry[(int)_ncpToMarryId].SetActive(true);
                _npcToMarryTransform = _npcToMarry[(int)_ncpToMarryId].transform;
                GameManager.Instance.PlayerRotateTo(_npcToMarryTransform);
            }
            else
            {
                Debug.LogError("ERROR: NPC at wedding script is null");
            }
        }

        private void PrepareNpcs()
        {
            for (int i = 0; i < _npcToMarry.Length; i++)
            {
                if (_npcToMarry[i] != null)
                {
                    _npcToMarry[i].SetActive(false);
                }
            }

            // Sized like _npcToMarry, so only character ids below that length can become guests.
            _npcControllersList = new NpcController[_npcToMarry.Length];
            for (int i = 0; i < _npcControllersList.Length; i++)
            {
                // We don't want the player nor NPC_17 taking notice of what's happening in the event
                if (i == 0 || i == 16 || i == 17) continue;
                
                // Skipped indices stay null, and HandleCharactersRotation ignores them.
                CharacterIds npcId = (CharacterIds)i;
                NpcController npcController = NpcManager.Instance.GetNpcController(npcId);
                _npcControllersList[i] = npcController;
            }
        }
        
        private void HandleCharactersRotation()
        {
            if (!_weddingCinematicStarted) return;

            // Stays null until StartWedding finds a spouse model, so no NPC turns before then or
            // on the error path.
            if (_npcToMarryTransform == null) return;
            
            for (int i = 0; i < _npcControllersList.Length; i++)
            {
                if (_npcControllersList[i] != null)
                {
                    _npcControllersList[i].SetNpcToLookToEvent(_npcToMarryTransform.position);
                }
            }
        }

        private void HandleCameraMove()
        {
            if (!_startMovingCamera) return;
            // Moves the camera forward on its own z axis at 0.5 units per second.
            _vCamToMove.Translate(0, 0, Time.deltaTime / 2f);
        }

        public void NpcReachedDestination()
        {
            // Keeps the diary entry, the achievement and the chat to a single run even if this is
            // called again.
            if (_finishedCinematic) return;
            
            DiaryManager.Instance.AddNewEntry(DiaryEntryId.diary_playerWeddingNpc,"");
            AchievementsManager.Instance.SetAchievement(AchievementId.Marry_me);
            
            _finishedCinematic = true;
            
            // The chat starts 2 seconds after the spouse arrives.
            Invoke(nameof(StartChat), 2f);
        }

        private void PrepareToFinishEvent()
        {
            Debug.Log("Preparing to finish wedding...");
            _fireworksVfx.SetActive(true);
            _startMovingCamera = true;
            // The event ends _finalTimerToFinishEvent seconds later, 10 by default, while the
            // fireworks play and the camera moves.
            Invoke(nameof(FinishEvent), _finalTimerToFinishEvent);
        }

        private void FinishEvent()
        {
            Debug.Log("Finish wedding event from game event script!");
            
            GameManager.Instance.Wedding_Finish();
            
            // Ends the cutscene in GameManager before the event handler removes this event.
            _gameEventHandler.PrepareToDestroyEvent();
            
            Debug.Log("Finished wedding script!");
        }

        private void StartChat()
        {
            Debug.Log("Starting wedding final chat...");
            // Starting at -1 makes the first ChatNext show window 0.
            _chatOrder = -1;
            ChatNext();
        }

        public void ChatNext()
        {
            // For example, with 3 windows the first three calls show windows 0, 1 and 2, and the
            // fourth call starts the finish.
            _chatOrder++;
            
            // Hides all windows first so that at most one is shown.
            for (int i = 0; i < (_uiChatWindows.Length); i++)
            {
                _uiChatWindows[i].SetActive(false);
            }

            if (_chatOrder >= (_uiChatWindows.Length))
            {
                PrepareToFinishEvent();
                return;
            }
            
            _uiChatWindows[_chatOrder].SetActive(true);
        }
    }
}
