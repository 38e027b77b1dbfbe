using System;
using JetBrains.Annotations;
using Photon.Pun;
using TMPro;
using UnityEngine;

namespace MyScripts.Multiplayer
{
    /// <summary>
    /// The core of multiplayer, shared by the lobby, the match and the menu: connection settings,
    /// the player's online name, the chat between players, disconnecting, and the online log and warning messages.
    /// </summary>
    public class MultiplayerCore : MonoBehaviourPun
    {
        [Header("======== SETTINGS")]
        [SerializeField] private int _maxPlayersPerRoom = 2;

        [Header("======== UI")]
        [Tooltip("Window with the last online log message.")]
        [SerializeField] private GameObject _uiLogWindow;
        [SerializeField] private TextMeshProUGUI _uiLogTxt;
        [Tooltip("Window with a warning for the player.")]
        [SerializeField] private GameObject _uiWarningWindow;
        [SerializeField] private TextMeshProUGUI _uiWarningTxt;
        [Tooltip("Seconds a warning stays on screen.")]
        [SerializeField] private float _uiWarningTime = 3f;

        /// <summary>A chat message received from another player.</summary>
        public event Action<string> OnChatMessage;

        /// <summary>Set while the connection to the server is being made.</summary>
        public bool IsConnecting { get; set; }

        /// <summary>Only players with the same game version meet online.</summary>
        public string GetGameVersion => Application.version;

        public int GetMaxPlayersPerRoom => _maxPlayersPerRoom;

        public void SetPlayerName(string playerName)
        {
            PhotonNetwork.NickName = playerName;
        }

        #region UI

        /// <summary>Shows an online log message; with a timer, it closes after that many seconds.</summary>
        public void DisplayUiLog(string msg, float timerToClose = 0f)
        {
            CancelInvoke(nameof(CloseUiLog));
            _uiLogTxt.text = msg;
            _uiLogWindow.SetActive(true);
            if (timerToClose > 0f)
                Invoke(nameof(CloseUiLog), timerToClose);
        }

        private void CloseUiLog() => _uiLogWindow.SetActive(false);

        public void ShowUiWarningMsg(string msg)
        {
            CancelInvoke(nameof(CloseUiWarningMsg));
            _uiWarningTxt.text = msg;
            _uiWarningWindow.SetActive(true);
            Invoke(nameof(CloseUiWarningMsg), _uiWarningTime);
        }

        private void CloseUiWarningMsg() => _uiWarningWindow.SetActive(false);

        #endregion

        #region IN-GAME CALLS

        public void InGameCall_Disconnect()
        {
            IsConnecting = false;
            PhotonNetwork.Disconnect();
        }

        public void InGameCall_SendChatMsg(string msg)
        {
            photonView.RPC(nameof(InGameR_ChatMsg), RpcTarget.Others, msg);
        }

        [PunRPC, UsedImplicitly]
        private void InGameR_ChatMsg(string msg)
        {
            OnChatMessage?.Invoke(msg);
        }

        #endregion
    }
}
