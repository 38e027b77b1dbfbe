/*
 * Shows one staff button in the shop. It displays a staff name, plays the HUD highlight sound and
 * tints its image to mark it checked or unchecked.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public class UiShopStaffHandler : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private PlayerHud playerHud;
        [SerializeField] private Image uiButtonImg;
        [SerializeField] private TMPro.TextMeshProUGUI uiStaffName;
        [SerializeField] private Color colorHighlight;

        private void Start() {
            playerHud = GameManager.Instance.GetPlayerHud;
        }

        public void SetupStaffData(string staffName) {
            uiStaffName.text = staffName;
        }

        public void SelectStaff() {

        }

        public void HighLight() {
            // Fetches the HUD again while it is null, so the sound also plays when called before
            // Start.
            if (playerHud == null) {
                playerHud = GameManager.Instance.GetPlayerHud;
            }

            playerHud.GetAudioHighlight.Play();
        }

        public void Check() {
            // With no image assigned, Check and Uncheck do nothing.
            if(uiButtonImg == null) { 
                return;
            }

            uiButtonImg.color = colorHighlight;
        }

        public void Uncheck() {
            if (uiButtonImg == null) {
                return;
            }

            uiButtonImg.color = Color.white;
        }
    }
}
