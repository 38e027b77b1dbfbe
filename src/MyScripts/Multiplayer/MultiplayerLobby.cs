/*
 * Runs the multiplayer lobby on Photon PUN. It connects, lists the rooms that can be joined,
 * creates or joins a room, copies the host's saved world to the other players and then starts the
 * match. PrepareLobby calls Connect, and OnConnectedToMaster then joins the custom lobby, whose
 * room updates rebuild the room buttons. When the master client joins its own room, it serializes
 * the world and broadcasts the chunk count and the host data, and each time a player enters it
 * streams the world in 60000-byte RPC chunks. Clients rebuild the world from those chunks and
 * report back as ready. ResetChunkData resets the received-chunk state, and StartMatch must be
 * called by the master client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
/* SAVE MULTIPLAYER WORLD SAFE ZONE START */
using System.Runtime.Serialization.Formatters.Binary;
/* SAVE MULTIPLAYER WORLD SAFE ZONE END */
using ExitGames.Client.Photon;
using Facepunch.Steamworks;
using JetBrains.Annotations;
using MyScripts.GameCore;
using MyScripts.GameCore.CoreHelpers;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Ui;
using MyScripts.Platforms;
using MyScripts.Utilities;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace MyScripts.Multiplayer
{
    /// <summary>
    /// The PUN callback overrides further down drive the whole flow, so most public methods only
    /// start a network request and the matching callback finishes the work.
    /// </summary>
    public class MultiplayerLobby : MonoBehaviourPunCallbacks
    {
        [Header("======== SETTINGS")]
        
        [Tooltip("Multiplayer core script.")]
        [SerializeField] private MultiplayerCore _multiplayerCore;

        [Tooltip("Helper class for the main game. Most of scripts will inherit from this one, but not for multiplayer")]
        [SerializeField] private JokerBehaviour _jokerBehaviour;

        [Tooltip("Normal game main menu")]
        [SerializeField] private MainMenu _mainMenu;
        
        [Header("======== CONTROLLER UNIQUE")]
        
        [SerializeField] private UiGamePadHelper _uiGamePadHelper;

        [SerializeField] private GameObject[] _uiObjsToSetFocus;
        
        [Header("======== GENERAL")]
        
        [SerializeField] private GameObject _uiMainCanvas;

        [SerializeField] private GameObject _uiLobbyWindow;

        [Tooltip("Prefab to load a new scene and create the fade in/out effect.")] [SerializeField]
        private GameObject _loadingScreenPrefab;

        /// <summary>
        /// Scene name that StartMatch hands to the loading screen.
        /// </summary>
        [SerializeField] private string _gameMapToLoad = "Map-Global";
        
        [Header("======== UI - Lobby")]

        [SerializeField] private TextMeshProUGUI _uiLobbyDetailsTxt;
        
        [SerializeField] private Transform _uiRoomContentPlace;

        [Tooltip("The UI prefab to instantiate and set as room for UI.")] [SerializeField]
        private GameObject _uiRoomPrefab;

        [SerializeField] private TMP_InputField _uiLobbyRoomName;

        [SerializeField] private GameObject _uiLobbyRoomCheckWindow;

        [Tooltip("All UI list instantiated. It will be used to turn on or off for new lists.")]
        [SerializeField, ReadOnly] private List<MultiplayerUiRoomHandler> _uiRoomHandlersList;

        /// <summary>
        /// Named lobby that every join and room creation in this class uses, so room lists only
        /// show rooms made here.
        /// </summary>
        private TypedLobby _customLobby;

        /// <summary>
        /// Known rooms keyed by room name, merged from each room list update. Entries flagged
        /// RemovedFromList are deleted.
        /// </summary>
        private Dictionary<string, RoomInfo> _cachedRoomList;

        /// <summary>
        /// Focus helper found on the lobby window in Awake. It is refocused after every rebuild of
        /// the room list.
        /// </summary>
        private UiButtonFocus _uiLobbyRoomsListFocus;

        [Header("======== UI - Room")]
        
        [SerializeField] private GameObject _uiRoomWindow;

        [SerializeField] private TextMeshProUGUI _uiRoomPlayersConnectedTxt;

        [SerializeField] private TextMeshProUGUI _uiRoomChatTxt;
        
        [SerializeField] private TMP_InputField _uiRoomInputChat;
        
        [SerializeField] private TextMeshProUGUI _uiRoomDetailsTxt;

        [SerializeField] private GameObject _uiRoomStartButton;

        [SerializeField] private TextMeshProUGUI _uiRoomStartButtonTxt;

        [SerializeField] private TextMeshProUGUI _uiRoomFeedbackSyncTxt;

        [SerializeField] private GameObject _uiRoomConfirmStartWindow;

        [SerializeField] private TMP_InputField _uiRoomCodeField;

        [SerializeField] private Image _uiPlayer1Platform;
        [SerializeField] private Image _uiPlayer2Platform;

        [SerializeField] private Sprite _defaultIconPlatform;
        
        // Data sync
        
        [Header("======== Temporary Data")]
        
        [SerializeField, ReadOnly] private string _roomPlayerHostId;
        
        /// <summary>
        /// Save slot of the host's world. It is -1 until the master sets it in OnJoinedRoom, and
        /// clients get it through InGameR_UpdateRoomProperties.
        /// </summary>
        [SerializeField, ReadOnly] private int _roomHostSaveSlot;

        [SerializeField, ReadOnly] private bool _roomHostIsReady;

        [SerializeField, ReadOnly] private bool _roomClientsAreReady;

        [SerializeField, ReadOnly] private bool _roomIsPrivate;

        /// <summary>
        /// Turned on in OnJoinedRoom and off when leaving a room or lobby. Update checks it so that
        /// Return sends chat only while in a room.
        /// </summary>
        [SerializeField, ReadOnly] private bool _roomCanSendMsgs;

        /// <summary>
        /// Despite its name, this is the number of chunks expected, not a byte size. A value of -1
        /// means the count has not arrived yet.
        /// </summary>
        [SerializeField, ReadOnly] private int _chunkSizeToReceive;

        /// <summary>
        /// Chunks collected on a client, in arrival order. Each one keeps its index, which places
        /// it during reassembly.
        /// </summary>
        private List<ChunkWorldPiece> _chunkListReceived;

        /// <summary>
        /// Maximum bytes per world chunk RPC. It is also the stride used to place chunk i at byte
        /// offset i * 60000 when the world is rebuilt.
        /// </summary>
        private const int _chunkSize = 60000;

        /// <summary>
        /// The host's serialized world. It is kept so SendWorldInChunks can send it again each time
        /// a player enters.
        /// </summary>
        private byte[] _worldInBytes;
        
        // Consoles
        
        [Header("======== CONSOLES UNIQUE")]
        
        [SerializeField] private GameObject _uiFriendsWindow;
        
        [SerializeField] private GameObject _uiOnlyPSPlayersButton;

        /// <summary>
        /// This override does not call the base OnEnable, so PUN callback registration is done in
        /// Awake instead.
        /// </summary>
        public override void OnEnable()
        {
            _multiplayerCore.OnChatMessage += Log_ChatMsg;
            
            // Hides the PlayStation-only players button on every enable.
            _uiOnlyPSPlayersButton.SetActive(false);
        }

        public override void OnDisable()
        {
            // Removes the callback target that Awake added, so PUN stops calling this object while
            // it is disabled.
            PhotonNetwork.RemoveCallbackTarget(this);
            
            _multiplayerCore.OnChatMessage -= Log_ChatMsg;
        }

        #region START

        private void Awake()
        {
            // Lets clients follow the scene the master client loads through
            // PhotonNetwork.LoadLevel.
            PhotonNetwork.AutomaticallySyncScene = true;

            PhotonNetwork.AddCallbackTarget(this);

            _uiLobbyRoomsListFocus = _uiLobbyWindow.GetComponent<UiButtonFocus>();
        }

        private void Start()
        {
            ResetMultiplayerData();
        }

        #endregion

        private void Update()
        {
            if (!_roomCanSendMsgs)
            {
                return;
            }
            
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Send_ChatMessage();
            }
        }

        #region GENERAL

        /// <summary>
        /// Coroutine that readies the lobby. A new game is first saved as host-owned, and the
        /// two-second wait gives that save time before anything else runs. It then resets the room
        /// cache, sets the nickname, shows the lobby UI and starts connecting.
        /// </summary>
        public IEnumerator PrepareLobby(bool isNewGame, string playerName)
        {
            if (isNewGame)
            {
                PlayerManager.Instance.SaveGame(hostOwner: true);
                yield return new WaitForSeconds(2f);
            }

            yield return new WaitForFixedUpdate();

            _cachedRoomList = new Dictionary<string, RoomInfo>();
            
            SetPlayerName(playerName);

            LoadLobbyUi();

            Connect();
        }

        /// <summary>
        /// Shows the lobby window and hides the room window, the start-confirmation window and the
        /// create-room choice. LeaveRoom also uses it to return to the lobby.
        /// </summary>
        private void LoadLobbyUi()
        {
            _uiMainCanvas.SetActive(true);
                
            _uiLobbyWindow.SetActive(true);

            _uiRoomWindow.SetActive(false);
            
            _uiRoomConfirmStartWindow.SetActive(false);

            CreateRoomCheckToggle(false);
        }
        
        private void SetLocalTestUserId()
        {
            if (PlatformManager.Instance.IsInTestMode)
            {
                // In test mode, gives each run a made-up user id of "testMode" followed by two
                // numbers from 0 to 998, so two local test clients don't share an id.
                PlatformManager.Instance.SetTestUserId("testMode" + UnityEngine.Random.Range(0, 999) + UnityEngine.Random.Range(0, 999));
            }
        }

        private void SetPlayerName(string value)
        {
            _multiplayerCore.SetPlayerName(value);
        }

        /// <summary>
        /// The msg argument is a language text id, not display text. A timerToClose of 0 passes no
        /// close timer to the core log.
        /// </summary>
        private void ShowLogMessage(string msg, float timerToClose = 0f)
        {
            _multiplayerCore.DisplayUiLog(_jokerBehaviour.GetLanguage_GetTextById(msg), timerToClose);
        }

        private bool IsMasterClient => PhotonNetwork.IsMasterClient;

        /// <summary>
        /// goId indexes _uiObjsToSetFocus. Nothing happens when no gamepad helper is assigned.
        /// </summary>
        public void SetFocus(int goId)
        {
            if (_uiGamePadHelper != null)
            {
                _uiGamePadHelper.SetFocus(_uiObjsToSetFocus[goId]);
            }
        }

        /// <summary>
        /// The room name is the room code, so copying it gives players the code to type into
        /// JoinRoom. The confirmation is written only to the local chat log and is not sent to
        /// others.
        /// </summary>
        public void CopyRoomCodeToClipboard()
        {
            var roomName = PhotonNetwork.CurrentRoom.Name;
            
            ClipboardUtils.CopyToClipboard(roomName);
            Debug.Log("roomName " + roomName + " copied to clipboard!");
            
            var msg = _jokerBehaviour.GetLanguage_GetTextById("roomCodeCopied");
            
            Log_ChatMsg(msg);
            
            _uiRoomInputChat.text = "";
        }

        #endregion

        #region CONNECT

        /// <summary>
        /// Returns the lobby to an empty state: the canvas is hidden, the lobby and room cache are
        /// rebuilt, and every room button is destroyed. DestroyImmediate removes them in the same
        /// frame so a rebuild cannot see stale buttons.
        /// </summary>
        private void ResetMultiplayerData()
        {
            _uiMainCanvas.SetActive(false);
            
            _customLobby = new TypedLobby("customLobby", LobbyType.Default);
            
            _cachedRoomList = new Dictionary<string, RoomInfo>();
            
            if (_uiRoomHandlersList != null)
            {
                for (var i = 0; i < _uiRoomHandlersList.Count; i++)
                {
                    DestroyImmediate(_uiRoomHandlersList[i].gameObject);

                }
                
                _uiRoomHandlersList.Clear();
            }
            else
            {
                _uiRoomHandlersList = new List<MultiplayerUiRoomHandler>();
            }
            
            _multiplayerCore.IsConnecting = false;
            
            // WORLD PIECES
            ResetChunkData();
        }
        
        /// <summary>
        /// Clears the host data and chunk state from any earlier session before connecting, so a
        /// fresh room never reads an old host id or save slot.
        /// </summary>
        private void Connect()
        {
            _roomPlayerHostId = "";
            _roomHostSaveSlot = -1;
            
            ResetChunkData();
            
            SetLocalTestUserId();

            // Check if can run multiplayer based on original version check 
            if (!PlatformManager.Instance.IsOriginalCopy)
            {
                BlockMultiplayer();
                return;
            }

            // When already connected, nothing more is done here, and the lobby works with the
            // existing connection.
            if (!PhotonNetwork.IsConnected)
            {
                ShowLogMessage("mpConnectingToServer");
            
                string gameRegion = "";
            
                // A region setting of 0 leaves the region empty, which lets Photon choose the best
                // region. A higher value is cast to OnlineRegion, and its enum name becomes the
                // region code.
                if (_jokerBehaviour.GetOnlineRegionSettings > 0)
                {
                    var option = (OnlineRegion) _jokerBehaviour.GetOnlineRegionSettings;
                    
                    // Asia is the one option whose enum name does not match its code, so it maps
                    // to "in". For example, a setting that casts to Asia gives FixedRegion "in".
                    gameRegion = option == OnlineRegion.Asia ? "in" : option.ToString();
                }
                
                PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion = gameRegion;

                // IsConnecting keeps the result of ConnectUsingSettings. OnConnectedToMaster reads
                // it to tell a new connection, which must join the lobby, from a return to master
                // after leaving a room.
                _multiplayerCore.IsConnecting = PhotonNetwork.ConnectUsingSettings();
                
                PhotonNetwork.GameVersion = _multiplayerCore.GetGameVersion;
            }
        }

        public void CreateRoomCheckToggle(bool toggle)
        {
            _uiLobbyRoomCheckWindow.SetActive(toggle);
        }

        /// <summary>
        /// Room creation only sends a request. OnJoinedRoom then prepares the world and opens the
        /// room, and OnJoinRoomFailed reports errors.
        /// </summary>
        public void CreateRoom(bool isPrivate)
        {
            Debug.Log("Creating a new multiplayer room...");

            ShowLogMessage("mpCreatingRoom");

            _roomHostIsReady = false;

            _roomClientsAreReady = false;

            _roomIsPrivate = isPrivate;

            _uiRoomStartButton.SetActive(false);

            string roomCode = GenerateRoomCode();

            // The room starts hidden and closed so that nobody can join before the world is
            // serialized. InGameR_UpdateRoomProperties later opens it and makes it visible unless
            // it is private.
            var options = new RoomOptions { MaxPlayers = _multiplayerCore.GetMaxPlayersPerRoom, IsVisible = false, IsOpen = false };

            PhotonNetwork.CreateRoom(roomCode, options, _customLobby);
        }

        /// <summary>
        /// Gamepad path for joining. An empty initial value is shown, the field's character limit
        /// applies, and the room is joined only if the player confirms the text.
        /// </summary>
        public void JoinRoomWithVirtualKeyBoard()
        {
            UiVirtualKeyboard.Instance.ShowVirtualKeyboard("",
                "",
                _uiLobbyRoomName.characterLimit,
                (text, enteredText) =>
                {
                    if (!enteredText) return;

                    JoinRoom(text);
                });
        }

        public void JoinRoom()
        {
            JoinRoom(_uiLobbyRoomName.text);
        }

        /// <summary>
        /// An empty or null code shows a warning and sends nothing. Otherwise the result arrives in
        /// OnJoinedRoom or OnJoinRoomFailed.
        /// </summary>
        public void JoinRoom(string room)
        {
            Debug.Log("Joining a multiplayer room...");

            _uiRoomStartButton.SetActive(false);

            if (string.IsNullOrEmpty(room))
            {
                _multiplayerCore.ShowUiWarningMsg(_jokerBehaviour.GetLanguage_GetTextById("mpFieldsEmpty"));
                return;
            }
            
            ShowLogMessage("mpJoiningRoom");
            
            PhotonNetwork.JoinRoom(room);
        }

        public void LeaveRoom()
        {
            // Leaving is ignored while the host is being asked whether to start alone.
            if (!_uiRoomConfirmStartWindow.activeInHierarchy)
            {
                ShowLogMessage("mpLeavingRoom");
                
                LoadLobbyUi();

                PhotonNetwork.LeaveRoom();
            }
        }
        
        public void Disconnect()
        {
            // Disconnecting is allowed only from the plain lobby view. While the room,
            // start-confirmation or friends window is visible, the call does nothing.
            if (    !_uiRoomWindow.activeInHierarchy &&
                    !_uiRoomConfirmStartWindow.activeInHierarchy &&
                    !_uiFriendsWindow.activeInHierarchy)
            {
                _uiMainCanvas.SetActive(false);
            
                _multiplayerCore.InGameCall_Disconnect();
            }
        }
        
        /// <summary>
        /// Called by a room button. It only fills the code field, and JoinRoom still has to be
        /// called.
        /// </summary>
        public void SelectRoom(RoomInfo roomInfo)
        {
            _uiLobbyRoomName.text = roomInfo.Name;
        }
        
        // Call this from inside room only
        public void StartMatch()
        {
            if (!IsMasterClient)
            {
                Debug.LogError("Cant load the map if you are not the master client");
            }
            else
            {
                // The first call with only the host present shows a confirmation window instead of
                // starting. Calling again while that window is active skips this check and starts
                // the match alone.
                if (PhotonNetwork.CurrentRoom.PlayerCount == 1 && !_uiRoomConfirmStartWindow.activeSelf)
                {
                    // Ask master if he wants to start the game alone
                    _uiRoomWindow.SetActive(false);
                    
                    _uiRoomConfirmStartWindow.SetActive(true);
                    return;
                }
                
                // Tells every other player the match is starting so they fade their music and mark
                // themselves as not master before the scene changes.
                photonView.RPC(nameof(InGameR_MatchWillStart), RpcTarget.Others);

                // Closes and hides the room so no player can join after the world has been handed
                // out.
                PhotonNetwork.CurrentRoom.IsVisible = false;
                PhotonNetwork.CurrentRoom.IsOpen = false;
                
                ShowLogMessage("mpStartingWorld");

                // The loading screen prefab must exist before LoadingSceneHandler.Instance is used
                // to set the target scene.
                Instantiate(_loadingScreenPrefab);
                
                LoadingSceneHandler.Instance.SetSceneName(_gameMapToLoad);

                // Stop music from Menu and force fade out effect
                _mainMenu.FadeMusic();
                
                // The local player is marked as the master for the game core. Clients set this to
                // false in InGameR_MatchWillStart.
                CoreManager.Instance.SetAsMasterClient = true;
            }
        }
        
        /// <summary>
        /// Does nothing while disconnected, since the cloud region and nickname are not meaningful
        /// then.
        /// </summary>
        private void UpdateLobbyDetails()
        {
            if (!PhotonNetwork.IsConnected) return;

            _uiLobbyDetailsTxt.text = "Region: " + PhotonNetwork.CloudRegion.ToUpper() +
                               "\nPlayer name: " + PhotonNetwork.LocalPlayer.NickName + "\n";
        }
        
        // Cache all rooms that are available for joining
        private void UpdateCachedRoomList(IReadOnlyList<RoomInfo> roomList)
        {
            // Photon sends only changes, so each update is merged into the cache by room name, and
            // removed rooms are deleted. The full list then comes from the cache.
            foreach (var update in roomList)
            {
                if (update.RemovedFromList)
                {
                    _cachedRoomList.Remove(update.Name);
                }
                else
                {
                    _cachedRoomList[update.Name] = update;
                }
            }

            // Every button is rebuilt from scratch on each update instead of being patched one by
            // one.
            for (var i = 0; i < _uiRoomHandlersList.Count; i++)
            {
                DestroyImmediate(_uiRoomHandlersList[i].gameObject);
            }

            _uiRoomHandlersList.Clear();

            // Only rooms that are visible, have at least one player and are not flagged removed
            // become buttons.
            foreach (var info in _cachedRoomList.Values)
            {
                // Gather only available rooms
                if (!info.IsVisible || info.PlayerCount == 0 || info.RemovedFromList) continue;
                
                // Check if this room has blocked users. If it has, am i blocked?
                var imBlocked = false;
                // The "BU" room property holds blocked user ids as one string. When the local user
                // id is empty, the player is treated as not blocked.
                if (info.CustomProperties.ContainsKey("BU"))
                {
                    Debug.Log("#BZ# :: MultiplayerLobby :: UpdateCachedRoomList :: Room could have blocked users");
                    
                    var myUserId = PlatformManager.Instance.GetUserId();
                    
                    if (!string.IsNullOrEmpty(myUserId))
                    {
                        var currentId = (string)info.CustomProperties["BU"];

                        // This is a substring test on the whole string. For example, "id1,id2"
                        // blocks the user "id2".
                        imBlocked = currentId.Contains(myUserId);
                    }
                    
                    Debug.Log("#BZ# :: MultiplayerLobby :: UpdateCachedRoomList :: imBlocked: " + imBlocked);
                }

                // If i'm not blocked from this room, put it in the list
                if (!imBlocked)
                {
                    // Create a room button prefab, base it on RoomInfo and setup its own data. 
                    var roomListing = Instantiate(_uiRoomPrefab, _uiRoomContentPlace).GetComponent<MultiplayerUiRoomHandler>();

                    // Each button gets this lobby and its RoomInfo, so a click can call back into
                    // SelectRoom.
                    roomListing.SetupData(this, info);
                    
                    roomListing.gameObject.SetActive(true);

                    _uiRoomHandlersList.Add(roomListing);
                }
            }
            
            // Focus goes back to the room list after every rebuild so the gamepad doesn't lose its
            // selection.
            _uiLobbyRoomsListFocus.SetFocus();
        }

        private string GenerateRoomCode()
        {
            // Builds "#" followed by two numbers from 0 to 99 and then the sum of three more such
            // numbers, from 0 to 297. For example, 5, 42 and 10+20+30 give "#54260".
            return "#" + UnityEngine.Random.Range(0,100) + UnityEngine.Random.Range(0,100) + (UnityEngine.Random.Range(0, 100) + UnityEngine.Random.Range(0, 100) + UnityEngine.Random.Range(0, 100)).ToString().Trim();
        }

        /// <summary>
        /// Stops the multiplayer session, disconnects if the lobby is in a state that allows it,
        /// and reopens the main menu at window 0.
        /// </summary>
        private void BlockMultiplayer()
        {
            Debug.Log("---------------------------------------");
            Debug.Log("WARNING: game might NOT BE ORIGINAL! Connect to your platform to play!");
            Debug.Log("---------------------------------------");
            
            _multiplayerCore.IsConnecting = false;
            
            Disconnect();

            if (_mainMenu != null)
            {
                _mainMenu.Start();

                _mainMenu.OpenMenuWindow(0);
            }
        }
        
        #endregion
        
        #region WORLD SYNC
        
        /// <summary>
        /// Runs on the master client when it joins its own room. It serializes the world, tells
        /// every other player how many chunks to expect, and then publishes the host id and save
        /// slot.
        /// </summary>
        private void PrepareWorldDataForPlayers()
        {
            Debug.Log("Preparing my world data, so other players can get it.");
            
            _uiRoomFeedbackSyncTxt.text = _jokerBehaviour.GetLanguage_GetTextById("mpWaitingDataSync");
            
            /* SAVE MULTIPLAYER WORLD SAFE ZONE START */
            var bf = new BinaryFormatter();
            var ms = new MemoryStream();
            
            bf.Serialize(ms, PlayerManager.Instance.GetSavedDataWorld);
            
            _worldInBytes = ms.ToArray();

            Debug.Log("Original data length: " + _worldInBytes.Length);
            
            // Integer division gives the index of the last chunk. For example, 130000 bytes give
            // 130000 / 60000 = 2, so 3 chunks are sent.
            var chunkSplit = Convert.ToInt32(_worldInBytes.Length / _chunkSize);
            
            Debug.Log("Chunks size: " + chunkSplit);

            // Always one more than chunkSplit, which matches the loop in SendWorldInChunks. A
            // length that is an exact multiple, such as 120000, gives 3 chunks, and the last one
            // is empty.
            var qtyOfWorldChunks = chunkSplit + 1;
            
            // Buffered so that players who join later still receive the chunk count when they
            // join.
            photonView.RPC(nameof(InGameR_QtyOfWorldChunks), RpcTarget.OthersBuffered, qtyOfWorldChunks);
            
            // Sent to everyone, including the master, so the master's own handler opens the room
            // and refreshes the UI. It is buffered so later joiners get the host data.
            photonView.RPC(nameof(InGameR_UpdateRoomProperties), RpcTarget.AllBuffered, _roomPlayerHostId, _roomHostSaveSlot);
            /* SAVE MULTIPLAYER WORLD SAFE ZONE END */
            
            Debug.Log("World prepared!");
            
            _uiRoomFeedbackSyncTxt.text = "";
            
            // Together with the start button shown here, this flag lets OnPlayerLeftRoom bring the
            // start button back after a client leaves.
            _roomHostIsReady = true;
            
            _uiRoomStartButton.SetActive(true);
            
            UpdateRoomDetails();
        }

        /// <summary>
        /// Coroutine started on the master for each player who enters. It sends the whole world
        /// again to every other player, one chunk every half second, and updates the progress text
        /// after each one.
        /// </summary>
        private IEnumerator SendWorldInChunks()
        {
            if (_worldInBytes == null)
            {
                Debug.LogError("ERROR Lobby: invalid world in bytes");
                yield break;
            }

            var txt = _jokerBehaviour.GetLanguage_GetTextById("mpWaitingDataSync");

            _uiRoomFeedbackSyncTxt.text = txt + "...";
            
            var chunkSplit = Convert.ToInt32(_worldInBytes.Length / _chunkSize);
            
            var startNo = 0;
            // startNo moves forward by the chunk size on each step, so chunk i always starts at
            // byte i * 60000. That is the offset the client uses to put it back.
            for (var i = 0; i <= chunkSplit; startNo += _chunkSize, i++)
            {
                // Only the last chunk is shorter. With 130000 bytes, chunks 0 and 1 carry 60000
                // bytes each and chunk 2 carries 130000 - 120000 = 10000.
                if (i == chunkSplit)
                {
                    var nextChunkToSend = new byte[_worldInBytes.Length - startNo];

                    Array.Copy(_worldInBytes, startNo, nextChunkToSend, 0, nextChunkToSend.Length);
                    
                    Debug.Log("Sending chunk " + i + " to clients, array length: " + nextChunkToSend.Length);
                    
                    photonView.RPC(nameof(InGameR_WorldDataChunk), RpcTarget.Others, i, nextChunkToSend);

                    // The half-second gap spreads the large RPCs over time instead of sending them
                    // all in one frame.
                    yield return new WaitForSeconds(.5f);
                }
                else
                {
                    var nextChunkToSend = new byte[_chunkSize];

                    Array.Copy(_worldInBytes, startNo, nextChunkToSend, 0, _chunkSize);
                    
                    Debug.Log("Sending chunk " + i + " to clients, array length: " + _chunkSize);

                    photonView.RPC(nameof(InGameR_WorldDataChunk), RpcTarget.Others, i, nextChunkToSend);

                    yield return new WaitForSeconds(.5f);
                }
                
                _uiRoomFeedbackSyncTxt.text = txt + " " + i + " / " + chunkSplit;
            }
        }
        
        #endregion
        
        #region ROOM

        /// <summary>
        /// Switches to the room window and rebuilds the details and player list from the current
        /// room. It is called after every change to the room's membership or state.
        /// </summary>
        private void UpdateRoomDetails()
        {
            _uiLobbyWindow.SetActive(false);
            
            _uiRoomWindow.SetActive(true);
            
            _uiRoomConfirmStartWindow.SetActive(false);

            _uiRoomPlayersConnectedTxt.text = "";
            
            _uiRoomDetailsTxt.text = _jokerBehaviour.GetLanguage_GetTextById("mpRoomCode") + "\n" + 
                                     PhotonNetwork.CurrentRoom.Name + "\n\n" +
                                     "Visible: " + PhotonNetwork.CurrentRoom.IsVisible + "\n" +
                                     "Open: " + PhotonNetwork.CurrentRoom.IsOpen + "\n" + 
                                     "PING: " + PhotonNetwork.GetPing();

            var it = 0;
            
            // The first player in the room's dictionary fills line one and hides the second icon.
            // Any later player is added as a new line and shows the second icon, and both icons
            // use the default sprite.
            foreach (KeyValuePair<int, Player> p in PhotonNetwork.CurrentRoom.Players)
            {
                var currentPlayer = p.Value;

                if (it == 0)
                {
                    _uiPlayer2Platform.gameObject.SetActive(false);
                    
                    _uiRoomPlayersConnectedTxt.text = currentPlayer.NickName;

                    _uiPlayer1Platform.sprite = _defaultIconPlatform;

                }
                else
                {
                    _uiPlayer2Platform.gameObject.SetActive(true);
                    
                    _uiRoomPlayersConnectedTxt.text += "\n" + currentPlayer.NickName;
                    
                    _uiPlayer2Platform.sprite = _defaultIconPlatform;
                }

                it++;
            }
        }

        /// <summary>
        /// The message is shown locally and then sent through the core. An empty input does
        /// nothing.
        /// </summary>
        public void Send_ChatMessage()
        {
            if (string.IsNullOrEmpty(_uiRoomInputChat.text))
            {
                return;
            }

            // The sender's nickname is wrapped in a TextMeshPro color tag, and the same formatted
            // text goes to both the local log and other players.
            var txt = "<color=#FF7535>" + PhotonNetwork.NickName + ":</color> " + _uiRoomInputChat.text;
            
            Log_ChatMsg(txt);
            
            _multiplayerCore.InGameCall_SendChatMsg(txt);
            
            _uiRoomInputChat.text = "";

        }
        
        private void Log_ChatMsg(string msg)
        {
            // New messages are added at the top, so the newest line is shown first.
            _uiRoomChatTxt.text = msg + "\n" + _uiRoomChatTxt.text;
        }

        public void SendMessageWithVirtualKeyBoard()
        {
            // Gamepad path for chat. It opens the keyboard with the current text and placeholder,
            // and sends only when the player confirms.
            UiVirtualKeyboard.Instance.ShowVirtualKeyboard(_uiRoomInputChat.text,
                _uiRoomInputChat.placeholder.GetComponent<TMP_Text>()?.text,
                _uiRoomInputChat.characterLimit,
                (text, enteredText) =>
                {
                    if (!enteredText) return;

                    // The text is set without triggering the field's change events, and
                    // Send_ChatMessage then reads it from the field.
                    _uiRoomInputChat.SetTextWithoutNotify(text);
                    Send_ChatMessage();
                });
        }

        public void CloseStartConfirmWindow()
        {
            _uiRoomConfirmStartWindow.SetActive(false);
            _uiRoomWindow.SetActive(true);
        }
        #endregion

        #region PUN CALLBACKS

        // Callbacks
        
        #region RPC CALLS
        
        [PunRPC, UsedImplicitly]
        private void InGameR_ClientPlayerIsReady()
        {
            // Run on the master when a client finishes rebuilding the world. It clears the sync
            // text and enables Start.
            _roomClientsAreReady = true;

            _uiRoomFeedbackSyncTxt.text = "";
            
            _uiRoomStartButton.SetActive(true);
        }
        
        [PunRPC, UsedImplicitly]
        private void InGameR_MatchWillStart()
        {
            ShowLogMessage("mpStartingWorld");
            
            // Clients mark themselves as not master before the master's loading screen changes the
            // scene.
            CoreManager.Instance.SetAsMasterClient = false;
            
            _mainMenu.FadeMusic();
        }
        
        [PunRPC, UsedImplicitly]
        private void InGameR_UpdateRoomProperties(string roomHost, int roomId)
        {
            _roomPlayerHostId = roomHost;
            _roomHostSaveSlot = roomId;
            
            Debug.Log("Room PlayerHostId: " + _roomPlayerHostId);
            Debug.Log("Room host save slot: " + _roomHostSaveSlot);
            
            if (IsMasterClient)
            {
                PhotonNetwork.CurrentRoom.IsVisible = !_roomIsPrivate;
                PhotonNetwork.CurrentRoom.IsOpen = true;
            }

            UpdateRoomDetails();
        }

        [PunRPC, UsedImplicitly]
        private void InGameR_QtyOfWorldChunks(int qtyOfData)
        {
            Debug.Log("Qty of world data to receive: " + qtyOfData);
            
            // Chunks that arrive before this count are stored, but assembly waits until a chunk
            // arrives after the count is known.
            _chunkSizeToReceive = qtyOfData;
        }

        [PunRPC, UsedImplicitly]
        private void InGameR_WorldDataChunk(int arrayOrder, byte[] worldDataInByte)
        {
            Debug.Log("Received world chunk, order: " + arrayOrder);
            
            var newChunkReceived = new ChunkWorldPiece
            {
                ArrayOrder = arrayOrder,
                WorldDataChunk = worldDataInByte
            };
            
            // The chunk is stored before any check, so chunks that arrive early are kept and
            // counted later.
            _chunkListReceived.Add(newChunkReceived);

            if (_chunkSizeToReceive == -1)
            {
                return;
            }
            
            var feedback = _jokerBehaviour.GetLanguage_GetTextById("mpWaitingDataSync");

            // Progress shows the index of the chunk just received against the expected total, for
            // example "... 1 / 3".
            _uiRoomFeedbackSyncTxt.text = feedback + " " + arrayOrder + " / " + _chunkSizeToReceive;
            
            // Assembly starts once the number of stored chunks reaches the expected count. More
            // chunks than expected, such as a second full send, lead to a disconnect instead of a
            // rebuild.
            if (_chunkListReceived.Count >= _chunkSizeToReceive)
            {
                if (_chunkListReceived.Count > _chunkSizeToReceive)
                {
                    Debug.Log("Received more world chunks than expected!");
                    
                    Disconnect();
                }
                else
                {
                    // The total length is the sum of the chunk lengths. For example, 60000 + 60000
                    // + 10000 gives a 130000-byte buffer.
                    var totalLength = 0;
                
                    for (var i = 0; i < _chunkListReceived.Count; i++)
                    {
                        totalLength += _chunkListReceived[i].WorldDataChunk.Length;
                    }
                    
                    // Compose all chunks back into one byte array
                    var arrComposed = new byte[totalLength];
                
                    for (var i = 0; i < _chunkListReceived.Count; i++)
                    {
                        // Each chunk goes back to its own offset, so arrival order doesn't matter.
                        // Chunk 2 starts at 2 * 60000 = 120000.
                        var startFrom = _chunkListReceived[i].ArrayOrder * _chunkSize;
                        
                        var startInHere = 0;
                        for (var j = 0; j < _chunkListReceived[i].WorldDataChunk.Length; j++)
                        {
                            arrComposed[startFrom + startInHere] = _chunkListReceived[i].WorldDataChunk[j];
                            startInHere++;
                        }
                    }
                    
                    // The rebuilt bytes are deserialized and then loaded directly as the player's
                    // world data.
                    var savedDataWorld = ByteArrayToObject(arrComposed);

                    Debug.Log("Client WORLD LOADED: " + savedDataWorld.GetPropertyName);

                    PlayerManager.Instance.SetWorldDataDirectly(savedDataWorld);
                
                    Debug.Log("World data chunks loaded and ready!");

                    _uiRoomFeedbackSyncTxt.text = _jokerBehaviour.GetLanguage_GetTextById("mpWaitingToStart");

                    _roomClientsAreReady = true;
                    
                    // Tells only the master that this client holds the world, so the master can
                    // enable Start.
                    photonView.RPC(nameof(InGameR_ClientPlayerIsReady), RpcTarget.MasterClient);

                }
            }
        }        
        
        /* SAVE MULTIPLAYER WORLD SAFE ZONE START */
        private SaveDataWorld ByteArrayToObject(byte[] arrBytes)
        {
            // The bytes are written into a new stream and rewound so that deserialization reads
            // from the start. SaveDataBinder resolves the types during deserialization, and the
            // cast throws if the root object is not a SaveDataWorld.
            var memStream = new MemoryStream();
            var binForm = new BinaryFormatter { Binder = new SaveDataBinder() };
            memStream.Write(arrBytes, 0, arrBytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            var obj = (SaveDataWorld) binForm.Deserialize(memStream);
            return obj;
        }
        /* SAVE MULTIPLAYER WORLD SAFE ZONE END */

        private void ResetChunkData()
        {
            // WORLD PIECES
            _chunkListReceived = new List<ChunkWorldPiece>();

            // -1 means the chunk count is unknown, which keeps InGameR_WorldDataChunk from trying
            // to assemble until the count arrives.
            _chunkSizeToReceive = -1;

        }
        #endregion

        public override void OnConnectedToMaster()
        {
            Debug.Log("Client is connected to master.");

            // True only right after a new ConnectUsingSettings. In that case the lobby is joined
            // once and the flag is cleared, so returning to master later only shows a message.
            if (_multiplayerCore.IsConnecting)
            {
                // Outside the editor and test mode, an empty platform user id ends the session,
                // because room blocking and host identity depend on it.
                if (!Application.isEditor && !PlatformManager.Instance.IsInTestMode && string.IsNullOrEmpty(PlatformManager.Instance.GetUserId()))
                {
                    Debug.LogError("ERROR: you have an invalid online ID!");

                    Disconnect();
                    return;
                }
                
                PhotonNetwork.JoinLobby(_customLobby);
                
                _multiplayerCore.IsConnecting = false;
            }
            else
            {
                ShowLogMessage("mpConnected", 1);
            }
            
            UpdateLobbyDetails();
        }

        public override void OnDisconnected(DisconnectCause cause)
        {
            // On any disconnect, the main menu is reset to window 0 before the lobby state is
            // cleared.
            if (_mainMenu != null)
            {
                _mainMenu.Start();

                _mainMenu.OpenMenuWindow(0);
            }
            
            ResetMultiplayerData();
            
            Debug.Log("Client disconnected: {0} \n" + cause);

            // Too many concurrent users gets its own message, shown for 4 seconds. Every other
            // cause shows a generic message for 1 second.
            if (cause == DisconnectCause.MaxCcuReached)
            {
                ShowLogMessage("mpMaxCcuDisconnect", 4);
            }
            else
            {
                ShowLogMessage("mpDisconnected", 1);
            }
        }

        public override void OnJoinedLobby()
        {
            Debug.Log("Joined a lobby!");
            
            // The cache starts empty on each lobby join, and the next room list update fills it.
            _cachedRoomList.Clear();
            
            ShowLogMessage("mpLobbyConnected", 1);
            
            UpdateLobbyDetails();
        }

        public override void OnLeftLobby()
        {
            _roomCanSendMsgs = false;
            
            Debug.Log("Left lobby!");
            
            UpdateLobbyDetails();
        }

        public override void OnCreatedRoom()
        {
            Debug.Log("Room created! Uploading: " + _roomPlayerHostId + ", " + _roomHostSaveSlot);
        }

        public override void OnJoinedRoom()
        {
            Debug.Log("Client joined a room. Now this client is in a room.");
            
            ShowLogMessage(IsMasterClient ? "mpRoomCreated" : "mpConnected", 1);

            _uiRoomChatTxt.text = "";

            _uiRoomFeedbackSyncTxt.text = "";
            
            _roomCanSendMsgs = true;

            CreateRoomCheckToggle(false);
            
            _uiRoomStartButton.SetActive(false);
            
            _uiRoomStartButtonTxt.text = _jokerBehaviour.GetLanguage_GetTextById(IsMasterClient ? "start" : "mpWaitingToStart");
            
            // Only the room creator records its user id and save slot and serializes the world.
            // Clients wait for the buffered RPCs instead.
            if (IsMasterClient)
            {
                _roomPlayerHostId = PlatformManager.Instance.GetUserId();
                
                _roomHostSaveSlot = PlayerManager.Instance.GetSaveSlotSelected;

                PrepareWorldDataForPlayers();
            }
            
            UpdateRoomDetails();
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            Debug.Log("Failed to join a room!");
            
            ShowLogMessage("mpJoinRoomFailed", 1);
        }
        
        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            Debug.Log("Room list updated: " + roomList.Count);
            
            UpdateCachedRoomList(roomList);
        }

        public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {
            Debug.Log("Player properties updated!");
        }

        public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
        {
        }

        public override void OnLeftRoom()
        {
            _roomCanSendMsgs = false;
            
            ResetChunkData();
            
            // After leaving a room the client rejoins the custom lobby if it is not already in
            // one, so the room list starts updating again.
            if (!PhotonNetwork.InLobby)
            {
                Debug.Log("You left a room, lobby is empty, joining a new lobby!");
                
                PhotonNetwork.JoinLobby(_customLobby);
            }
            else
            {
                Debug.Log("You left a room, but still in a lobby!");
                
                ShowLogMessage("mpLoadingLobby", 1);
            }

            UpdateLobbyDetails();
        }
        
        public override void OnPlayerEnteredRoom(Player other)
        {
            Debug.Log("OnPlayerEnteredRoom: " + other.NickName);

            if (IsMasterClient)
            {
                // Every entry starts a full world send to all other players, and the new player
                // gets the chunk count from the buffered RPC.
                StartCoroutine(SendWorldInChunks());

                // Start shows only if some client has already reported ready. The new player's
                // ready RPC will turn it on when its world is loaded.
                _uiRoomStartButton.SetActive(_roomClientsAreReady);
            }

            Log_ChatMsg(other.NickName + " " + _jokerBehaviour.GetLanguage_GetTextById("mpJoinedTheRoom"));
            
            UpdateRoomDetails();
        }

        public override void OnPlayerLeftRoom(Player other)
        {
            if (IsMasterClient)
            {
                // Start comes back if the host's world is prepared, so the host can still start
                // alone after a player leaves.
                if (_roomHostIsReady)
                {
                    _uiRoomStartButton.SetActive(true);
                }

                // No client is considered ready after someone leaves, until a client sends the
                // ready RPC again.
                _roomClientsAreReady = false;
            }

            Debug.Log("OnPlayerLeftRoom: " + other.NickName); // seen when other disconnects
            
            Log_ChatMsg(other.NickName + " " + _jokerBehaviour.GetLanguage_GetTextById("mpLeftTheRoom"));
            
            UpdateRoomDetails();
        }

        public override void OnMasterClientSwitched(Player newMasterClient)
        {
            Debug.Log("Master client changed! Canceling room.");

            // Any change of master client ends this player's session, because the world and room
            // settings belong to the original host.
            _uiMainCanvas.SetActive(false);
            
            _multiplayerCore.InGameCall_Disconnect();
        }

        #endregion

    }

}
