using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.Ui
{
    /// <summary>
    /// Popup to trade the selected item: its buttons do what the HUD's sell and buy buttons do,
    /// and it shows only those the HUD shows.
    /// </summary>
    public class UiTradeItemManagement : MonoBehaviour
    {
        [Header("======== SETUP")]
        [SerializeField] private Button _popupSellButton;
        [SerializeField] private Button _popupBuyButton;

        private Button _sellButton;
        private Button _buyButton;

        public void Initialize(Button sellButton, Button buyButton)
        {
            _sellButton = sellButton;
            _buyButton = buyButton;
            _popupSellButton.onClick.AddListener(() => _sellButton.onClick.Invoke());
            _popupBuyButton.onClick.AddListener(() => _buyButton.onClick.Invoke());
        }

        private void OnEnable()
        {
            if (_sellButton == null)
                return;

            _popupSellButton.gameObject.SetActive(_sellButton.gameObject.activeSelf);
            _popupSellButton.interactable = _sellButton.interactable;
            _popupBuyButton.gameObject.SetActive(_buyButton.gameObject.activeSelf);
            _popupBuyButton.interactable = _buyButton.interactable;
        }
    }
}
