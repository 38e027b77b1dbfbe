using Photon.Pun;
using TMPro;
using UnityEngine;

namespace MyScripts.Multiplayer
{
    /// <summary>
    /// Debug window with the state of the connection: region, ping, room and players. Toggled from the debug menu.
    /// </summary>
    public class MultiplayerStats : MonoBehaviour
    {
        [Header("======== UI")]
        [SerializeField] private GameObject _uiStatsWindow;
        [SerializeField] private TextMeshProUGUI _uiStatsTxt;

        private void Update()
        {
            if (!_uiStatsWindow.activeSelf || !PhotonNetwork.InRoom) return;

            _uiStatsTxt.text = "Region: " + PhotonNetwork.CloudRegion +
                               "\nPing: " + PhotonNetwork.GetPing() +
                               "\nRoom: " + PhotonNetwork.CurrentRoom.Name +
                               "\nPlayers: " + PhotonNetwork.CurrentRoom.PlayerCount +
                               "\nMaster client: " + PhotonNetwork.IsMasterClient;
        }

        public void ToggleStats()
        {
            _uiStatsWindow.SetActive(!_uiStatsWindow.activeSelf);
        }
    }
}
