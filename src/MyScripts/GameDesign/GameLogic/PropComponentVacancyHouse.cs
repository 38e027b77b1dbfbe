/*
 * Shows whether a rentable vacancy house has a guest, and marks the prop's save data as a vacancy
 * house with its home position. UpdateData runs at start and on each VacancyHouseManager check
 * event, and picks the summer or winter tourist model by the current season. A VFX plays when a
 * guest is inside. Calling UiShowToggle(true) opens a panel for guest or empty that closes itself
 * after 5 seconds.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.VacancySystem;
using TMPro;
using UnityEngine;
namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentVacancyHouse : GameCore.JokerBehaviour
    {
        [SerializeField] private GameObject _touristGraphics;
        [SerializeField] private GameObject _touristGraphicsWinter;
        [SerializeField] private Transform _homePosition;
        
        [SerializeField] private GameObject _uiCanvas;
        [SerializeField] private GameObject _uiGuestInside;
        [SerializeField] private GameObject _uiEmpty;
        [SerializeField] private TextMeshProUGUI _uiRentValue;

        
        private InteractionHandler propScript;
        
        
        private void OnDisable()
        {
            VacancyHouseManager.OnVacancyHouseCheck -= UpdateData;
        }

        private void Start()
        {
            propScript = GetComponent<InteractionHandler>();
            
            UiShowToggle(false);
            // Runs before subscribing, so the first state is set even if no check event fires. The
            // subscription is removed in OnDisable.
            UpdateData();

            VacancyHouseManager.OnVacancyHouseCheck += UpdateData;
            // Builds the rent label once, for example "$" + 50 + " " + the localized "perNight"
            // text. A rent change afterwards does not update it.
            _uiRentValue.text = "$" + VacancyHouseManager.Instance.GetRentPayment + " " + Language_GetTextById("perNight");
        }
        
        private void UpdateData()
        {
            propScript.GetOwnedSaveData.SetIsVacancyHouse();
            propScript.GetOwnedSaveData.SetVacancyHomePosition(_homePosition.position);
            
            // At most one tourist model is active: in winter only the winter model can show, in
            // other seasons only the normal one.
            if (GameManager.Instance.GetCurrentSeason == Season.Winter)
            {
                _touristGraphics.SetActive(false);
                _touristGraphicsWinter.SetActive(propScript.GetOwnedSaveData.IsGuestInside);
            }
            else
            {
                _touristGraphics.SetActive(propScript.GetOwnedSaveData.IsGuestInside);
                _touristGraphicsWinter.SetActive(false);
            }

            if (propScript.GetOwnedSaveData.IsGuestInside)
            {
                // The effect is placed at the tourist model's local position, turned into world
                // space by this prop's transform.
                VfxSystem.Instance.CallVFx(3, transform.TransformPoint(_touristGraphics.transform.localPosition), Quaternion.identity, false);
            }
        }
        
        public void UiShowToggle(bool toggle)
        {
            if (toggle)
            {
                // Cancelling first restarts the countdown, so the panel stays open 5 seconds after
                // the latest show.
                CancelInvoke(nameof(UiCanvasClose));
                Invoke(nameof(UiCanvasClose), 5);
                
                _uiGuestInside.SetActive(propScript.GetOwnedSaveData.IsGuestInside);
                _uiEmpty.SetActive(!propScript.GetOwnedSaveData.IsGuestInside);
            }

            _uiCanvas.SetActive(toggle);
        }
        
        private void UiCanvasClose()
        {
            _uiCanvas.SetActive(false);
        }
    }
}
