using Photon.Pun;

namespace MyScripts.Multiplayer
{
    /// <summary>
    /// Base of the components that sync one object of the world online (player, NPC, creature, item).
    /// </summary>
    public class MultiplayerHelperBase : MonoBehaviourPun
    {
        /// <summary>Connected and in a room: this object is synced with the other players.</summary>
        public bool IsOnline => PhotonNetwork.IsConnected && PhotonNetwork.InRoom;

        /// <summary>This client owns the object and sends its state to the others.</summary>
        public bool IsMine => photonView.IsMine;

        /// <summary>The object's id in the room (the id of its PhotonView).</summary>
        public int MyOnlineId => photonView.ViewID;
    }
}
