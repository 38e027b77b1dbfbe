/*
 * Connects the game's systems to a Photon PUN room for cooperative play. Outgoing Send_ methods
 * either spawn networked prefabs with PhotonNetwork.Instantiate from Resources folders, or raise
 * RPCs by string name on this object's PhotonView to Others, All or the MasterClient. Matching
 * [PunRPC] Receive_ methods unpack the arguments and pass them to GameManager, QuestManager,
 * GameEventsManager, TreasurePlaceManager, PlayerHouseManager or VfxSystem. Shared counters hold
 * all-player steps (match start, sleeping, finishing a game event) until the count reaches the
 * room's player count. The master client hands out unique prop and vehicle ids, and the time of
 * day streams through OnPhotonSerializeView.
 */
using System.Collections.Generic;
using Cinemachine;
using ExitGames.Client.Photon;
using JetBrains.Annotations;
using MyScripts.GameCore;
using MyScripts.GameDesign.Creatures;
using MyScripts.GameDesign.GameEvents;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.PetsSystem;
using MyScripts.GameDesign.Quests;
using MyScripts.GameDesign.TreasureSystem;
using MyScripts.Utilities;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Player = Photon.Realtime.Player;

namespace MyScripts.Multiplayer
{
    /// <summary>
    /// Every Receive_ method is found by PUN through the exact string passed to photonView.RPC, so
    /// renaming a receiver without changing its string breaks that sync path at runtime, not at
    /// compile time. UsedImplicitly only keeps the IDE from flagging these methods as unused.
    /// IPunObservable makes OnPhotonSerializeView the channel for the streamed time of day. For
    /// that to work, the component has to be listed among the PhotonView's observed components.
    /// </summary>
    public class MultiplayerMatch : MonoBehaviourPunCallbacks, IPunObservable
    {
        /// <summary>
        /// Gates only the Debug.Log calls in this class and changes no network behaviour. It is
        /// separate from _debugEnabled, which switches on the temporary test-room flow.
        /// </summary>
        [Header("======== SETTINGS"), SerializeField]
        private bool _enableDebug;
        /// <summary>
        /// Supplies the UI log, the connecting flag, the room's maximum player count and the
        /// disconnect call used when the room changes under a running match.
        /// </summary>
        [SerializeField] private MultiplayerCore _multiplayerCore;

        /// <summary>
        /// In this class it is used only to look up localized UI text by id, for the log lines
        /// shown in Start and when the match starts.
        /// </summary>
        [Tooltip("Helper class for the main game. Most of scripts will inherit from this one, but not for multiplayer"), SerializeField]
        private JokerBehaviour _jokerBehaviour;
        /// <summary>
        /// Read once in Start. Its IsStartingMultiplayerGameFromGlobal flag decides whether the
        /// debug connection and test room are started from here.
        /// </summary>
        [SerializeField] private PlayerManager _playerManager;
        /// <summary>
        /// Target of almost every Receive_ handler, so most synced effects are applied inside
        /// GameManager, not in this class. It also provides the saved-world data from which the
        /// master draws unique ids.
        /// </summary>
        [SerializeField] private GameManager _gameManager;
        /// <summary>
        /// Used only by Receive_GameEvent_StartEventToAll, which hands it the event id to prepare.
        /// </summary>
        [SerializeField] private GameEventsManager _gameEventsManager;
        /// <summary>
        /// Receives the treasure map activation, spot id, dig hit and hit-sync messages. Spawning
        /// treasure items goes through GameManager instead.
        /// </summary>
        [SerializeField] private TreasurePlaceManager _treasurePlaceManager;
        /// <summary>
        /// Used only to apply a house upgrade level received from another player.
        /// </summary>
        [SerializeField] private PlayerHouseManager _playerHouseManager;
        
        [Header("======== PATHS")]
        [Tooltip("Path in resources folder."), SerializeField] 
        private string _pathForCharacters = "Characters/";
        [Header("======== ITEMS - NORMAL")] [Tooltip("Path in resources folder."), SerializeField]
        private string _pathForItems = "Items/";
        [Header("======== THROWABLE - ITEMS"), Tooltip("Path in resources folder."), SerializeField]
        private string _pathForThrowableItems = "Items_Throwable/";
        [Header("======== ENEMIES"), Tooltip("Path in resources folder."), SerializeField]
        private string _pathForCreatures = "Creatures/";
        [Header("======== NPCS"), Tooltip("Path in resources folder."), SerializeField]
        private string _pathForNpcs = "Npcs/";

        /// <summary>
        /// Hidden in Start, then shown again only when the client is online in a room and the game
        /// is the demo build. Demo_CloseMsgWindow hides it again.
        /// </summary>
        [Header("======== DEMO"), SerializeField] private GameObject _mpDemoMsgWindow;

        /// <summary>
        /// Lobby used by the debug room flow, so the test room is created in or joined from this
        /// named lobby rather than the default one.
        /// </summary>
        private readonly TypedLobby _customLobby = new TypedLobby("Game_Lobby", LobbyType.Default);
        
        [Header("======== SCENE PLAYER DATA")]
        [Tooltip("What is the world scene point the other player is in?"), SerializeField, ReadOnly] 
        private WorldScenesAndPoints _otherPlayerWorldScene;
        [Tooltip("What is the spawn point ID the other player is in?"), SerializeField, ReadOnly] 
        private int _otherPlayerSpawnPointId;
        
        [Header("======== REAL TIME")] 
        [Tooltip("Debug will be enabled depending on PlayerManager."), SerializeField, ReadOnly]
        private bool _debugEnabled;
        [Tooltip("Save the amount of players ready to play.."), SerializeField, ReadOnly]
        private int _playersReadyForMatch;
        [Tooltip("How many players are trying to sleep and waiting for all players to sleep?"), SerializeField, ReadOnly]
        private int _playersWaitingToSleep;
        [Tooltip("Sync current time of day every frame"), SerializeField, ReadOnly] 
        private float _currentTimeOfDaySync;
        [Tooltip("How many players are trying to finish the game?"), SerializeField, ReadOnly]
        private int _playersWaitingToFinishEvent;

        /// <summary>
        /// Only the prefab's name is used. The networked instance is loaded from Resources under
        /// _pathForCharacters with that name, so the referenced prefab and the Resources prefab
        /// must share their name.
        /// </summary>
        [Header("======== CHARACTERS"), Tooltip("The new player prefab for online."), SerializeField] 
        private GameObject _playerPrefabForOnline;

        #region Getters
        
        /// <summary>
        /// Let other systems read where another player last reported being, as received through
        /// Receive_Region_PlayerSync.
        /// </summary>
        public WorldScenesAndPoints GetOtherPlayerWorldScene => _otherPlayerWorldScene;
        public int GetOtherPlayerSpawnPointId => _otherPlayerSpawnPointId;

        #endregion
        
        #region Main
        
        /// <summary>
        /// Unregisters from Photon callbacks when disabled, mirroring the AddCallbackTarget in
        /// Awake. Without it, connection and room callbacks could keep reaching a disabled object.
        /// </summary>
        public override void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);
        /// <summary>
        /// AutomaticallySyncScene makes clients follow scene loads the master client starts through
        /// PhotonNetwork.LoadLevel. AddCallbackTarget registers this object for connection and room
        /// callbacks such as OnConnectedToMaster and OnPlayerLeftRoom.
        /// </summary>
        private void Awake()
        {
            PhotonNetwork.AutomaticallySyncScene = true;
            PhotonNetwork.AddCallbackTarget(this);

        }
        /// <summary>
        /// Runs after Awake, so the callback registration is already in place if the debug path
        /// starts a connection here. The demo window is hidden first and re-shown only for online
        /// demo sessions, so it never stays visible offline.
        /// </summary>
        private void Start()
        {
            // Starting from the global flag runs the self-contained debug flow: connect, then
            // OnConnectedToMaster joins or creates the test room.
            if (_playerManager.IsStartingMultiplayerGameFromGlobal)
                Debug_StartTemporaryMatch();

            // This message only appears when a room is already joined at Start, meaning the scene
            // was entered from an existing online session.
            if (IsConnectedAndInRoom)
                _multiplayerCore.DisplayUiLog(_jokerBehaviour.GetLanguage_GetTextById("mpSyncOnlineData"));
            
            _mpDemoMsgWindow.SetActive(false);
            
            if (IsConnectedAndInRoom && CoreManager.Instance.IsGameDemo)
                _mpDemoMsgWindow.SetActive(true);
        }

        #endregion
        
        #region Debug Tools

        /// <summary>
        /// _debugEnabled is set before connecting, because OnConnectedToMaster checks it to decide
        /// whether to open the test room. IsConnecting takes the return value of
        /// ConnectUsingSettings, which is true when the connection attempt has started.
        /// OnConnectedToMaster sets it back to false.
        /// </summary>
        private void Debug_StartTemporaryMatch()
        {
            _debugEnabled = true;
            _multiplayerCore.IsConnecting = PhotonNetwork.ConnectUsingSettings();
        }

        /// <summary>
        /// Uses a fixed room name, so every client running the debug flow ends up in the same room.
        /// JoinOrCreateRoom joins the room if it exists and otherwise creates it with these options
        /// in _customLobby.
        /// </summary>
        private void Debug_StartRoom()
        {
            var roomOptions = new RoomOptions { MaxPlayers = _multiplayerCore.GetMaxPlayersPerRoom };
            PhotonNetwork.JoinOrCreateRoom("TestRoom", roomOptions, _customLobby);
        }
        
        #endregion

        #region Match Measures

        /// <summary>
        /// Starts the world only when the ready count equals the room's player count. With two
        /// players: A readies, so A counts 1 and 1 != 2 and nothing happens. B receives that and
        /// counts 1. B readies, counts 2 and starts, and A receives B's ready, counts 2 and starts
        /// too.
        /// </summary>
        private void CheckIfCanReallyStart()
        {
            // Reads PhotonNetwork.CurrentRoom, so it must only run while in a room. The check uses
            // != rather than <, so the start fires at the moment the counter equals the player
            // count.
            if (_playersReadyForMatch != PhotonNetwork.CurrentRoom.PlayerCount) return;
            
            // The game is started before the localized "starting" log is shown. The extra 1f
            // argument is passed through to the UI log unchanged.
            _gameManager.Online_StartPlaying();
            _multiplayerCore.DisplayUiLog(_jokerBehaviour.GetLanguage_GetTextById("mpStartingWorld"), 1f);
        }
        
        /// <summary>
        /// PhotonNetwork.Destroy removes the networked object for everyone. Photon only allows this
        /// for objects this client controls; Send_DestroyGameObject is the path that checks
        /// ownership first.
        /// </summary>
        public void DestroyGameObject(GameObject objToDestroy) => PhotonNetwork.Destroy(objToDestroy);
        public void Demo_CloseMsgWindow() => _mpDemoMsgWindow.SetActive(false);

        /// <summary>
        /// Both checks are needed, because a client can be connected to Photon without having
        /// joined a room. Start relies on this before showing the sync log or the demo window.
        /// </summary>
        public bool IsConnectedAndInRoom => PhotonNetwork.IsConnected && PhotonNetwork.InRoom;
        public bool IsMasterClient => PhotonNetwork.IsMasterClient;
        /// <summary>
        /// Same value as GetTotalPlayersPlaying. Like it, it requires being in a room, because it
        /// reads CurrentRoom.
        /// </summary>
        private int PlayerConnected => PhotonNetwork.CurrentRoom.PlayerCount;
        /// <summary>
        /// ActorNumber is unique within the room. It tags outgoing requests so that replies
        /// broadcast to everyone can be filtered back to the one client that asked.
        /// </summary>
        public int MyPlayerId => PhotonNetwork.LocalPlayer.ActorNumber;
        /// <summary>
        /// Builds a four-line status text. It reads CurrentRoom.Name, so it must only be called
        /// while in a room.
        /// </summary>
        public string GetNetworkData =>
            "Is online: " + PhotonNetwork.IsConnected +
            "\nIs master client: " + PhotonNetwork.IsMasterClient +
            "\nRoom code: " + PhotonNetwork.CurrentRoom.Name +
            "\nMy online name: " + PhotonNetwork.NickName;
        /// <summary>
        /// Looks the view up by its network id. AmOwner is true when the local client owns that
        /// object, which decides whether it can destroy the object directly.
        /// </summary>
        private bool GetOwnerOfViewId(int viewId) => PhotonNetwork.GetPhotonView(viewId).AmOwner;
        public int GetTotalPlayersPlaying => PhotonNetwork.CurrentRoom.PlayerCount;
        
        /// <summary>
        /// Resets only this client's counter. Send_ResetPlayersWaitingToSleep calls it locally and
        /// sends the same reset to the others.
        /// </summary>
        public void ResetPlayersWaitingToSleep()
        {
            _playersWaitingToSleep = 0;
            if (_enableDebug)
                Debug.Log("Players wanting to sleep counter reset!");
        }
        
        public int GetPlayersWaitingToSleep => _playersWaitingToSleep;
        public int GetPlayersWaitingToFinishEvent => _playersWaitingToFinishEvent;

        #endregion

        #region Quests

        /// <summary>
        /// Targets Others, so the sender's own quest state is not changed by this RPC. The four ids
        /// are forwarded in the same order to Quest_CreateOpenQuest on each receiver.
        /// </summary>
        public void Send_Quest_CreateOpenQuest(
            int questListId, int questNewId, int phaseId, int propIdToReference)
        {
            // PUN matches the receiver by this name and by argument count and types. Adding,
            // removing or reordering a parameter on only one side makes PUN reject the call at
            // runtime.
            photonView.RPC("Receive_Quest_CreateOpenQuest", RpcTarget.Others,
                questListId, questNewId, phaseId, propIdToReference);
        }
        
        /// <summary>
        /// Unlike the other quest receivers, it does not cancel a pending multiplayer request
        /// before acting.
        /// </summary>
        [PunRPC, UsedImplicitly]
        private void Receive_Quest_CreateOpenQuest(
            int questListId, int questNewId, int phaseId, int propIdToReference)
        {
            _gameManager.Quest_CreateOpenQuest(questListId, questNewId, phaseId, propIdToReference);
        }
        
        /// <summary>
        /// RpcTarget.All runs the receiver on the sender as well, and PUN runs the local copy
        /// immediately. The sender's actor number goes first, so every client, including the
        /// sender, applies the quest to the same player through the same code.
        /// </summary>
        public void Send_Quest_ActivateOpenQuest(
            int questIdReference, int questPhaseId, int propOwnedId)
        {
            photonView.RPC("Receive_Quest_ActivateOpenQuest", RpcTarget.All,
                MyPlayerId, questIdReference, questPhaseId, propOwnedId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Quest_ActivateOpenQuest(
            int playerId, int questIdReference, int questPhaseId, int propOwnedId)
        {
            // Clearing the pending multiplayer request before applying the change is repeated in
            // each quest receiver except CreateOpenQuest, so a client waiting on a quest action is
            // released once any of these results arrives.
            QuestManager.Instance.MultiplayerCancelWaitingRequest();
            _gameManager.Quest_ActivateQuest(
                playerId, questIdReference, questPhaseId, propOwnedId);
        }
        
        /// <summary>
        /// Same flow as Send_Quest_ActivateOpenQuest, plus four behaviour flags. They travel in
        /// this exact order and reach Quest_ActivateQuest unchanged on every client.
        /// </summary>
        public void Send_Quest_ActivateOtherQuests(
            int questIdReference, int questPhaseId, int propOwnedId,
            bool askItemsForQuest, bool lockNpcToWaitForAction, 
            bool completeWhenTalkToNpc, bool talkNpcAndComplete)
        {
            photonView.RPC("Receive_Quest_ActivateOtherQuests", RpcTarget.All,
                MyPlayerId, questIdReference, questPhaseId, propOwnedId,
                askItemsForQuest, lockNpcToWaitForAction, 
                completeWhenTalkToNpc, talkNpcAndComplete);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Quest_ActivateOtherQuests(
            int playerId, int questIdReference, int questPhaseId, int propOwnedId,
            bool askItemsForQuest, bool lockNpcToWaitForAction, 
            bool completeWhenTalkToNpc, bool talkNpcAndComplete)
        {
            QuestManager.Instance.MultiplayerCancelWaitingRequest();
            _gameManager.Quest_ActivateQuest(
                playerId, questIdReference, questPhaseId, propOwnedId, 
                askItemsForQuest, lockNpcToWaitForAction, 
                completeWhenTalkToNpc, talkNpcAndComplete);
        }
        
        /// <summary>
        /// Sent to All, so the phase finishes on the sender through the same receiver as on
        /// everyone else.
        /// </summary>
        public void Send_Quest_FinishPhase(int questIdReference, int questPhaseId)
        {
            photonView.RPC("Receive_Quest_FinishPhase", RpcTarget.All,
                questIdReference, questPhaseId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Quest_FinishPhase(
            int questIdReference, int questPhaseId)
        {
            QuestManager.Instance.MultiplayerCancelWaitingRequest();
            _gameManager.Quest_FinishPhase(questIdReference, questPhaseId);
        }
        
        /// <summary>
        /// Sent to All, so every client, the sender included, marks the quest as failed. showUiMsg
        /// controls the UI message on every receiver alike.
        /// </summary>
        public void Send_Quest_CancelQuest(
            int questIdReference, int questPhaseId, bool showUiMsg)
        {
            photonView.RPC("Receive_Quest_CancelQuest", RpcTarget.All,
                questIdReference, questPhaseId, showUiMsg);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Quest_CancelQuest(
            int questIdReference, int questPhaseId, bool showUiMsg)
        {
            QuestManager.Instance.MultiplayerCancelWaitingRequest();
            // Quest objects cannot travel over the network, so only the id is sent and each client
            // resolves it against its own QuestManager. The id must therefore map to the same
            // quest on every client.
            var questPicked = QuestManager.Instance
                .GetQuestBasedOnId(questIdReference);
            _gameManager.Quest_Failed(questPicked, questPhaseId, showUiMsg);
        }
        
        /// <summary>
        /// Targets Others, so only the other clients create the side quest from the id and phase.
        /// </summary>
        public void Send_Quest_SimpleAdd(int questIdReference, int questPhaseId)
        {
            photonView.RPC("Receive_Quest_SimpleAdd", RpcTarget.Others,
                questIdReference, questPhaseId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Quest_SimpleAdd(
            int questIdReference, int questPhaseId)
        {
            QuestManager.Instance.MultiplayerCancelWaitingRequest();
            var questPicked = QuestManager.Instance
                .GetQuestBasedOnId(questIdReference);
            _gameManager.Quest_CreateSideQuest(questPicked, questPhaseId);
        }

        #endregion

        #region GameEvents

        /// <summary>
        /// Sent to All, so the event is prepared on every client, the sender included, from the
        /// same id.
        /// </summary>
        public void Send_GameEvent_StartEventToAll(int eventId)
        {
            photonView.RPC("Receive_GameEvent_StartEventToAll", RpcTarget.All, eventId);
        }

        /// <summary>
        /// Sent to All with no arguments. Every client, the sender included, counts one attempt
        /// toward finishing the event.
        /// </summary>
        public void Send_GameEvent_TryToFinish()
        {
            photonView.RPC("Receive_GameEvent_TryToFinish", RpcTarget.All);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_GameEvent_StartEventToAll(int eventId)
        {
            _gameEventsManager.PrepareEvent(eventId);
        }

        /// <summary>
        /// Runs on every client for every attempt. With two players, A calls, both counters go to
        /// 1, and 1 &lt; 2 returns. B calls, both go to 2, the finish executes and the counter is
        /// zeroed. Calls are counted, not distinct players, so a second call from the same player
        /// also advances the count.
        /// </summary>
        [PunRPC, UsedImplicitly]
        public void Receive_GameEvent_TryToFinish()
        {
            _playersWaitingToFinishEvent++;
            
            if (_playersWaitingToFinishEvent < GetTotalPlayersPlaying) return;
            
            _gameManager.GameEventFinishExecute();
            // Zeroed after executing, so the next event needs a full new round of attempts.
            _playersWaitingToFinishEvent = 0;
        }
        
        #endregion
        
        #region Send RPC Spawning

        /// <summary>
        /// The instance belongs to the local client and appears for everyone in the room. The
        /// GameObject is returned so the caller can work with its own player object right away.
        /// </summary>
        public GameObject Send_CreatePlayer(Vector3 pos, Quaternion rot)
        {
            if (_enableDebug && _enableDebug)
                Debug.Log("Online sending: spawning player");
            return PhotonNetwork.Instantiate(_pathForCharacters +
                _playerPrefabForOnline.name, pos, rot);
        }

        /// <summary>
        /// The enum is sent as an int, because PUN serializes basic types.
        /// Receive_Region_PlayerSync casts it back, so both sides must share the enum's numbering.
        /// </summary>
        public void Send_Region_PlayerSync(WorldScenesAndPoints worldScene, int spawnPointId)
        {
            if (_enableDebug)
                Debug.Log("Online sending current world region, worldScene: " + 
                          worldScene + ", spawnPointId: " + spawnPointId);

            photonView.RPC("Receive_Region_PlayerSync", RpcTarget.Others,
                (int)worldScene, spawnPointId);
        }
        
        /// <summary>
        /// syncType picks the receiver's branch: 0 marks a scenery prop as interacted, while 1 and
        /// 2 call PropSceneryAddAsDestroyed_Set with different arguments. Values outside 0 to 2 are
        /// ignored on receipt.
        /// </summary>
        public void Send_Region_PropSync(int syncType, int sceneryPropId)
        {
            if (_enableDebug)
                Debug.Log("Online sending prop region sync, syncType: " + 
                          syncType + ", sceneryPropId: " + sceneryPropId);

            photonView.RPC("Receive_Region_PropSync", RpcTarget.Others,
                syncType, sceneryPropId);
        }

        /// <summary>
        /// Spawns a networked item from the Resources items folder by its name, and passes the
        /// item's state along as Photon instantiation data instead of as a separate RPC.
        /// </summary>
        public void Send_CreateItem(string itemName, Vector3 position, 
            int itemDataId, float resLeft, int droppedQty, bool dropFromPlayer, Vector3 casterPosition)
        {
            if (_enableDebug)
                Debug.Log("Online item creation: " + itemName);
            
            // The instantiated object's scripts read these values from its instantiation data by
            // position, so this order (data id, resource left, quantity, drop flag, caster
            // position) must stay fixed.
            object[] data = {
                itemDataId, 
                resLeft, 
                droppedQty,
                dropFromPlayer,
                casterPosition};
            
            // Spawned in interest group 0 with identity rotation. Unlike the other spawn methods
            // it returns nothing, so the caller gets no reference to the new item.
            PhotonNetwork.Instantiate(_pathForItems +
                itemName, position, Quaternion.identity, 0, data);
        }
        
        /// <summary>
        /// Returns the spawned instance so the caller can act on it directly, for example to apply
        /// its own motion.
        /// </summary>
        public GameObject Send_CreateThrowableItem(string itemName, Vector3 position)
        {
            if (_enableDebug)
                Debug.Log("Online throwable item creation: " + itemName);
            return PhotonNetwork.Instantiate(_pathForThrowableItems +
                itemName, position, Quaternion.identity);
        }

        /// <summary>
        /// Only the others get this RPC, so the sender plays its own effect separately. The
        /// rotation travels as Euler angles and is rebuilt with Quaternion.Euler on receipt.
        /// </summary>
        public void Send_CreateVfx(bool isGroundType, int vfxOrder, Vector3 pos, Quaternion rot)
        {
            photonView.RPC("Receive_CreateVfx", RpcTarget.Others,
                isGroundType, vfxOrder, pos, rot.eulerAngles);
        }
        
        /// <summary>
        /// Spawned at the world origin with identity rotation. The returned GameObject is how the
        /// caller reaches the new enemy afterwards.
        /// </summary>
        public GameObject Send_CreateEnemy(string enemyName)
        {
            if (_enableDebug)
                Debug.Log("Online creating enemy: " + enemyName);
            return PhotonNetwork.Instantiate(_pathForCreatures +
                enemyName, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// Unlike enemies, NPCs take their starting position at spawn time.
        /// </summary>
        public GameObject Send_CreateNpc(string npcName, Vector3 startingPos)
        {
            if (_enableDebug)
                Debug.Log("Online creating NPC: " + npcName);
            return PhotonNetwork.Instantiate(_pathForNpcs +
                npcName, startingPos, Quaternion.identity);
        }

        #endregion

        #region Send RPCs World Sync
        
        /// <summary>
        /// The local counter is bumped here because an OthersBuffered RPC does not run on the
        /// sender. Buffering keeps the RPC on the server, so a player who joins later still
        /// receives one ready per earlier sender. The start check runs last, so the last player to
        /// ready up starts immediately.
        /// </summary>
        public void Send_PlayerReady()
        {
            if (_enableDebug)
                Debug.Log("Online sending: player ready");
            
            _playersReadyForMatch++;
            photonView.RPC("Receive_PlayerIsReady", RpcTarget.OthersBuffered);
            
            CheckIfCanReallyStart();
        }

        /// <summary>
        /// If this client owns the view, it destroys the object directly. Otherwise it asks the
        /// others, and only the owner among them acts on Receive_DestroyGameObject.
        /// </summary>
        public void Send_DestroyGameObject(int photonViewId)
        {
            if(GetOwnerOfViewId(photonViewId))
            {
                // This local variable hides the component's inherited photonView only inside this
                // block. The else branch below still uses the component's own view to send the
                // RPC.
                var photonView = PhotonNetwork.GetPhotonView(photonViewId);
                
                if (photonView != null)
                    PhotonNetwork.Destroy(photonView);
            }
            else
            {
                // The request goes to every other client, but Receive_DestroyGameObject destroys
                // only where the view exists and is owned locally.
                photonView.RPC("Receive_DestroyGameObject", RpcTarget.Others, photonViewId);
            }
        }

        /// <summary>
        /// Others only, so the sender changes its own weather through its local code. The flag
        /// starts or stops rain or snow on receipt.
        /// </summary>
        public void Send_WeatherCall(bool rainOrSnowToggle)
        {
            if (_enableDebug)
                Debug.Log("Online sending: changing weather: " + rainOrSnowToggle);
            photonView.RPC("Receive_WeatherCall", RpcTarget.Others, rainOrSnowToggle);
        }

        public void Send_WeatherThunderSend()
        {
            if (_enableDebug)
                Debug.Log("Online sending: thunder call");
            photonView.RPC("Receive_WeatherThunderSend", RpcTarget.Others);
        }

        /// <summary>
        /// Others only. Each receiver forces its own day change through GameManager.
        /// </summary>
        public void Send_DayCycleForceDayChange()
        {
            if (_enableDebug)
                Debug.Log("Online sending: force day change");
            photonView.RPC("Receive_DayCycleForceDayChange", RpcTarget.Others);
        }
        
        public void Send_DayCycleForceMonthChange()
        {
            if (_enableDebug)
                Debug.Log("Online sending: force month change");
            photonView.RPC("Receive_DayCycleForceMonthChange", RpcTarget.Others);
        }

        /// <summary>
        /// Sends nothing by itself. It stores the value, and OnPhotonSerializeView writes it at the
        /// next serialization tick, but only on the client that writes this view's stream.
        /// </summary>
        public void Send_DayCycleCurrentTimeOfDay(float newTime)
        {
            _currentTimeOfDaySync = newTime;
        }
        
        /// <summary>
        /// DateData is split into three ints, because only basic types travel. Receivers pass them
        /// to GameManager in day, month, year order.
        /// </summary>
        public void Send_DayCycle_SetDay(DateData dateToSend)
        {
            if (_enableDebug)
                Debug.Log("Online sending: day, month, year");
            photonView.RPC("Receive_DayCycle_SetDay", RpcTarget.Others,
                dateToSend.day, dateToSend.month, dateToSend.year); 
        }

        public void Send_AddNewMessage(int messageId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: add message id to others, ID: " + messageId);
            photonView.RPC("Receive_AddNewMessage", RpcTarget.Others, messageId);
        }
        
        /// <summary>
        /// Despite its name, the RPC targets All, so the sender also counts itself in
        /// Receive_SetToSleepToOthers. Its actor number and requested hours go along.
        /// </summary>
        public void Send_SetToSleepToOthers(float hoursToSleep)
        {
            photonView.RPC("Receive_SetToSleepToOthers", RpcTarget.All, MyPlayerId, hoursToSleep);
        }

        /// <summary>
        /// Called only from Receive_SetToSleepToOthers on the master once every player has asked to
        /// sleep. It targets All, so every client runs the sleep, the master included.
        /// </summary>
        private void Send_ExecuteAllPlayersSleep()
        {
            photonView.RPC("Receive_ExecuteAllPlayersSleep", RpcTarget.All);
        }
        
        /// <summary>
        /// The others are reset by RPC and this client directly, so every counter returns to zero.
        /// </summary>
        public void Send_ResetPlayersWaitingToSleep()
        {
            photonView.RPC("Receive_ResetPlayersWaitingToSleep", RpcTarget.Others);
            ResetPlayersWaitingToSleep();
        }

        public void Send_PropCropSetWatered(int propOwnedId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: crop watered on prop ID: " + propOwnedId);
            
            // Others only. The owned prop id lets each receiver find the same crop prop in its own
            // world.
            photonView.RPC("Receive_PropCropSetWatered", RpcTarget.Others, propOwnedId);
        }

        /// <summary>
        /// isPOwned tells receivers whether the id refers to a player-owned prop or a scenery prop.
        /// The explosion flag and the sender's player id are forwarded unchanged.
        /// </summary>
        public void Send_PropHealthChange(int playerId, bool isPOwned, int propId, float healthValue, bool cameFromExplosion)
        {
            if (_enableDebug)
                Debug.Log("Online sending: PROP ID '" + propId + "', owned by player: " + isPOwned + ", health changed to: " + healthValue);
            
            photonView.RPC("Receive_PropHealthChange", RpcTarget.Others, 
                playerId, isPOwned, propId, healthValue, cameFromExplosion);
        }

        /// <summary>
        /// Others only. Receivers remove the owned prop from their scene through GameManager.
        /// </summary>
        public void Send_PropDestroyOwnedByPlayer(int idToDestroy)
        {
            if (_enableDebug)
                Debug.Log("Online sending: destroy OWNED prop, id: " + idToDestroy);
            
            photonView.RPC("Receive_PropDestroyOwnedByPlayer", RpcTarget.Others,
                idToDestroy);
        }

        /// <summary>
        /// The owned flag tells receivers which id space the prop id belongs to.
        /// </summary>
        public void Send_PropInteracted(bool isPlayerOwned, int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop interacted on prop ID: " + propId);
            
            photonView.RPC("Receive_PropInteracted", RpcTarget.Others,
                isPlayerOwned, propId);
        }

        /// <summary>
        /// Rotation is sent as Euler angles and rebuilt on receipt. ownedId goes with the prop, so
        /// receivers can register it under the same id the sender used.
        /// </summary>
        public void Send_PropCreateFromCreationMode(int propOrderId, Vector3 pos, Quaternion rot, int ownedId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop from creation mode, ID: " + propOrderId + ", ownedId: " + ownedId);
            
            photonView.RPC("Receive_PropCreateFromCreationMode", RpcTarget.Others, 
                propOrderId, pos, rot.eulerAngles, ownedId);
        }
        
        /// <summary>
        /// First half of a request and reply. The master draws the next unique owned-prop id in
        /// Receive_PropRequestIdToCreate and broadcasts it with this client's actor number, and
        /// Receive_PropNewUniqueIdToCreate keeps it only on the requester.
        /// </summary>
        public void Send_PropRequestIdToCreate()
        {
            if (_enableDebug)
                Debug.Log("Online sending: request a prop owned ID to master client");
            
            // Only master client can get this kind of information.
            photonView.RPC("Receive_PropRequestIdToCreate", RpcTarget.MasterClient, MyPlayerId);
        }

        /// <summary>
        /// The owned flag tells receivers which id space the prop id belongs to.
        /// </summary>
        public void Send_PropDoorToggle(bool isPlayerOwned, int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: door toggle: " + propId + ", is isPlayerOwned: " + isPlayerOwned);
            
            photonView.RPC("Receive_PropDoorToggle", RpcTarget.Others,
                isPlayerOwned, propId);
        }
        
        /// <summary>
        /// Receivers plant the given item on the prop with the same days-to-harvest count, so
        /// growth stays the same across clients.
        /// </summary>
        public void Send_PropPlantSeeds(int propId, int itemId, int daysToHarvest)
        {
            if (_enableDebug)
                Debug.Log("Online sending: plant seeds, propID " + propId + ", item id: " + itemId + ", days to harvest: " + daysToHarvest);
            
            photonView.RPC("Receive_PropPlantSeeds", RpcTarget.Others, propId, itemId, daysToHarvest);
        }

        public void Send_PropFertilizeCrop(int propId, bool upgraded)
        {
            if (_enableDebug)
                Debug.Log("Online sending: fertilize crop, propID " + propId + ", upgraded: " + upgraded);
            
            photonView.RPC("Receive_PropFertilizeCrop", RpcTarget.Others, propId, upgraded);
        }
        
        public void Send_PropHarvestCrop(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: harvest crop, propID " + propId);
            
            photonView.RPC("Receive_PropHarvestCrop", RpcTarget.Others, propId);
        }
        
        /// <summary>
        /// Others only. The busy flag lets other clients see that this prop is in use.
        /// </summary>
        public void Send_PropIsBusy(int propId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop is busy, ID: " + propId + ", isBusy: " + isBusy);
            
            photonView.RPC("Receive_PropIsBusy", RpcTarget.Others, propId, isBusy);
        }
        
        /// <summary>
        /// The item reference, quantity and resource left travel together, so the stored stack
        /// matches on every client.
        /// </summary>
        public void Send_PropStorageAddItem(int propId, int itemRefId, 
            int quantity, float resLeft)
        {
            if (_enableDebug)
                Debug.Log("Online sending: storage add item, ID: " + propId + 
                          ", item Ref id: " + itemRefId + ", quantity: " + quantity +
                          ", resLeft: " + resLeft);
            
            photonView.RPC("Receive_PropStorageAddItem", RpcTarget.Others,
                propId, itemRefId, quantity, resLeft);
        }
        
        /// <summary>
        /// The order here is resLeft, removeAll, qty, which differs from the shop version (resLeft,
        /// qty, removeAll). Each pair must keep matching its own receiver.
        /// </summary>
        public void Send_PropStorageRemoveItem(int propId, int itemRefId, 
            float resLeft, bool removeAll, int qty)
        {
            if (_enableDebug)
                Debug.Log("Online sending: storage remove item, ID: " + propId + 
                          ", item Ref id: " + itemRefId + ", resLeft: " + resLeft +
                          ", remove all: " + removeAll + ", qty: " + qty);
            
            photonView.RPC("Receive_PropStorageRemoveItem", RpcTarget.Others,
                propId, itemRefId, resLeft, removeAll, qty);
        }
        
        /// <summary>
        /// Others only. The new name is sent as a string and applied to the storage prop with that
        /// id.
        /// </summary>
        public void Send_PropStorageChangeName(int propId, string newName)
        {
            if (_enableDebug)
                Debug.Log("Online sending: storage change name item, ID: " + propId + 
                          ", newName: " + newName);
            
            photonView.RPC("Receive_PropStorageChangeName", RpcTarget.Others,
                propId, newName);
        }
        
        public void Send_PropStorageUnlock(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: storage unlock, ID: " + propId);
            
            photonView.RPC("Receive_PropStorageUnlock", RpcTarget.Others,
                propId);
        }
        
        /// <summary>
        /// Others only. Receivers clear every item from that storage prop.
        /// </summary>
        public void Send_PropStorageRemoveAllItems(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: storage delete all items from prop ID " + propId);
            
            photonView.RPC("Receive_PropStorageRemoveAllItems", RpcTarget.Others,
                propId);
        }
        
        /// <summary>
        /// Same argument layout as the storage add, sent to the shop receiver instead.
        /// </summary>
        public void Send_PropShopAddItem(int propId, int itemRefId, 
            int quantity, float resLeft)
        {
            if (_enableDebug)
                Debug.Log("Online sending: SHOP add item, ID: " + propId + 
                          ", item Ref id: " + itemRefId + ", quantity: " + quantity +
                          ", resLeft: " + resLeft);
            
            photonView.RPC("Receive_PropShopAddItem", RpcTarget.Others,
                propId, itemRefId, quantity, resLeft);
        }
        
        /// <summary>
        /// Argument order is resLeft, qty, removeAll, matching Receive_PropShopRemoveItem. It
        /// differs from the storage remove order.
        /// </summary>
        public void Send_PropShopRemoveItem(int propId, int itemRefId, 
            float resLeft, int qty, bool removeAll)
        {
            if (_enableDebug)
                Debug.Log("Online sending: SHOP remove item, ID: " + propId + 
                          ", item Ref id: " + itemRefId + ", resLeft: " + resLeft +
                          ", qty: " + qty + ", remove all: " + removeAll);
            
            photonView.RPC("Receive_PropShopRemoveItem", RpcTarget.Others, 
                propId, itemRefId, resLeft, qty, removeAll);
        }
        
        /// <summary>
        /// Others only. The toggle sets the shop's open state on every other client.
        /// </summary>
        public void Send_PropShopOpenToggle(int propId, bool toggle)
        {
            if (_enableDebug)
                Debug.Log("Online sending: shop open, ID: " + propId + 
                          ", toggle: " + toggle);
            
            photonView.RPC("Receive_PropShopOpenToggle", RpcTarget.Others, propId, toggle);
        }
        
        /// <summary>
        /// Receivers pass detailId and detailNumber to GameManager unchanged.
        /// </summary>
        public void Send_PropShopUpdateDetails(int propId, int detailId, int detailNumber)
        {
            if (_enableDebug)
                Debug.Log("Online sending: shop detail change, ID: " + propId +
                          ", detailId: " + detailId + ", detailNumber: " + detailNumber);
            
            photonView.RPC("Receive_PropShopUpdateDetails", RpcTarget.Others, 
                propId, detailId, detailNumber);
        }

        /// <summary>
        /// Carries item, quantity and coins together, so a sale is applied in one step on the
        /// receiver.
        /// </summary>
        public void Send_PropShopItemSold(int propId, int itemId, int qtySold, int coinsGained)
        {
            if (_enableDebug)
                Debug.Log("Online sending: shop add coins, ID: " + propId);
            
            photonView.RPC("Receive_PropShopItemSold", RpcTarget.Others,
                propId, itemId, qtySold, coinsGained);
        }

        /// <summary>
        /// The coin amount is passed as given, with no sign handling here; GameManager interprets
        /// it on receipt.
        /// </summary>
        public void Send_PropShopChangeCoins(int propId, int coinsToChange)
        {
            if (_enableDebug)
                Debug.Log("Online sending: shop add ore move coins, ID: " + propId + ", amount: " + coinsToChange);
            
            photonView.RPC("Receive_PropShopChangeCoins", RpcTarget.Others,
                propId, coinsToChange);
        }

        /// <summary>
        /// Both totalAmount and realAmount are forwarded, so receivers start the same craft with
        /// the same counts.
        /// </summary>
        public void Send_PropCraftingStartItem(int propId, int itemId, int totalAmount, int realAmount)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop started craft item, ID: " + propId);
            
            photonView.RPC("Receive_PropCraftingStartItem", RpcTarget.Others,
                propId, itemId, totalAmount, realAmount);
        }

        /// <summary>
        /// Others only. Receivers reset the craft on that prop.
        /// </summary>
        public void Send_PropCraftingReset(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop craft reset, ID: " + propId);
            
            photonView.RPC("Receive_PropCraftingReset", RpcTarget.Others,
                propId);
        }

        public void Send_PropAnimalItemReset(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop animal item reset, ID: " + propId);
            
            photonView.RPC("Receive_PropAnimalItemReset", RpcTarget.Others,
                propId);
        }

        /// <summary>
        /// Sends one amount to add to an animal prop. Send_PropAnimalSyncWaterAndFood sends both
        /// current values in one call.
        /// </summary>
        public void Send_PropAnimalAddWater(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop animal add water, ID: " + propId + ", amount: " + amount);
            
            photonView.RPC("Receive_PropAnimalAddWater", RpcTarget.Others,
                propId, amount);
        }
        
        public void Send_PropAnimalAddFood(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop animal add food, ID: " + propId + ", amount: " + amount);
            
            photonView.RPC("Receive_PropAnimalAddFood", RpcTarget.Others,
                propId, amount);
        }
        
        /// <summary>
        /// Carries food then water. Receive_PropAnimalSyncWaterAndFood expects them in that order.
        /// </summary>
        public void Send_PropAnimalSyncWaterAndFood(int propId, float food, float water)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop animal sync food and water, ID: " + propId);
            
            photonView.RPC("Receive_PropAnimalSyncWaterAndFood", RpcTarget.Others,
                propId, food, water);
        }

        /// <summary>
        /// The milk stanchion flow spans these prop methods and the animal methods below. Each
        /// sends only ids and positions, and receivers look the objects up locally.
        /// </summary>
        public void Send_PropGoToMilkStanchion(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: To milk stanchion, propId: " + propId);
            
            photonView.RPC("Receive_PropGoToMilkStanchion", RpcTarget.Others, propId);
        }
        
        /// <summary>
        /// Pairs the stanchion prop with the animal's unique id, so receivers link the same two
        /// objects.
        /// </summary>
        public void Send_PropAnimalIsInMilkStanchion(int propId, int animalUniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: add animal in milk stanchion, propId: " + propId + 
                          ", animalUniqueId: " + animalUniqueId);
            
            photonView.RPC("Receive_PropAnimalIsInMilkStanchion", RpcTarget.Others,
                propId, animalUniqueId);
        }
        
        public void Send_PropGetMilk(int propId)
        {
            if(_enableDebug)
                Debug.Log("Online sending: get milk from milk stanchion, propId: " + propId);
            
            photonView.RPC("Receive_PropGetMilk", RpcTarget.Others, propId);
        }

        /// <summary>
        /// Others only. The fuel amount is forwarded to the generator with that prop id.
        /// </summary>
        public void Send_PropAddFuelToPowerGenerator(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online sending: add fuel to power generator, propId: " + propId + ", amount: " + amount);

            photonView.RPC("Receive_PropAddFuelToPowerGenerator", RpcTarget.Others, propId, amount);
        }

        /// <summary>
        /// The owned flag tells receivers which id space the prop id belongs to.
        /// </summary>
        public void Send_PropWaterPump(bool isPlayerOwned, int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: water pump, propId: " + propId);
            
            photonView.RPC("Receive_PropWaterPump",RpcTarget.Others, isPlayerOwned, propId);
            
        }
        
        /// <summary>
        /// The owned flag and busy state are sent with the id, so receivers update the same prop in
        /// the same way.
        /// </summary>
        public void Send_PropRebase(bool playerOwned, int propId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online sending prop rebase, propId: " + propId);
            
            photonView.RPC("Receive_PropRebase", RpcTarget.Others,
                playerOwned, propId, isBusy);
        }

        /// <summary>
        /// The rotation arrives already as Euler angles, so it is forwarded without conversion.
        /// </summary>
        public void Send_PropSetNewPosition(bool playerOwned, int propId, Vector3 newPos, Vector3 newRot)
        {
            if (_enableDebug)
                Debug.Log("Online sending prop new position, propId: " + propId);
            
            photonView.RPC("Receive_PropSetNewPosition", RpcTarget.Others,
                playerOwned, propId, newPos, newRot);
        }

        public void Send_PropItemCreationCraftReset(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: Send item craft reset on prop ID: " + propId);
            
            photonView.RPC("Receive_PropItemCreationCraftReset", RpcTarget.Others,
                propId);
        }

        /// <summary>
        /// AnimalIds is sent as an int and reaches GameManager as an int, so sender and receivers
        /// must share the enum's numbering.
        /// </summary>
        public void Send_Animal_Create(int playerId, int uniqueId, AnimalIds animalId, bool adultAnimal, string aName, int homePropId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: create a new animal for clients, animal ID: " + animalId);
            
            photonView.RPC("Receive_Animal_Create", RpcTarget.Others,
                playerId, uniqueId, (int) animalId, adultAnimal, aName, homePropId);
        }
        
        /// <summary>
        /// Goes only to the master, tagged with this client's actor number. The animal type is
        /// reduced to its id, and the saved name goes as a string.
        /// </summary>
        public void Send_Animal_CreationByClient(AnimalData animalData, string savedName)
        {
            if (_enableDebug)
                Debug.Log("Online sending: animal creation by client.");
            
            photonView.RPC("Receive_Animal_CreationByClient", RpcTarget.MasterClient, 
                MyPlayerId, (int) animalData.GetAnimalId, savedName);
        }
        
        /// <summary>
        /// Others only. Animals are addressed by unique id, so receivers delete the same animal.
        /// </summary>
        public void Send_Animal_Delete(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: delete an animal: " + uniqueId);
            
            photonView.RPC("Receive_Animal_Delete", RpcTarget.Others, uniqueId);
        }
        
        /// <summary>
        /// The waypoint position is sent with the animal, so every client moves it toward the same
        /// point.
        /// </summary>
        public void Send_Animal_AiSetRandomWp(int animalUniqueId, Vector3 setPosition)
        {
            if (_enableDebug)
                Debug.Log("Online sending: animal set random wp, ID: " + animalUniqueId);
            
            photonView.RPC("Receive_Animal_AiSetRandomWp", RpcTarget.Others,
                animalUniqueId, setPosition);
        }
        
        public void Send_Animal_AiSetSleep(int animalUniqueId, bool willSleep)
        {
            if (_enableDebug)
                Debug.Log("Online sending: animal set to sleep wp, ID: " + animalUniqueId);
            
            photonView.RPC("Receive_Animal_AiSetSleep", RpcTarget.Others,
                animalUniqueId, willSleep);
        }
        
        /// <summary>
        /// The destination goes with the animal and stanchion ids, so every client moves the animal
        /// to the same point.
        /// </summary>
        public void Send_Animal_GoToMilkStanchion(int animalUniqueId, int propId, Vector3 destination)
        {
            if (_enableDebug)
                Debug.Log("Online sending: animal go to milk stanchion, ID: " + animalUniqueId +
                          ", propId: " + propId);
            
            photonView.RPC("Receive_Animal_GoToMilkStanchion", RpcTarget.Others, 
                animalUniqueId, propId, destination);
        }
        
        /// <summary>
        /// consumeMilk is forwarded unchanged together with the destination.
        /// </summary>
        public void Send_Animal_RemoveFromMilkStanchion(int animalUniqueId, int propId, 
            Vector3 destination, bool consumeMilk)
        {
            if (_enableDebug)
                Debug.Log("Online sending: animal remove from milk stanchion, ID: " + animalUniqueId +
                          ", propId: " + propId);
            
            photonView.RPC("Receive_Animal_RemoveFromMilkStanchion", RpcTarget.Others, 
                animalUniqueId, propId, destination, consumeMilk);
        }

        public void Send_Animal_IsBusy(int animalUniqueId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online sending: animal is busy, ID: " + animalUniqueId + ", isBusy: " + isBusy);
            
            photonView.RPC("Receive_Animal_IsBusy", RpcTarget.Others,
                animalUniqueId, isBusy);
        }
        
        public void Send_Animal_ChangeName(int animalUniqueId, string newName)
        {
            if (_enableDebug)
                Debug.Log("Online sending: animal change name, ID: " + animalUniqueId +
                          ", newName: " + newName);
            
            photonView.RPC("Receive_Animal_ChangeName", RpcTarget.Others,
                animalUniqueId, newName);
        }
        
        /// <summary>
        /// Sent to Others with a player id. Receive_Build_CantCreate passes that id to GameManager
        /// on every receiver, and GameManager decides what to do with it.
        /// </summary>
        public void Send_Build_CantCreate(int playerId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: cant create new build, or animal, player ID to return: " + playerId);
            
            photonView.RPC("Receive_Build_CantCreate", RpcTarget.Others, playerId);
        }
        
        /// <summary>
        /// Others only. The tourist count is forwarded as a plain number.
        /// </summary>
        public void Send_Tourist_SetToIsland(int numberOfTourists)
        {
            if (_enableDebug)
                Debug.Log("Online sending: tourist set to island, numberOfTourists: " + numberOfTourists);
            
            photonView.RPC("Receive_Tourist_SetToIsland", RpcTarget.Others,
                numberOfTourists);
        }
        
        public void Send_Tourist_BoatDestiny(int boatDestiny)
        {
            if (_enableDebug)
                Debug.Log("Online sending: tourist boat destiny: " + boatDestiny);
            
            photonView.RPC("Receive_Tourist_BoatDestiny", RpcTarget.Others,
                boatDestiny);
        }
        
        /// <summary>
        /// Chooses between two receivers: behaviourId 3 with a beachId of at least 0 sends the
        /// three-argument RPC that includes the beach. Any other combination, including the default
        /// beachId of -1, sends the two-argument one. Unlike its neighbours, it writes no debug
        /// log.
        /// </summary>
        public void Send_Tourist_NpcBehaviour(int touristId, int behaviourId, int beachId = -1)
        {
            if (behaviourId == 3 && beachId >= 0)
            {
                photonView.RPC("Receive_Tourist_NpcGoToBeach", RpcTarget.Others,
                    touristId, behaviourId, beachId);
            }
            else
            {
                photonView.RPC("Receive_Tourist_NpcBehaviour", RpcTarget.Others,
                    touristId, behaviourId);
            }
        }

        /// <summary>
        /// The shop location travels as a world position, so receivers send the tourist to the same
        /// point.
        /// </summary>
        public void Send_Tourist_NpcToShop(int touristId, Vector3 shopLocation)
        {
            if (_enableDebug)
                Debug.Log("Online sending: tourist NPC to shop, ID: " + touristId +
                          ", shopLocation: " + shopLocation);
            
            photonView.RPC("Receive_Tourist_NpcToShop", RpcTarget.Others, 
                touristId, shopLocation);
        }
        
        public void Send_Tourist_NpcCancelShopping(int touristId, Vector3 destination)
        {
            if (_enableDebug)
                Debug.Log("Online sending: tourist shop cancel, ID: " + touristId +
                          ", shopLocation: " + destination);
            
            photonView.RPC("Receive_Tourist_NpcCancelShopping", RpcTarget.Others, 
                touristId, destination);
        }
        
        /// <summary>
        /// Both the fixed position and the shop position are forwarded in that order.
        /// </summary>
        public void Send_Tourist_NpcInspectItem(int touristId, Vector3 fixPosition, Vector3 shopPosition)
        {
            if (_enableDebug)
                Debug.Log("Online sending: tourist inspect item, ID: " + touristId);
            
            photonView.RPC("Receive_Tourist_NpcInspectItem", RpcTarget.Others, 
                touristId, fixPosition, shopPosition);
        }

        /// <summary>
        /// The visual choice is sent as a string, so every client shows the same random visual.
        /// </summary>
        public void Send_Tourist_NpcRndVisual(int touristId, string rndVisual)
        {
            if (_enableDebug)
                Debug.Log("Online sending: tourist inspect item, ID: " + touristId +
                          ", rndVisual: " + rndVisual);
            
            photonView.RPC("Receive_Tourist_NpcRndVisual", RpcTarget.Others, 
                touristId, rndVisual);
        }

        /// <summary>
        /// All names travel in one string. How that string is split into names is left to
        /// GameManager on the receiver.
        /// </summary>
        public void Send_Tourist_SendNames(string namesList)
        {
            if (_enableDebug)
                Debug.Log("Online sending: tourist names: " + namesList);
            
            photonView.RPC("Receive_Tourist_SendNames", RpcTarget.Others, 
                namesList);
        }

        /// <summary>
        /// Others only. The boat's array index is forwarded.
        /// </summary>
        public void Send_Vehicle_BuyNewBoat(int boatArrayId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: vehicle bought, boatArrayId: " + boatArrayId);
            
            photonView.RPC("Receive_Vehicle_BuyNewBoat", RpcTarget.Others,
                boatArrayId);
        }
        
        /// <summary>
        /// Same request-and-reply pattern as the prop id request. The master draws a vehicle id in
        /// Receive_LandVehicle_RequestIdToCreate, and only the client whose actor number matches
        /// applies it.
        /// </summary>
        public void Send_LandVehicle_RequestIdToCreate()
        {
            if (_enableDebug)
                Debug.Log("Online sending: request a Vehicle owned ID to master client");
            
            // Only master client can get this kind of information.
            photonView.RPC("Receive_LandVehicle_RequestIdToCreate", RpcTarget.MasterClient, MyPlayerId);
        }
        
        public void Send_LandVehicle_Delete(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: delete a Vehicle: " + uniqueId);
            
            photonView.RPC("Receive_LandVehicle_Delete", RpcTarget.Others, uniqueId);
        }
        
        /// <summary>
        /// VehicleType is sent as an int, so both sides must share the enum's numbering. The home
        /// prop id ties the vehicle to the same prop everywhere.
        /// </summary>
        public void Send_LandVehicle_Create(int uniqueId, VehicleType vType, Vector3 pos, int homePropId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: create a new Vehicle unique ID: " + uniqueId);
            
            photonView.RPC("Receive_LandVehicle_Create", RpcTarget.Others,
                uniqueId, (int) vType, pos, homePropId);
        }
        
        /// <summary>
        /// Sends the amount changed, not an absolute health value, so receivers apply the same
        /// change to their own copy.
        /// </summary>
        public void Send_LandVehicle_HealthChange(int uniqueId, float amountChanged)
        {
            if (_enableDebug)
                Debug.Log("Online sending: Vehicle unique ID: " + uniqueId + ", amountChanged: " + amountChanged);
            
            photonView.RPC("Receive_LandVehicle_HealthChange", RpcTarget.Others,
                uniqueId, amountChanged);
        }

        public void Send_LandVehicle_Respawn(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: respawn Vehicle unique ID: " + uniqueId);
            
            photonView.RPC("Receive_LandVehicle_Respawn", RpcTarget.Others,
                uniqueId);
        }
        
        /// <summary>
        /// Others only. The busy flag is forwarded with the pedestal id.
        /// </summary>
        public void Send_PedestalIsBusy(int pedestalId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online sending: pedestal busy, ID: " + pedestalId);
            
            photonView.RPC("Receive_PedestalIsBusy", RpcTarget.Others,
                pedestalId, isBusy);
        }
        
        /// <summary>
        /// Others only. The item id is set on the pedestal with that id.
        /// </summary>
        public void Send_PedestalSetItem(int pedestalId, int itemId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: pedestal busy, ID: " + pedestalId);
            
            photonView.RPC("Receive_PedestalSetItem", RpcTarget.Others,
                pedestalId,itemId);
        }

        /// <summary>
        /// Goes only to the master, which runs Online_RequestToActivateMap and either answers
        /// through Send_TreasureCouldNotActivate or sends a spot id.
        /// </summary>
        public void Send_TreasureActivate()
        {
            if (_enableDebug)
                Debug.Log("Online sending: asking to activate treasure on map... ");
            
            photonView.RPC("Receive_TreasureActivate", RpcTarget.MasterClient);
        }

        /// <summary>
        /// Sent to Others, not to one client, so every non-sender runs
        /// Online_MasterCouldNotActivateMap.
        /// </summary>
        public void Send_TreasureCouldNotActivate()
        {
            if (_enableDebug)
                Debug.Log("Online sending: back to client that could not activate map... ");
            
            photonView.RPC("Receive_TreasureCouldNotActivate", RpcTarget.Others);
        }

        /// <summary>
        /// Others only. Receivers activate the same spot id on their treasure manager.
        /// </summary>
        public void Send_TreasureSpotId(int spotId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: treasure spot ID: " + spotId);
            
            photonView.RPC("Receive_TreasureSpotId", RpcTarget.Others,
                spotId);
        }

        /// <summary>
        /// Each hit is sent as one message. Send_TreasureSyncHits sends the full hit count for a
        /// dig instead.
        /// </summary>
        public void Send_TreasureDigHit(int treasureDigId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: sending a treasure dig was hit: " + treasureDigId);
            
            photonView.RPC("Receive_TreasureDigHit", RpcTarget.Others,
                treasureDigId);
        }

        public void Send_TreasureSyncHits(int treasureDigId, int hitsTaken)
        {
            if (_enableDebug)
                Debug.Log("Online sending: sending a treasure sync hits: " + treasureDigId);
            
            photonView.RPC("Receive_TreasureSyncHits", RpcTarget.Others,
                treasureDigId, hitsTaken);
        }

        /// <summary>
        /// Sent to All, so the spawn attempt runs on every client, the sender included.
        /// </summary>
        public void Send_TreasureTrySpawnItems(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: sending a treasure sync hits: " + propId);
            
            photonView.RPC("Receive_TreasureTrySpawnItems", RpcTarget.All,
                propId);
        }
        
        /// <summary>
        /// Goes only to the master with this client's actor number, the gender value and the name.
        /// The master creates the staff through GameManager.
        /// </summary>
        public void Send_Staff_CreationByClient(int gender, string savedName)
        {
            if (_enableDebug)
                Debug.Log("Online sending: staff creation by client.");
            
            photonView.RPC("Receive_Staff_CreationByClient", RpcTarget.MasterClient, 
                MyPlayerId, gender, savedName);
        }
        
        /// <summary>
        /// Others only. The unique id goes with the staff, so all clients refer to the same staff
        /// member.
        /// </summary>
        public void Send_Staff_CreateNew(int playerId, int uniqueId, int gender, string aName)
        {
            if (_enableDebug)
                Debug.Log("Online sending: create a new staff for clients, staff unique ID: " + uniqueId);
            
            photonView.RPC("Receive_Staff_CreateNew", RpcTarget.Others,
                playerId, uniqueId, gender, aName);
        }
        
        /// <summary>
        /// Two fire paths exist: this one sends a unique id to Others, while
        /// Send_Staff_FireByOrderId sends an order id to the master only.
        /// </summary>
        public void Send_Staff_FireByUniqueId(int idValue)
        {
            if (_enableDebug)
                Debug.Log("Online sending: fire a staff for clients, staff unique ID: " + idValue);
            
            photonView.RPC("Receive_Staff_FireByUniqueId", RpcTarget.Others,
                idValue);
        }
        
        /// <summary>
        /// Runs on the master as StaffFire with the order id, the same local call the master uses
        /// for its own staff.
        /// </summary>
        public void Send_Staff_FireByOrderId(int idValue)
        {
            if (_enableDebug)
                Debug.Log("Online sending: fire a staff for master client, staff order ID: " + idValue);
            
            photonView.RPC("Receive_Staff_FireByOrderId", RpcTarget.MasterClient,
                idValue);
        }

        /// <summary>
        /// The prop id is forwarded with the behaviour, so receivers can tie the action to the same
        /// prop.
        /// </summary>
        public void Send_Staff_SetBehaviour(int staffId, int behaviourId, int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: staff behaviour, ID: " + staffId + ", behaviourId: " + behaviourId);

            photonView.RPC("Receive_Staff_SetBehaviour", RpcTarget.Others,
                staffId, behaviourId, propId);
        }

        /// <summary>
        /// Others only. Every receiver clears all its staff through GameManager.
        /// </summary>
        public void Send_Staff_FireAll()
        {
            if (_enableDebug)
                Debug.Log("Online sending: fire all staff for clients");

            photonView.RPC("Receive_Staff_FireAll", RpcTarget.Others);
        }

        /// <summary>
        /// Others only. The job id is applied to the staff with that id.
        /// </summary>
        public void Send_Staff_ChangeJob(int staffId, int jobId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: staff change job, ID: " + staffId + ", jobId: " + jobId);

            photonView.RPC("Receive_Staff_ChangeJob", RpcTarget.Others,
                staffId, jobId);
        }

        /// <summary>
        /// Others only. The inside flag is set on the vacancy house prop with that id.
        /// </summary>
        public void Send_Vacancy_SetTourist(int propId, bool isInside)
        {
            if (_enableDebug)
                Debug.Log("Online sending: vacancy house prop ID: " + propId + ", isInside: " + isInside);
            photonView.RPC("Receive_Vacancy_SetTourist", RpcTarget.Others, 
                propId, isInside);
        }

        /// <summary>
        /// Others only. Receivers apply the upgrade level through PlayerHouseManager, not
        /// GameManager.
        /// </summary>
        public void Send_HouseUpgrade(int upgradeLvl)
        {
            if (_enableDebug)
                Debug.Log("Online sending: house upgrade, level: " + upgradeLvl);
            photonView.RPC("Receive_HouseUpgrade", RpcTarget.Others, 
                upgradeLvl);
        }

        /// <summary>
        /// Others only, so the sender saves through its own path and the receivers each save
        /// locally.
        /// </summary>
        public void Send_GameToSave()
        {
            if (_enableDebug)
                Debug.Log("Online sending: telling players to save the game!");
            photonView.RPC("Receive_GameToSave", RpcTarget.Others); 
        }
        #endregion

        #region Pets

        /// <summary>
        /// Same pattern as Send_Animal_Create. PetId is sent as an int and must keep the same
        /// numbering on both sides.
        /// </summary>
        public void Send_Pet_Create(int playerId, int uniqueId, PetId animalId, bool adultAnimal, string aName, int homePropId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: create a new Pet for clients, Pet ID: " + animalId);
            
            photonView.RPC("Receive_Pet_Create", RpcTarget.Others,
                playerId, uniqueId, (int) animalId, adultAnimal, aName, homePropId);
        }
        
        /// <summary>
        /// Goes only to the master with this client's actor number. The pet type is reduced to its
        /// id.
        /// </summary>
        public void Send_Pet_CreationByClient(PetData animalData, string savedName)
        {
            if (_enableDebug)
                Debug.Log("Online sending: Pet creation by client.");
            
            photonView.RPC("Receive_Pet_CreationByClient", RpcTarget.MasterClient, 
                MyPlayerId, (int) animalData.GetPetId, savedName);
        }
        
        public void Send_Pet_Delete(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: delete an Pet: " + uniqueId);
            
            photonView.RPC("Receive_Pet_Delete", RpcTarget.Others, uniqueId);
        }
        
        /// <summary>
        /// Unlike the other pet senders, it writes no debug log, likely because waypoints change
        /// often. It sends only the pet's unique id and target position.
        /// </summary>
        public void Send_Pet_AiSetRandomWp(int animalUniqueId, Vector3 setPosition)
        {
            photonView.RPC("Receive_Pet_AiSetRandomWp", RpcTarget.Others,
                animalUniqueId, setPosition);
        }
        
        public void Send_Pet_AiSetSleep(int animalUniqueId, bool willSleep)
        {
            if (_enableDebug)
                Debug.Log("Online sending: Pet set to sleep wp, ID: " + animalUniqueId);
            
            photonView.RPC("Receive_Pet_AiSetSleep", RpcTarget.Others,
                animalUniqueId, willSleep);
        }

        public void Send_Pet_IsBusy(int animalUniqueId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online sending: Pet is busy, ID: " + animalUniqueId + ", isBusy: " + isBusy);
            
            photonView.RPC("Receive_Pet_IsBusy", RpcTarget.Others,
                animalUniqueId, isBusy);
        }
        
        public void Send_Pet_ChangeName(int animalUniqueId, string newName)
        {
            if (_enableDebug)
                Debug.Log("Online sending: Pet change name, ID: " + animalUniqueId +
                          ", newName: " + newName);
            
            photonView.RPC("Receive_Pet_ChangeName", RpcTarget.Others,
                animalUniqueId, newName);
        }
        
        /// <summary>
        /// The happiness amount is forwarded unchanged and added on each receiver.
        /// </summary>
        public void Send_Pet_AddHappiness(int animalUniqueId, float hapAmount)
        {
            if (_enableDebug)
                Debug.Log("Online sending: Pet add happiness, ID: " + animalUniqueId +
                          ", Happy: +" + hapAmount);
            
            photonView.RPC("Receive_Pet_AddHappiness", RpcTarget.Others,
                animalUniqueId, hapAmount);
        }
        
        /// <summary>
        /// The toggle shows or hides the ball for the pet with that id on each receiver.
        /// </summary>
        public void Send_Pet_SyncBall(int animalUniqueId, bool toggle)
        {
            if (_enableDebug)
                Debug.Log("Online sending: Pet show ball, ID: " + animalUniqueId +
                          ", toggle: +" + toggle);
            
            photonView.RPC("Receive_Pet_SyncBall", RpcTarget.Others,
                animalUniqueId, toggle);
        }

        /// <summary>
        /// Mirrors the animal water and food methods for pet props: two add methods with one amount
        /// each, and one sync with both values.
        /// </summary>
        public void Send_PropPetAddWater(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop Pet add water, ID: " + propId + ", amount: " + amount);
            
            photonView.RPC("Receive_PropPetAddWater", RpcTarget.Others,
                propId, amount);
        }
        
        public void Send_PropPetAddFood(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop Pet add food, ID: " + propId + ", amount: " + amount);
            
            photonView.RPC("Receive_PropPetAddFood", RpcTarget.Others,
                propId, amount);
        }
        
        /// <summary>
        /// Carries food then water, matching Receive_PropPetSyncWaterAndFood.
        /// </summary>
        public void Send_PropPetSyncWaterAndFood(int propId, float food, float water)
        {
            if (_enableDebug)
                Debug.Log("Online sending: prop Pet sync food and water, ID: " + propId);
            
            photonView.RPC("Receive_PropPetSyncWaterAndFood", RpcTarget.Others,
                propId, food, water);
        }

        #endregion

        #region Receive RPC Sync

        /// <summary>
        /// Arrives once per other player's Send_PlayerReady, including buffered ones replayed on
        /// join. It runs the same start check as the local path.
        /// </summary>
        [PunRPC, UsedImplicitly]
        private void Receive_PlayerIsReady()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: player ready!");
            _playersReadyForMatch++;
            CheckIfCanReallyStart();
        }
        
        /// <summary>
        /// Handlers can be private or public; PUN invokes any method marked [PunRPC] whatever its
        /// access modifier.
        /// </summary>
        [PunRPC, UsedImplicitly]
        public void Receive_Region_PlayerSync(int worldScene, int spawnPointId)
        {
            // Reverses the int cast made in Send_Region_PlayerSync.
            var newWorld = (WorldScenesAndPoints) worldScene;
            if (_enableDebug)
                Debug.Log("Online RECEIVED current world region, worldScene: " + 
                          newWorld + ", spawnPointId: " + spawnPointId);
            // Both fields are written before GameManager is notified, so code reading the getters
            // during that call sees the new region and spawn point.
            _otherPlayerWorldScene = newWorld;
            _otherPlayerSpawnPointId = spawnPointId;
            _gameManager.Online_Receive_Region_PlayerSync();
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Region_PropSync(int syncType, int sceneryPropId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED prop region sync, syncType: " + 
                          syncType + ", sceneryPropId: " + sceneryPropId);
            // Dispatches on syncType: 0 marks the scenery prop as interacted, 1 calls
            // PropSceneryAddAsDestroyed_Set with false, and 2 calls it without that argument. Any
            // other value does nothing.
            if (syncType == 0)
                _gameManager.PropAddAsInteracted_OnlineReceive(sceneryPropId);
            else if (syncType == 1)
                _gameManager.PropSceneryAddAsDestroyed_Set(sceneryPropId, false);
            else if (syncType == 2)
                _gameManager.PropSceneryAddAsDestroyed_Set(sceneryPropId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_CreateVfx(bool groundType, int vfxOrder, Vector3 pos, Vector3 rot)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: create VFX id: " + vfxOrder + ", groundType? " + groundType);
            
            // vfxOrder is used either as an index for CallVFx or, for ground effects, cast to
            // SceneGroundType. The sender's isGroundType flag decides which meaning applies.
            if(!groundType)
                VfxSystem.Instance.CallVFx(vfxOrder, pos, Quaternion.Euler(rot));
            else
                VfxSystem.Instance.CallByGroundType((SceneGroundType)vfxOrder, pos, Quaternion.Euler(rot));
        }
        
        /// <summary>
        /// Every other client gets this, but only the one that finds the view and owns it destroys
        /// it. A missing view or a non-owner makes the request a no-op.
        /// </summary>
        [PunRPC, UsedImplicitly]
        private void Receive_DestroyGameObject(int viewId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: destroy gameObject by viewId: " + viewId);
            
            var photonView = PhotonNetwork.GetPhotonView(viewId);
            if (photonView != null && photonView.AmOwner)
                PhotonNetwork.Destroy(photonView);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_WeatherCall(bool rainOrSnowToggle)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: weather change, start rain/snow: " + rainOrSnowToggle);
            
            // Forwards the rain or snow flag to GameManager.
            _gameManager.Online_Receive_WeatherCall(rainOrSnowToggle);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_WeatherThunderSend()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: cast thunder!");
            
            _gameManager.Online_Receive_WeatherThunderReceive();
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_DayCycleForceDayChange()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: force day change");
            // Forwards the forced day change to GameManager with no data.
            _gameManager.Online_Receive_DayCycleForceDayChange();
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_DayCycleForceMonthChange()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: force month change");
            _gameManager.Online_Receive_DayCycleForceMonthChange();
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_DayCycle_SetDay(int day, int month, int year)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: day, month, year: " + day + ", " + month + ", " + year);
            // Forwards the three date parts in the order they were sent.
            _gameManager.Online_Receive_DayCycle_SetDay(day, month, year);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_AddNewMessage(int messageId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: add new message id: " + messageId);
            
            // Forwards the message id to GameManager.
            _gameManager.Online_Receive_AddNewMessage(messageId);
        }
        
        /// <summary>
        /// Runs on all clients for every request. With two players and A as master: A asks, both
        /// counters go to 1 and A's hours are kept, and each runs the waiting branch. B asks, both
        /// go to 2, and the master, A, sees 2 &gt;= 2 and sends the execute to everyone.
        /// </summary>
        [PunRPC, UsedImplicitly]
        public void Receive_SetToSleepToOthers(int playerId, float hoursToSleep)
        {
            // Only the first request in a round, while the counter is at zero or below, sets the
            // sleep hours. Later requests keep the first sender's hours.
            if (_playersWaitingToSleep <= 0)
                _gameManager.PlayerHoursToSleep = hoursToSleep;
            
            _playersWaitingToSleep++;
            
            // Only the master may start the sleep, so one execute is sent per round even though
            // every client reaches the same count. PlayerConnected requires being in a room.
            if (IsMasterClient && _playersWaitingToSleep >= PlayerConnected)
            {
                if (_enableDebug)
                    Debug.Log("Online RECEIVED (ALL): " + 
                        _playersWaitingToSleep + " players are set to sleep and I'm master client, executing.");
                Send_ExecuteAllPlayersSleep();
            }
            else
            {
                if (_enableDebug)
                    Debug.Log("Online RECEIVED: " + 
                        _playersWaitingToSleep + " players are set to sleep. Waiting for other players to confirm.");
                
                // Reached by non-master clients on every request, and by the master until everyone
                // has asked. GameManager handles the waiting state here.
                _gameManager.Online_Receive_SetToSleepToOthers();
            }
        }

        [PunRPC, UsedImplicitly]
        public void Receive_ExecuteAllPlayersSleep()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED (ALL): Make it sleep (local)");
            // Every client runs its local sleep here, because the execute RPC targets All.
            _gameManager.PlayerSleepExecute();
        }
        
        /// <summary>
        /// Other clients reach the local reset through this.
        /// </summary>
        [PunRPC, UsedImplicitly]
        public void Receive_ResetPlayersWaitingToSleep() => ResetPlayersWaitingToSleep();

        [PunRPC, UsedImplicitly]
        private void Receive_PropCropSetWatered(int propOwnedId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: crop watered, prop ID: " + propOwnedId);
            
            _gameManager.Online_Receive_PropCropSetWatered(propOwnedId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropHealthChange(int playerId, bool isPlayerOwned, int propId, float healthValue, 
            bool cameFromExplosion)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED by Player " + playerId + ", PROP ID '" + propId + "', owned by player: " + isPlayerOwned + ", health changed to: " + healthValue);
            
            // All five values reach GameManager unchanged, including the sender's player id.
            _gameManager.Online_Receive_PropHealthChange(playerId, isPlayerOwned, propId, healthValue, 
                cameFromExplosion);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropDestroyOwnedByPlayer(int idToDestroy)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: destroy OWNED prop, id: " + idToDestroy);
            // Removes the owned prop locally. The false argument is passed to
            // RemoveOwnedPropFromScene as given.
            _gameManager.RemoveOwnedPropFromScene(idToDestroy, false);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropInteracted(bool isPlayerOwned, int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop interacted, prop ID: " + propId);
            
            _gameManager.Online_Receive_PropInteracted(isPlayerOwned, propId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropCreateFromCreationMode(int propOrderId, Vector3 pos, Vector3 rot, 
            int ownedId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop created, prop ID: " + propOrderId + ", ownedId: " + ownedId);
            
            // Forwards the prop order id, position, Euler rotation and owned id.
            _gameManager.Online_Receive_PropCreateFromCreationMode(propOrderId, pos, rot,ownedId);
        }
        
        /// <summary>
        /// Runs only on the master, because the request targets RpcTarget.MasterClient. The id is
        /// drawn and the counter advanced in saved-world data, so two requests get different ids.
        /// The reply is sent to Others with the requester's actor number.
        /// </summary>
        [PunRPC, UsedImplicitly]
        private void Receive_PropRequestIdToCreate(int playerActorId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop unique ID request, from player actor iD: " + playerActorId);
            
            var newUnique = _gameManager.GetSavedDataWorld.GetUniqueOwnedPropIdAndSetNext();
            
            if (_enableDebug)
                Debug.Log("Online sending: prop unique ID request to player actor iD: " + playerActorId);

            photonView.RPC("Receive_PropNewUniqueIdToCreate", RpcTarget.Others,
                playerActorId, newUnique);
        }

        /// <summary>
        /// The reply reaches every other client. Comparing the actor number keeps the id on the one
        /// client that asked, so an id is never applied twice.
        /// </summary>
        [PunRPC, UsedImplicitly]
        private void Receive_PropNewUniqueIdToCreate(int playerActorId, int newUniquePropId)
        {
            // Only player that requested a unique ID should get it.
            if (playerActorId != MyPlayerId)
                return;
            
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop new unique ID: " + newUniquePropId);

            _gameManager.Online_Receive_PropNewUniqueIdToCreate(newUniquePropId);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_PropDoorToggle(bool isPlayerOwned, int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop door toggle, prop ID: " + propId);
            
            // Forwards the owned flag and prop id to GameManager.
            _gameManager.Online_Receive_PropDoorToggle(isPlayerOwned, propId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropPlantSeeds(int propId, int itemId, int daysToHarvest)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop plant seeds, prop ID: " + propId + ", itemId: " + itemId + ", harvest in: " + daysToHarvest);

            // Forwards the prop, item and days to harvest to GameManager.
            _gameManager.Online_Receive_PropPlantSeeds(propId, itemId, daysToHarvest);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropFertilizeCrop(int propId, bool upgraded)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: fertilize crop, prop ID: " + propId + ", upgraded: " + upgraded);

            _gameManager.Online_Receive_PropFertilizeCrop(propId, upgraded);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropHarvestCrop(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: harvest crop, prop ID: " + propId);

            _gameManager.Online_Receive_PropHarvestCrop(propId);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_PropIsBusy(int propId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop is busy, ID: " + propId + ", isBusy: " + isBusy);
            
            // Forwards the busy state for the prop with that id.
            _gameManager.Online_Receive_PropIsBusy(propId, isBusy);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropStorageAddItem(int propId, int itemRefId, 
            int quantity, float resLeft)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: storage add item, ID: " + propId + 
                          ", item Ref id: " + itemRefId + ", quantity: " + quantity +
                          ", resLeft: " + resLeft);
            
            // The storage receivers only unpack their arguments and forward them to matching
            // GameManager methods. Any checks on ids or quantities happen there.
            _gameManager.Online_Receive_PropStorageAddItem(propId, itemRefId,
                quantity, resLeft);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropStorageRemoveItem(int propId, int itemRefId, 
            float resLeft, bool removeAll, int qty)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: storage add item, ID: " + propId + 
                          ", item Ref id: " + itemRefId + ", resLeft: " + resLeft +
                          ", removeAll: " + removeAll + ", qty: " + qty);
            
            // Arguments are forwarded in the storage order, with removeAll before qty.
            _gameManager.Online_Receive_PropStorageRemoveItem(propId, itemRefId,
                resLeft, removeAll, qty);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropStorageChangeName(int propId, string newName)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: storage change name, ID: " + propId + 
                          ", newName: " + newName);
            
            _gameManager.Online_Receive_PropStorageChangeName(propId, newName);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropStorageUnlock(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: storage unlocked, ID: " + propId);
            
            _gameManager.Online_Receive_PropStorageUnlock(propId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropStorageRemoveAllItems(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: storage delete all items from prop ID: " + propId);
            
            _gameManager.Online_Receive_PropStorageRemoveAllItems(propId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropShopAddItem(int propId, int itemRefId, 
            int quantity, float resLeft)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: SHOP add item, ID: " + propId + 
                          ", item Ref id: " + itemRefId + ", quantity: " + quantity +
                          ", resLeft: " + resLeft);
            
            _gameManager.Online_Receive_PropShopAddItem(propId, itemRefId,
                quantity, resLeft);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropShopRemoveItem(int propId, int itemRefId, 
            float resLeft, int qty, bool removeAll)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: SHOP add item, ID: " + propId + 
                          ", item Ref id: " + itemRefId + ", resLeft: " + resLeft +
                          ", qty: " + qty + ", removeAll: " + removeAll);
            // Arguments are forwarded in the shop order, with qty before removeAll.
            _gameManager.Online_Receive_PropShopRemoveItem(
                    propId, itemRefId, resLeft, qty, removeAll);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_PropShopOpenToggle(int propId, bool toggle)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: shop open toggle, ID: " + propId + 
                          ", toggle: " + toggle);
            
            // Forwards the open toggle for the shop prop.
            _gameManager.Online_Receive_PropShopOpenToggle(propId, toggle);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropShopUpdateDetails(int propId, int detailId, int detailNumber)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: shop detail change, ID: " + propId +
                          ", detailId: " + detailId + ", detailNumber: " + detailNumber);
            
            _gameManager.Online_Receive_PropShopUpdateDetails(propId, detailId, detailNumber);
            
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_PropShopItemSold(int propId, int itemId, int qtySold, int coinsGained)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: shop add coins, ID: " + propId + ", coins: " + coinsGained);
            
            // The sale is applied in one GameManager call with item, quantity and coins.
            _gameManager.Online_Receive_PropShopItemSold(propId, itemId, qtySold, coinsGained);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_PropShopChangeCoins(int propId, int coinsToChange)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: shop add ore move coins, ID: " + propId + ", amount: " + coinsToChange);
            _gameManager.Online_Receive_PropShopChangeCoins(propId, coinsToChange);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_PropCraftingStartItem(int propId, int itemId, int totalAmount, int realAmount)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop started craft item, ID: " + propId);
            
            // Forwards both the total and the real amount.
            _gameManager.Online_Receive_PropCraftingStartItem(propId, itemId, totalAmount, realAmount);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropCraftingReset(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop craft reset, ID: " + propId);
            
            // Forwards the craft reset for the prop.
            _gameManager.Online_Receive_PropCraftingReset(propId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropAnimalItemReset(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop animal item reset, ID: " + propId);
            
            _gameManager.Online_Receive_PropAnimalItemReset(propId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropAnimalAddWater(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop animal add water, ID: " + propId + ", amount: " + amount);
            
            // Adds the received amount to the animal prop.
            _gameManager.Online_Receive_PropAnimalAddWater(propId, amount);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropAnimalAddFood(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop animal add food, ID: " + propId + ", amount: " + amount);
            
            _gameManager.Online_Receive_PropAnimalAddFood(propId, amount);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropAnimalSyncWaterAndFood(int propId, float food, float water)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop animal sync food and water, ID: " + propId);
            
            // Overwrites with the sender's food and water values, in that order.
            _gameManager.Online_Receive_PropAnimalSyncWaterAndFood(propId, food, water);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropGoToMilkStanchion(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: To milk stanchion, propId: " + propId);
            
            _gameManager.Online_Receive_PropGoToMilkStanchion(propId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropAnimalIsInMilkStanchion(int propId, int animalUniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal is in milk stanchion, propId: " + propId +
                ", animalUniqueId: " + animalUniqueId);
            
            // Links the animal to the stanchion prop through GameManager.
            _gameManager.Online_Receive_PropAnimalIsInMilkStanchion(propId, animalUniqueId);;
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropGetMilk(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: get milk from milk stanchion, propId: " + propId);
            
            _gameManager.Online_Receive_PropGetMilk(propId);;
        }

        [PunRPC, UsedImplicitly]
        public void Receive_PropAddFuelToPowerGenerator(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: add fuel to power generator, propId: " + propId + ", amount: " + amount);

            // Forwards the fuel amount for the generator prop.
            _gameManager.Online_Receive_PropAddFuelToPowerGenerator(propId, amount);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_PropWaterPump(bool isPlayerOwned, int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: water pump, propId: " + propId + ", isPlayerOwned: " + isPlayerOwned);

            // Forwards the owned flag and prop id for the water pump.
            _gameManager.Online_Receive_PropWaterPump(isPlayerOwned, propId);;
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropRebase(bool playerOwned, int propId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop rebase, propId: " + propId);
            
            // Forwards the owned flag, prop id and busy state.
            _gameManager.Online_Receive_PropRebase(playerOwned, propId, isBusy);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropSetNewPosition(bool playerOwned, int propId, Vector3 newPos, Vector3 newRot)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop rebase, propId: " + propId);
            
            // Position and Euler rotation are forwarded as received.
            _gameManager.Online_Receive_PropSetNewPosition(playerOwned, propId, newPos, newRot);;
        }

        [PunRPC, UsedImplicitly]
        private void Receive_PropItemCreationCraftReset(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop craft item reset, prop ID: " + propId);
            
            // Forwards the craft reset for the prop's item creation.
            _gameManager.Online_Receive_PropItemCreationCraftReset(propId);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_Animal_Create(int playerId, int uniqueId, int animalType, bool adultAnimal, 
            string aName, int homePropId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: create a new local animal " + animalType);
            
            // The animal type stays an int here, and GameManager converts it.
            _gameManager.Online_Receive_Animal_Create(
                playerId, uniqueId, animalType, adultAnimal, aName, homePropId);
        }

        /// <summary>
        /// Runs only on the master. GameManager handles the client's request with the player id,
        /// type id and saved name.
        /// </summary>
        [PunRPC, UsedImplicitly]
        private void Receive_Animal_CreationByClient(int playerId, int animalTypeId, string savedName)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal creation by client, animalTypeId: " + animalTypeId);
            
            _gameManager.Online_Receive_Animal_CreateByClient(playerId, animalTypeId, savedName);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Animal_Delete(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: delete an animal " + uniqueId);
            
            // Forwards the animal's unique id for deletion.
            _gameManager.Online_Receive_Animal_Delete(uniqueId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Animal_AiSetRandomWp(int animalUniqueId, Vector3 setPosition)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal set random wp, ID: " + animalUniqueId);
            
            // Forwards the waypoint position for the animal.
            _gameManager.Online_Receive_Animal_AiSetRandomWp(animalUniqueId, setPosition);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Animal_AiSetSleep(int animalUniqueId, bool willSleep)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal set to sleep, ID: " + animalUniqueId);
            
            _gameManager.Online_Receive_Animal_AiSetSleep(animalUniqueId, willSleep);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_Animal_GoToMilkStanchion(int animalUniqueId, int propId, Vector3 destination)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal to milk stanchion, ID: " + animalUniqueId +
                          ", propId: " + propId);
            
            // Forwards the stanchion destination for the animal.
            _gameManager.Online_Receive_Animal_GoToMilkStanchion(animalUniqueId, propId, destination);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Animal_RemoveFromMilkStanchion(int animalUniqueId, int propId, 
            Vector3 destination, bool consumeMilk)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal remove from milk stanchion, ID: " + animalUniqueId +
                          ", propId: " + propId);
            
            // Forwards the destination and the milk flag.
            _gameManager.Online_Receive_Animal_RemoveFromMilkStanchion(animalUniqueId, propId, 
                destination, consumeMilk);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_Animal_IsBusy(int animalUniqueId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal is busy, ID: " + animalUniqueId + ", isBusy: " + isBusy);
            
            // Forwards the animal's busy state.
            _gameManager.Online_Receive_Animal_IsBusy(animalUniqueId, isBusy);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Animal_ChangeName(int animalUniqueId, string newName)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal change name, ID: " + animalUniqueId +
                          ", newName: " + newName);
            
            // Forwards the new name for the animal.
            _gameManager.Online_Receive_Animal_ChangeName(animalUniqueId, newName);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Build_CantCreate(int playerId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: animal cant be created, to playerId: " + playerId);
            
            // Every receiver gets the player id, and GameManager decides whether it concerns this
            // client.
            _gameManager.Online_Receive_Build_CantCreate(playerId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Tourist_SetToIsland(int numberOfTourists)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: tourist set to island, numberOfTourists: " + numberOfTourists);
            
            // Forwards the tourist count.
            _gameManager.Online_Receive_Tourist_SetToIsland(numberOfTourists);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Tourist_BoatDestiny(int boatDestiny)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: tourist boats destiny: " + boatDestiny);
            
            // Forwards the boat destination value.
            _gameManager.Online_Receive_Tourist_BoatDestiny(boatDestiny);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Tourist_NpcBehaviour(int touristId, int behaviourId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: tourist NPC behaviour, ID: " + touristId +
                          ", behaviourId: " + behaviourId);
            
            // Receives the two-argument form chosen when there is no beach id.
            _gameManager.Online_Receive_Tourist_NpcBehaviour(touristId, behaviourId);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_Tourist_NpcGoToBeach(int touristId, int behaviourId, int beachId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: tourist NPC behaviour, ID: " + touristId + ", behaviourId: " + 
                          behaviourId + ", beachId: " + beachId);
            
            // Receives the form chosen for behaviourId 3 with a beach id of at least 0.
            _gameManager.Online_Receive_Tourist_NpcGoToBeach(touristId, behaviourId, beachId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Tourist_NpcToShop(int touristId, Vector3 shopLocation)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: tourist NPC to shop, ID: " + touristId +
                          ", shopLocation: " + shopLocation);
            
            // Forwards the tourist id and shop location.
            _gameManager.Online_Receive_Tourist_NpcToShop(touristId, shopLocation);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Tourist_NpcCancelShopping(int touristId, Vector3 destination)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: tourist shop cancel, ID: " + touristId +
                          ", shopLocation: " + destination);
            
            // Forwards the tourist id and destination.
            _gameManager.Online_Receive_Tourist_NpcCancelShopping(touristId, destination);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Tourist_NpcInspectItem(int touristId, Vector3 fixPosition, Vector3 shopPosition)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: tourist inspect item, ID: " + touristId);
            
            // Forwards the fixed and shop positions.
            _gameManager.Online_Receive_Tourist_NpcInspectItem(touristId, fixPosition, shopPosition);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Tourist_NpcRndVisual(int touristId, string rndVisual)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: tourist inspect item, ID: " + touristId +
                          ", rndVisual: " + rndVisual);
            
            // Forwards the random visual string.
            _gameManager.Online_Receive_Tourist_NpcRndVisual(touristId, rndVisual);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_Tourist_SendNames(string namesList)
        {
            if (_enableDebug)
                Debug.Log("Online receive: tourist names: " + namesList);
            
            // The whole names string is handed to GameManager as received.
            _gameManager.Online_Receive_Tourist_SendNames(namesList);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_Vehicle_BuyNewBoat(int boatArrayId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: boat bought, boatArrayId: " + boatArrayId);
            
            // Forwards the boat's array index.
            _gameManager.Online_Receive_Vehicle_BuyNewBoat(boatArrayId);
        }
        
        /// <summary>
        /// Runs only on the master. It advances the saved-world vehicle id counter, so each request
        /// gets its own id, and replies to Others with the requester's actor number.
        /// </summary>
        [PunRPC, UsedImplicitly]
        private void Receive_LandVehicle_RequestIdToCreate(int playerActorId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Vehicle unique ID request, from player actor iD: " + playerActorId);
            
            var newUnique = _gameManager.GetSavedDataWorld.GetUniqueOwnedVehicleIdAndSetNext();
            
            if (_enableDebug)
                Debug.Log("Online sending: Vehicle unique ID request to player actor iD: " + playerActorId);

            photonView.RPC("Receive_LandVehicle_NewUniqueIdToCreate", RpcTarget.Others,
                playerActorId, newUnique);
        }
        
        /// <summary>
        /// Drops the reply on every client except the requester, so only one client creates the
        /// vehicle with this id.
        /// </summary>
        [PunRPC, UsedImplicitly]
        private void Receive_LandVehicle_NewUniqueIdToCreate(int playerActorId, int newUniqueVehicleId)
        {
            // Only player that requested a unique ID should get it.
            if (playerActorId != MyPlayerId)
                return;
            
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Vehicle new unique ID: " + newUniqueVehicleId);

            _gameManager.Online_Receive_LandVehicle_NewUniqueIdToCreate(newUniqueVehicleId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_LandVehicle_Delete(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: delete a Vehicle " + uniqueId);
            
            // Forwards the vehicle's unique id for deletion.
            _gameManager.Online_Receive_LandVehicle_Delete(uniqueId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_LandVehicle_Create(int uniqueId, int vType, Vector3 pos, int homePropId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: create a new Vehicle unique id: " + uniqueId);
            
            // The vehicle type stays an int, and GameManager converts it.
            _gameManager.Online_Receive_LandVehicle_Create(
                uniqueId, vType, pos, homePropId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_LandVehicle_HealthChange(int uniqueId, float amountChanged)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Vehicle unique ID: " + uniqueId + ", amountChanged: " + amountChanged);
            
            // Applies the change amount, not an absolute health value.
            _gameManager.Online_Receive_LandVehicle_HealthChange(uniqueId, amountChanged);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_LandVehicle_Respawn(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: respawn Vehicle unique ID: " + uniqueId);
            
            // Forwards the vehicle's unique id for respawn.
            _gameManager.Online_Receive_LandVehicle_Respawn(uniqueId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PedestalIsBusy(int pedestalId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: pedestal busy, ID: " + pedestalId);
            
            // Forwards the pedestal's busy state.
            _gameManager.Online_Receive_PedestalIsBusy(pedestalId, isBusy);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PedestalSetItem(int pedestalId, int itemId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: pedestal busy, ID: " + pedestalId);
            
            // Forwards the item id for the pedestal.
            _gameManager.Online_Receive_PedestalSetItem(pedestalId, itemId);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_TreasureActivate()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: treasure ask activate");
            
            // Runs on the master for the treasure map request. The outcome comes back through the
            // could-not-activate or spot-id RPCs.
            _treasurePlaceManager.Online_RequestToActivateMap();
        }

        [PunRPC, UsedImplicitly]
        public void Receive_TreasureCouldNotActivate()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: from master, could not activate map.");
            
            // Tells the treasure manager the master could not activate the map.
            _treasurePlaceManager.Online_MasterCouldNotActivateMap();
        }

        [PunRPC, UsedImplicitly]
        public void Receive_TreasureSpotId(int spotId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: spot ID from master: " + spotId);
            
            // Activates the spot id received from the master.
            _treasurePlaceManager.ActivateSpotId(spotId);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_TreasureDigHit(int treasureDigId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: received dig hit from: " + treasureDigId);
            
            // Applies one dig hit.
            _treasurePlaceManager.Online_DigHit(treasureDigId);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_TreasureSyncHits(int treasureDigId, int hitsTaken)
        {
            if (_enableDebug)
                Debug.Log("Online sending: received a treasure sync hits: " + treasureDigId);
            
            // Sets the dig's hit count to the synced value.
            _treasurePlaceManager.Online_SyncHit(treasureDigId, hitsTaken);
        }

        [PunRPC, UsedImplicitly]
        public void Receive_TreasureTrySpawnItems(int propId)
        {
            if (_enableDebug)
                Debug.Log("Online sending: received try spawn items from treasure: " + propId);
            
            // Runs on every client, because the sender targets All.
            _gameManager.Online_Receive_TreasureTrySpawnItems(propId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Staff_CreationByClient(int playerId, int gender, 
            string savedName)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: staff creation by client, gender: " + gender);
            
            // Runs only on the master. GameManager creates the staff for the requesting player id.
            _gameManager.Online_Receive_Staff_CreateByClient(playerId, gender, savedName);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Staff_CreateNew(int playerId, int uniqueId, int gender, 
            string sName)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: staff creation by client, gender: " + gender);
            
            // Creates the staff locally under the unique id chosen by the sender.
            _gameManager.Online_Receive_Staff_CreateNew(playerId, uniqueId, gender, sName);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Staff_FireByUniqueId(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: staff fire by unique id: " + uniqueId);
            
            // Fires the staff with that unique id locally.
            _gameManager.Online_Receive_Staff_Fire(uniqueId);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Staff_FireByOrderId(int orderId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: staff fire by order id: " + orderId);
            
            // Runs on the master and fires by order id through the same StaffFire call the master
            // uses for itself.
            _gameManager.StaffFire(orderId);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_Staff_SetBehaviour(int staffId, int behaviourId, int propId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: staff changed action: " + behaviourId);
            
            // Forwards the behaviour and prop id for the staff.
            _gameManager.Online_Receive_Staff_SetBehaviour(staffId, behaviourId, propId);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_Staff_FireAll()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: staff fire all");
            
            // Fires all staff locally.
            _gameManager.Online_Receive_Staff_FireAll();
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Staff_ChangeJob(int staffId, int jobId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: staff changed jobId: " + jobId);
            
            // Forwards the new job id for the staff.
            _gameManager.Online_Receive_Staff_ChangeJob(staffId, jobId);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_Vacancy_SetTourist(int propId, bool isInside)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: vacancy house prop ID: " + propId + ", isInside: " + isInside);
            
            // Forwards the inside flag for the vacancy prop.
            _gameManager.Online_Receive_Vacancy_SetTourist(propId, isInside);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_HouseUpgrade(int upgradeLvl)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: house upgrade, level: " + upgradeLvl);
            // Applies the level directly through PlayerHouseManager.
            _playerHouseManager.ApplyHouseUpgrade(upgradeLvl);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_GameToSave()
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: master client saved the game");
            // Saves locally. The false argument is passed to Game_Save as given.
            _gameManager.Game_Save(false); 
        }
        #endregion

        #region Pets

        [PunRPC, UsedImplicitly]
        public void Receive_Pet_Create(int playerId, int uniqueId, int animalType, bool adultAnimal, 
            string aName, int homePropId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: create a new local Pet " + animalType);
            
            // The pet type stays an int, and GameManager converts it.
            _gameManager.Online_Receive_Pet_Create(
                playerId, uniqueId, animalType, adultAnimal, aName, homePropId);
        }

        [PunRPC, UsedImplicitly]
        private void Receive_Pet_CreationByClient(int playerId, int animalTypeId, string savedName)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Pet creation by client, Pet type id: " + animalTypeId);
            
            // Runs only on the master with the requesting player id.
            _gameManager.Online_Receive_Pet_CreateByClient(playerId, animalTypeId, savedName);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Pet_Delete(int uniqueId)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: delete an Pet " + uniqueId);
            
            // Forwards the pet's unique id for deletion.
            _gameManager.Online_Receive_Pet_Delete(uniqueId);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Pet_AiSetRandomWp(int animalUniqueId, Vector3 setPosition)
        {
            // Forwards the waypoint for the pet, with no debug log, matching its sender.
            _gameManager.Online_Receive_Pet_AiSetRandomWp(animalUniqueId, setPosition);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Pet_AiSetSleep(int animalUniqueId, bool willSleep)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Pet set to sleep, ID: " + animalUniqueId);
            
            // Forwards the pet's sleep flag.
            _gameManager.Online_Receive_Pet_AiSetSleep(animalUniqueId, willSleep);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_Pet_IsBusy(int animalUniqueId, bool isBusy)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Pet is busy, ID: " + animalUniqueId + ", isBusy: " + isBusy);
            
            // Forwards the pet's busy state.
            _gameManager.Online_Receive_Pet_IsBusy(animalUniqueId, isBusy);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Pet_ChangeName(int animalUniqueId, string newName)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Pet change name, ID: " + animalUniqueId +
                          ", newName: " + newName);
            
            // Forwards the new name for the pet.
            _gameManager.Online_Receive_Pet_ChangeName(animalUniqueId, newName);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Pet_AddHappiness(int animalUniqueId, float hapAmount)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Pet add happiness, ID: " + animalUniqueId +
                          ", hap: " + hapAmount);
            
            // The amount goes to GameManager's happiness method for the pet with that id.
            _gameManager.Online_Receive_AddHappiness(animalUniqueId, hapAmount);
        }
        
        [PunRPC, UsedImplicitly]
        private void Receive_Pet_SyncBall(int animalUniqueId, bool toggle)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: Pet show ball, ID: " + animalUniqueId + ", toggle: " + toggle);
            
            // Shows or hides the ball for the pet with that id.
            _gameManager.Online_Receive_SyncBall(animalUniqueId, toggle);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropPetAddWater(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop Pet add water, ID: " + propId + ", amount: " + amount);
            
            // Adds the received water amount to the pet prop.
            _gameManager.Online_Receive_PropPetAddWater(propId, amount);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropPetAddFood(int propId, float amount)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop Pet add food, ID: " + propId + ", amount: " + amount);
            
            _gameManager.Online_Receive_PropPetAddFood(propId, amount);
        }
        
        [PunRPC, UsedImplicitly]
        public void Receive_PropPetSyncWaterAndFood(int propId, float food, float water)
        {
            if (_enableDebug)
                Debug.Log("Online RECEIVED: prop Pet sync food and water, ID: " + propId);
            
            // Overwrites with the sender's food and water values, in that order.
            _gameManager.Online_Receive_PropPetSyncWaterAndFood(propId, food, water);
        }
        
        /// <summary>
        /// PUN calls this on each serialization tick for observed components. The owner of this
        /// view writes and the others read, so the time of day flows one way, from the owner to
        /// everyone else.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (stream.IsWriting)
            {
                // One float per tick. The reading side must take exactly one value, in the same
                // order.
                stream.SendNext(_currentTimeOfDaySync);
            }
            else if (stream.IsReading)
            {
                // ReceiveNext returns an object, so it is cast back to float to match what was
                // written.
                _currentTimeOfDaySync = (float)stream.ReceiveNext();
                // Calls GameManager through its singleton rather than the serialized field, and
                // does so on every received tick.
                GameManager.Instance.Online_Receive_DayCycleCurrentTimeOfDay(_currentTimeOfDaySync);
            }
        }
        #endregion
        
        #region Important methods

        /// <summary>
        /// Acts only inside the debug flow. Without _debugEnabled, reaching the master server does
        /// nothing here.
        /// </summary>
        public override void OnConnectedToMaster()
        {
            if (!_debugEnabled) return;
            
            if(_enableDebug)
                Debug.Log("Connected to server through debug test!");
            // Clears the flag set when the debug connection started, before joining or creating
            // the test room.
            _multiplayerCore.IsConnecting = false;
            Debug_StartRoom();
        }

        public override void OnDisconnected(DisconnectCause cause)
        {
        }

        public override void OnJoinedLobby()
        {
        }

        public override void OnLeftLobby()
        {
        }

        public override void OnCreatedRoom()
        {
        }

        public override void OnJoinRandomFailed(short returnCode, string message)
        {
        }
        
        /// <summary>
        /// Only writes a debug log when both the debug flow and logging are on.
        /// </summary>
        public override void OnJoinedRoom()
        {
            if (_debugEnabled && _enableDebug)
                Debug.Log("Joined a random room through debug testing.");
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
        }

        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
        }
        
        public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {
        }

        public override void OnLeftRoom()
        {
        }

        public override void OnPlayerEnteredRoom(Player other)
        {
        }

        /// <summary>
        /// Any player leaving makes this client disconnect too, instead of continuing in a smaller
        /// room where the player-count checks would change meaning.
        /// </summary>
        public override void OnPlayerLeftRoom(Player other)
        {
            if (_enableDebug)
                Debug.Log("Player left, disconnecting...");
            _multiplayerCore.InGameCall_Disconnect();
        }

        /// <summary>
        /// The master allocates unique ids and starts the shared sleep, so a change of master ends
        /// the session here.
        /// </summary>
        public override void OnMasterClientSwitched(Player newMasterClient)
        {
            if (_enableDebug)
                Debug.Log("Master client changed!");
            _multiplayerCore.InGameCall_Disconnect();
        }

        #endregion

    }
}
