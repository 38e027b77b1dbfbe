/*
 * On Start, records in the prop's owned save data that it is a staff house, with its slot count
 * and the world position staff use as home. It also shows a timed popup giving occupancy as
 * residents over slots.
 */
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.GameDesign.Tourists;
using UnityEngine;
using TMPro;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentStaffHouse : MonoBehaviour
    {
        // VARIABLES 
        #region VARIABLES

        // Serialized
        #region ===== SERIALIZED ==============================

        [SerializeField] private Transform _staffHomePosition;
        /// <summary>
        /// Copied into save data at Start and also used as the denominator of the popup text.
        /// </summary>
        [SerializeField] private int _staffSlots = 1;

        [SerializeField] private GameObject _uiCanvas;
        [SerializeField] private TextMeshProUGUI _uiStaffText;
        
        // Local
        private InteractionHandler propScript;

        #endregion

        #endregion

        // Unity's methods 

        #region UNITY'S METHODS ==============================

        private void Start()
        {
            // Update Data
            propScript = GetComponent<InteractionHandler>();
            // Reads propScript, so it has to come after the GetComponent call.
            UpdateData();
        }

        #endregion

        #region CALLED WHEN CHANGES HAPPEN FROM OFFLINE/ONLINE ==============================

        // =========================================
        #region HOUSES
        // Houses
        private void UpdateData()
        {
            propScript.GetOwnedSaveData.SetIsStaffHouse();
            propScript.GetOwnedSaveData.SetStaffSlots(_staffSlots);
            // Stores a copy of the world position at Start, so moving the home transform
            // afterwards doesn't change the saved value.
            propScript.GetOwnedSaveData.SetStaffHomePosition(_staffHomePosition.position);
        }
        
        public void UiShowToggle(bool toggle)
        {
            // Passing false hides the popup at once and leaves any pending close timer in place.
            if (toggle)
            {
                CancelInvoke("UiCanvasClose");
                Invoke("UiCanvasClose", 5f);
                
                // For example 1 resident with 2 slots gives "1/2".
                _uiStaffText.text = propScript.GetOwnedSaveData.GetStaffLivingInside.Count + "/" +_staffSlots;
            }
            
            _uiCanvas.SetActive(toggle);
        }

        private void UiCanvasClose()
        {
            _uiCanvas.SetActive(false);
        }

        #endregion
        // =========================================

        #endregion
    }
}
