/*
 * Mirrors the six HUD item buttons in a popup. Initialize pairs popup and HUD buttons by index and
 * makes each popup click invoke the HUD button's click. Each OnEnable then copies every HUD
 * button's active and interactable state, so the popup shows what the HUD allowed when it opened.
 * Until Initialize runs, OnEnable does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    /// <summary>
    /// Popup to manage the selected inventory item: its buttons do what the HUD's item buttons do
    /// (delete, drop, repair, equip, unequip, use), and it shows only those the HUD shows.
    /// </summary>
    public class PlayerInventoryManagement : MonoBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("Popup buttons, in this order: delete, drop, repair, equip, unequip, use.")]
        [SerializeField] private Button[] _popupButtons;
        [Tooltip("Quantity slider, selected first when playing with a gamepad.")]
        [SerializeField] private Slider _managementItemSlider;

        /// <summary>
        /// These are the HUD buttons in the same order as _popupButtons; the field is null before
        /// Initialize.
        /// </summary>
        private Button[] _itemButtons;

        public void Initialize(Button deleteBtn, Button dropBtn, Button repairBtn, Button equipBtn, Button unequipBtn, Button useBtn)
        {
            _itemButtons = new[] { deleteBtn, dropBtn, repairBtn, equipBtn, unequipBtn, useBtn };
            // Pairing stops at the shorter array, so extra popup buttons get no listener.
            for (var i = 0; i < _popupButtons.Length && i < _itemButtons.Length; i++)
            {
                // A local is taken for each pass, so each lambda keeps its own button.
                var itemButton = _itemButtons[i];
                _popupButtons[i].onClick.AddListener(() => itemButton.onClick.Invoke());
            }
        }

        private void OnEnable()
        {
            if (_itemButtons == null)
                return;

            for (var i = 0; i < _popupButtons.Length && i < _itemButtons.Length; i++)
            {
                // activeSelf is the button's own flag; a HUD button whose parent is hidden still
                // counts as shown.
                _popupButtons[i].gameObject.SetActive(_itemButtons[i].gameObject.activeSelf);
                _popupButtons[i].interactable = _itemButtons[i].interactable;
            }
        }

        public void SetSelectedManagementItemSlider(bool select)
        {
            // A false value leaves the current selection unchanged.
            if (select)
                _managementItemSlider.Select();
        }
    }
}
