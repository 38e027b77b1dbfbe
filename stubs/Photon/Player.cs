// Stand-in for Photon.Realtime.Player: a client in a room (here only ever the local one) with its custom properties.
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Player
    {
        internal Player() { }

        /// <summary>The number the room gave this player; -1 outside a room.</summary>
        public int ActorNumber { get; internal set; } = -1;

        public string NickName { get; set; } = "";

        public Hashtable CustomProperties { get; } = new Hashtable();

        /// <summary>In a room the server takes the change and answers OnPlayerPropertiesUpdate; outside one it is kept at once.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            Hashtable changes = propertiesToSet.StringKeys();
            if (PhotonNetwork.CurrentRoom == null) CustomProperties.Merge(changes);
            else PhotonNetwork.SendProperties(PhotonNetwork.CurrentRoom, this, changes);
            return true;
        }
    }

    public enum DisconnectCause { DisconnectByClientLogic, MaxCcuReached }
}
