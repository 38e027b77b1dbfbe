/*
 * Shows one vehicle entry in the trade screen. SetupData shows the vehicle's localized name, type
 * and picture and keeps the vehicle. SelectVehicle passes that vehicle to the player HUD.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.GameLogic;
using MyScripts.GameDesign.Vehicles;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    public class UiVehicleTradeHandler : JokerBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private PlayerHud playerHud;
        [SerializeField] private TMPro.TextMeshProUGUI uiVehicleName;
        [SerializeField] private TMPro.TextMeshProUGUI uiVehicleType;
        [SerializeField] private Image uiPicture;

        VehicleData vehicleTemp;

        private void Awake() {
            // Fetched only here in Awake, so GameManager.Instance must already be set when this
            // object wakes.
            playerHud = GameManager.Instance.GetPlayerHud;
        }

        public void SetupData(VehicleData vehicle) {
            vehicleTemp = vehicle;
            uiVehicleName.text = Language_GetTextById(vehicleTemp.GetLocalizationName);
            // The type text key is "vehicleType_" plus the enum's integer value, such as
            // "vehicleType_2" for value 2.
            uiVehicleType.text = Language_GetTextById("vehicleType_" + ((int)vehicleTemp.GetVehicleType).ToString());
            uiPicture.sprite = vehicle.GetPicture;
        }

        public void SelectVehicle() {
            playerHud.TradeVehicleSelect(vehicleTemp);
        }

        public void HighLightItem() {
            playerHud.GetAudioHighlight.Play();
        }
    }
}
