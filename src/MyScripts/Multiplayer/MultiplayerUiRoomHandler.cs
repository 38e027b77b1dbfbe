using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.Multiplayer
{
    /// <summary>
    /// One room in the lobby's list of open rooms: shows its code and players; a click selects it to join.
    /// </summary>
    public class MultiplayerUiRoomHandler : MonoBehaviour
    {
        [Header("======== UI")]
        [SerializeField] private TextMeshProUGUI _uiRoomNameTxt;
        [SerializeField] private TextMeshProUGUI _uiRoomPlayersTxt;
        [SerializeField] private Button _uiSelectButton;

        public void SetupData(MultiplayerLobby lobby, RoomInfo roomInfo)
        {
            _uiRoomNameTxt.text = roomInfo.Name;
            _uiRoomPlayersTxt.text = roomInfo.PlayerCount.ToString();
            _uiSelectButton.onClick.AddListener(() => lobby.SelectRoom(roomInfo));
        }
    }
}
