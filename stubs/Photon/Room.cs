// Stand-ins for Photon.Realtime's rooms: RoomInfo (a room as a lobby lists it), Room (the room the client is in),
// RoomOptions, TypedLobby and LobbyType.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class RoomInfo
    {
        protected bool isOpen, isVisible;

        internal RoomInfo(string name, RoomOptions options)
        {
            Name = name;
            MaxPlayers = options.MaxPlayers;
            isOpen = options.IsOpen;
            isVisible = options.IsVisible;
        }

        public string Name { get; }
        public int MaxPlayers { get; }
        public int PlayerCount { get; protected set; }
        public bool IsOpen => isOpen;
        public bool IsVisible => isVisible;
        public bool RemovedFromList { get; internal set; }
        public Hashtable CustomProperties { get; } = new Hashtable();
    }

    public class Room : RoomInfo
    {
        // The server's keys of the well-known room properties.
        private const byte IsVisibleKey = 254, IsOpenKey = 253;

        /// <summary>A new room with its creator in it, as its first actor and master client.</summary>
        internal Room(string name, RoomOptions options, Player creator) : base(name, options)
        {
            creator.ActorNumber = 1;
            Players.Add(creator.ActorNumber, creator);
            MasterClientId = creator.ActorNumber;
            PlayerCount = Players.Count;
        }

        internal int MasterClientId { get; }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();

        /// <summary>Changes at once here; the server passes the change on and answers OnRoomPropertiesUpdate.</summary>
        public new bool IsOpen
        {
            get => isOpen;
            set => SetFlag(ref isOpen, value, IsOpenKey);
        }

        public new bool IsVisible
        {
            get => isVisible;
            set => SetFlag(ref isVisible, value, IsVisibleKey);
        }

        private void SetFlag(ref bool flag, bool value, byte key)
        {
            if (flag == value) return;
            flag = value;
            PhotonNetwork.SendProperties(this, null, new Hashtable { { key, value } });
        }

        /// <summary>The server keeps the change and answers OnRoomPropertiesUpdate; the room's table changes then.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            PhotonNetwork.SendProperties(this, null, propertiesToSet.StringKeys());
            return true;
        }
    }

    public class RoomOptions
    {
        public int MaxPlayers { get; set; }
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
    }

    public enum LobbyType { Default }

    public class TypedLobby
    {
        public readonly string Name;
        public readonly LobbyType Type;

        public TypedLobby(string name, LobbyType type)
        {
            Name = name;
            Type = type;
        }
    }
}
