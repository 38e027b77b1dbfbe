// Stand-in for PUN's PhotonNetwork: the client of a game server, whose server here is this one process.
// Each request (connect, lobby, rooms, properties, disconnect) gets its answer on a later frame, as a
// server's reply would come: answers are dispatched at the end of the frame (Host.EndOfFrame), in the
// order they were asked for, and call the callbacks of the targets in the order a server's replies bring
// them. No other client exists: the local player is alone in any room and is its master client, and the
// only room in the process is the one it is in (a room closes when its last player leaves), so joining a
// room by name or at random finds none.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        private enum State { Disconnected, ConnectingToMaster, ConnectedToMaster, JoiningLobby, JoinedLobby, Joining, Joined, Leaving, Disconnecting }

        // The server's return codes for a failed join.
        private const short GameDoesNotExist = 32758, NoRandomMatchFound = 32760;
        private const int MaxViewIds = 1000;
        /// <summary>The region of the server in this process when the settings fix none.</summary>
        private const string OwnRegion = "local";

        private static readonly Queue<(int connection, int due, float sent, Action answer)> Answers = new Queue<(int, int, float, Action)>();
        private static readonly List<MonoBehaviourPunCallbacks> Targets = new List<MonoBehaviourPunCallbacks>();
        private static readonly Dictionary<int, PhotonView> Views = new Dictionary<int, PhotonView>();
        private static readonly List<GameObject> Instantiated = new List<GameObject>();
        private static State _state;
        private static int _connection; // Disconnect drops the connection: answers to what was asked on it never come
        private static int _ping, _lastViewSubId, _lastSceneViewSubId;
        private static string _region;
        private static Room _room;

        static PhotonNetwork()
        {
            Host.EndOfFrame += Dispatch;
            Host.ResetStatics += Reset;
            Reset();
        }

        private static void Reset()
        {
            Answers.Clear();
            Targets.Clear();
            Views.Clear();
            Instantiated.Clear();
            _state = State.Disconnected;
            _connection = _ping = _lastViewSubId = _lastSceneViewSubId = 0;
            _region = null;
            _room = null;
            LocalPlayer = new Player();
            PhotonServerSettings = ScriptableObject.CreateInstance<ServerSettings>();
            AutomaticallySyncScene = false;
            GameVersion = null;
        }

        // ---------- settings and state ----------
        public static ServerSettings PhotonServerSettings { get; private set; }
        public static bool AutomaticallySyncScene { get; set; }
        public static string GameVersion { get; set; }
        public static Player LocalPlayer { get; private set; }

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        public static bool IsConnected => _state != State.Disconnected;
        public static bool InLobby => _state == State.JoinedLobby;
        public static bool InRoom => _state == State.Joined;
        public static Room CurrentRoom => _room;
        public static bool IsMasterClient => _room != null && _room.MasterClientId == LocalPlayer.ActorNumber;
        public static string CloudRegion => IsConnected ? _region : null;

        /// <summary>The time, in milliseconds, the last request took to be answered.</summary>
        public static int GetPing() => _ping;

        // ---------- callback targets ----------
        public static void AddCallbackTarget(MonoBehaviourPunCallbacks target)
        {
            if (!Targets.Contains(target)) Targets.Add(target);
        }

        public static void RemoveCallbackTarget(MonoBehaviourPunCallbacks target) => Targets.Remove(target);

        /// <summary>Calls a callback on each target registered when it comes; an exception is logged, as Unity would.</summary>
        private static void Call(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (MonoBehaviourPunCallbacks target in Targets.ToArray())
            {
                if (!target) continue;
                try { callback(target); }
                catch (Exception e) { Debug.LogException(e, target); }
            }
        }

        // ---------- the server's answers ----------
        /// <summary>Queues the server's answer to a request: it comes at the end of the next frame that begins after the request.</summary>
        private static void Answer(Action answer)
        {
            int due = Host.CurrentPhase == Host.Phase.None ? Time.frameCount : Time.frameCount + 1;
            Answers.Enqueue((_connection, due, Time.unscaledTime, answer));
        }

        private static void Dispatch()
        {
            while (Answers.Count > 0 && Answers.Peek().due <= Time.frameCount)
            {
                (int connection, int _, float sent, Action answer) = Answers.Dequeue();
                if (connection != _connection) continue;
                _ping = (int)((Time.unscaledTime - sent) * 1000f);
                answer();
            }
        }

        private static bool AtMaster(string operation)
        {
            if (_state == State.ConnectedToMaster || _state == State.JoinedLobby) return true;
            Debug.LogError(operation + " failed. Client is not on the Master Server or not ready for operations (State: " + _state + "). Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
            return false;
        }

        // ---------- connection ----------
        public static bool ConnectUsingSettings()
        {
            if (_state != State.Disconnected)
            {
                Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + _state);
                return false;
            }
            _state = State.ConnectingToMaster;
            string fixedRegion = PhotonServerSettings.AppSettings.FixedRegion;
            Answer(() =>
            {
                _region = string.IsNullOrEmpty(fixedRegion) ? OwnRegion : fixedRegion.ToLowerInvariant();
                _state = State.ConnectedToMaster;
                Call(t => t.OnConnected());
                Call(t => t.OnConnectedToMaster());
            });
            return true;
        }

        /// <summary>Leaves the room (OnLeftRoom) if in one, then OnDisconnected.</summary>
        public static void Disconnect()
        {
            if (_state == State.Disconnected || _state == State.Disconnecting) return;
            _state = State.Disconnecting;
            _connection++;
            Answer(() =>
            {
                if (_room != null)
                {
                    CloseRoom();
                    Call(t => t.OnLeftRoom());
                }
                _state = State.Disconnected;
                _region = null;
                Call(t => t.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        // ---------- lobby ----------
        /// <summary>Joins the lobby; its room list follows (OnRoomListUpdate): the rooms open in this process, none.</summary>
        public static bool JoinLobby(TypedLobby typedLobby)
        {
            if (_state != State.ConnectedToMaster && _state != State.JoinedLobby) return false;
            _state = State.JoiningLobby;
            Answer(() =>
            {
                _state = State.JoinedLobby;
                Call(t => t.OnJoinedLobby());
                Call(t => t.OnRoomListUpdate(new List<RoomInfo>()));
            });
            return true;
        }

        public static bool LeaveLobby()
        {
            if (_state != State.JoinedLobby) return false;
            Answer(() =>
            {
                _state = State.ConnectedToMaster;
                Call(t => t.OnLeftLobby());
            });
            return true;
        }

        // ---------- rooms ----------
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null)
        {
            if (!AtMaster("CreateRoom")) return false;
            Enter(roomName ?? Guid.NewGuid().ToString(), roomOptions);
            return true;
        }

        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            if (!AtMaster("JoinOrCreateRoom")) return false;
            if (string.IsNullOrEmpty(roomName))
            {
                Debug.LogError("JoinOrCreateRoom failed. A roomname is required. If you don't know one, how will you join?");
                return false;
            }
            Enter(roomName, roomOptions);
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!AtMaster("JoinRoom")) return false;
            if (string.IsNullOrEmpty(roomName))
            {
                Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?");
                return false;
            }
            Fail(t => t.OnJoinRoomFailed(GameDoesNotExist, "Game does not exist"));
            return true;
        }

        public static bool JoinRandomRoom()
        {
            if (!AtMaster("JoinRandomRoom")) return false;
            Fail(t => t.OnJoinRandomFailed(NoRandomMatchFound, "No match found"));
            return true;
        }

        /// <summary>The room is made with the local player in it: OnCreatedRoom, then OnJoinedRoom.</summary>
        private static void Enter(string roomName, RoomOptions options)
        {
            _state = State.Joining;
            Answer(() =>
            {
                _room = new Room(roomName, options ?? new RoomOptions(), LocalPlayer);
                _state = State.Joined;
                Call(t => t.OnCreatedRoom());
                Call(t => t.OnJoinedRoom());
            });
        }

        private static void Fail(Action<MonoBehaviourPunCallbacks> callback)
        {
            State before = _state;
            _state = State.Joining;
            Answer(() =>
            {
                _state = before;
                Call(callback);
            });
        }

        /// <summary>OnLeftRoom; the client then goes back to the master server: OnConnectedToMaster.</summary>
        public static bool LeaveRoom()
        {
            if (_state != State.Joined)
            {
                Debug.LogWarning("PhotonNetwork.CurrentRoom is null. You don't have to call LeaveRoom() when you're not in one. State: " + _state);
                return false;
            }
            _state = State.Leaving;
            Answer(() =>
            {
                CloseRoom();
                _state = State.ConnectingToMaster;
                Call(t => t.OnLeftRoom());
                Answer(() =>
                {
                    _state = State.ConnectedToMaster;
                    Call(t => t.OnConnectedToMaster());
                });
            });
            return true;
        }

        /// <summary>The local player's leaving ends the room; the objects it instantiated over the network go with it.</summary>
        private static void CloseRoom()
        {
            foreach (GameObject go in Instantiated)
            {
                if (!go) continue;
                foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true)) Unregister(view);
                Object.Destroy(go);
            }
            Instantiated.Clear();
            _room = null;
            LocalPlayer.ActorNumber = -1;
        }

        /// <summary>The server keeps a property change of the room (player null) or a player and tells everyone in the room.</summary>
        internal static void SendProperties(Room room, Player player, Hashtable changes) => Answer(() =>
        {
            if (_room != room) return;
            if (player == null)
            {
                room.CustomProperties.Merge(changes);
                Call(t => t.OnRoomPropertiesUpdate(changes));
            }
            else
            {
                player.CustomProperties.Merge(changes);
                Call(t => t.OnPlayerPropertiesUpdate(player, changes));
            }
        });

        // ---------- networked objects ----------
        /// <summary>Instantiates a registered prefab (PhotonHost.RegisterPrefab) for the room, owned by the local player.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (_room == null)
            {
                Debug.LogError("Can not Instantiate before the client joined/created a room. State: " + _state);
                return null;
            }
            if (!PhotonHost.Prefabs.TryGetValue(prefabName, out GameObject prefab) || !prefab)
            {
                Debug.LogError("DefaultPool failed to load \"" + prefabName + "\". Make sure it's in a \"Resources\" folder. Or use a custom IPunPrefabPool.");
                return null;
            }
            if (prefab.GetComponentsInChildren<PhotonView>(true).Length == 0)
            {
                Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects with a PhotonView component. This prefab does not have one: " + prefabName);
                return null;
            }
            // The copy is made inactive so that its views have their IDs before their Awake.
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject go = Object.Instantiate(prefab, position, rotation);
            prefab.SetActive(wasActive);
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
            {
                view.ViewID = NewViewId(LocalPlayer.ActorNumber);
                view.OwnerActorNr = LocalPlayer.ActorNumber;
                view.InstantiationData = data;
                Register(view);
            }
            Instantiated.Add(go);
            go.SetActive(true);
            return go;
        }

        public static void Destroy(PhotonView targetView)
        {
            if (targetView == null) Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
            else Destroy(targetView.gameObject);
        }

        /// <summary>Destroys a networked object: in a room, only one the local player controls.</summary>
        public static void Destroy(GameObject targetGo)
        {
            if (targetGo == null)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
                return;
            }
            PhotonView[] views = targetGo.GetComponentsInChildren<PhotonView>(true);
            if (views.Length == 0)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
                return;
            }
            if (InRoom && !views[0].IsMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor MasterClient taking over for owner who left: " + views[0]);
                return;
            }
            foreach (PhotonView view in views) Unregister(view);
            Instantiated.Remove(targetGo);
            Object.Destroy(targetGo);
        }

        public static PhotonView GetPhotonView(int viewID) => Views.TryGetValue(viewID, out PhotonView view) && view ? view : null;

        internal static void Register(PhotonView view) => Views[view.ViewID] = view;

        internal static void Unregister(PhotonView view)
        {
            if (Views.TryGetValue(view.ViewID, out PhotonView known) && ReferenceEquals(known, view)) Views.Remove(view.ViewID);
        }

        /// <summary>A free view ID of an actor's range (actor * 1000 + 1..999; actor 0: scene objects).</summary>
        internal static int NewViewId(int actor)
        {
            ref int last = ref actor == 0 ? ref _lastSceneViewSubId : ref _lastViewSubId;
            for (int i = 1; i < MaxViewIds; i++)
            {
                last = last % (MaxViewIds - 1) + 1;
                int id = actor * MaxViewIds + last;
                if (!Views.ContainsKey(id)) return id;
            }
            throw new InvalidOperationException("AllocateViewID() failed. The client has no free view IDs left (" + (MaxViewIds - 1) + ").");
        }
    }
}
