/*
 * Shows one entry in a message list. SetupMsgData stores a message with its saved state and shows
 * its title. SelectMsg hands both to the player HUD. UiMsgDetails only groups text and button
 * references for the Inspector.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Messages;
using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
    [System.Serializable]
    public class UiMsgDetails
    {
        public TMPro.TextMeshProUGUI MsgTitle;
        public TMPro.TextMeshProUGUI CharacterName;
        public TMPro.TextMeshProUGUI DateField;
        public TMPro.TextMeshProUGUI TextMessage;
        public GameObject ButtonDelete;
    }

    public class UiMsgHandler : JokerBehaviour
    {
        [SerializeField] private PlayerHud playerHud;
        [SerializeField] private TMPro.TextMeshProUGUI uiMsgTitle;

        MessageData _msgData;
        MessageSaveData _msgSavedData;

        private void Start() {
            // SelectMsg and PlayHighlight fetch the HUD again while it is null, so they also work
            // when called before Start.
            playerHud = GameManager.Instance.GetPlayerHud;
        }

        public void SetupMsgData(MessageData msg, MessageSaveData msgSave) {
            _msgData = msg;
            _msgSavedData = msgSave;
            // The title comes from the dialogue texts, looked up by the message's title code.
            uiMsgTitle.text = Language_GetDialogues(_msgData.GetTitleCode);
        }

        public void SelectMsg() {
            if (playerHud == null) {
                playerHud = GameManager.Instance.GetPlayerHud;
            }

            playerHud.SelectMessage(_msgData, _msgSavedData);
        }

        public void PlayHighlight() {
            if (playerHud == null) {
                playerHud = GameManager.Instance.GetPlayerHud;
            }

            playerHud.GetAudioHighlight.Play();
        }
    }
}
