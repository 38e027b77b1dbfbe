/*
 * One entry in the item catalogue grid. SetupItem stores the HUD and item and shows the item's
 * picture, or no picture for null. LockItem and UnlockItem tint the picture black or white and set
 * whether selecting it opens the item. SelectItem sends the HUD either to the not-found message or
 * to the item's details.
 */
using MyScripts.GameDesign.GameEvents;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.UI;
using MyScripts.GameDesign.ItemSystem;

namespace MyScripts.GameDesign.Ui
{
    public class UiCatalogueHandler : MonoBehaviour
    {
        [Header("======== UI SETUP")]
        [SerializeField] private Animator _buttonAnimator;
        [SerializeField] private Image _itemImage;
        
        [SerializeField, ReadOnly] private ItemData _itemData;
        [SerializeField, ReadOnly] private bool _unlocked;

        private static readonly int AnimActive = Animator.StringToHash("Active");
        private PlayerHud _playerHud;

        /// <summary>
        /// A null item clears the picture, so a reused cell never keeps an earlier item's sprite.
        /// </summary>
        public void SetupItem(PlayerHud hudMain, ItemData item = null)
        {
            _playerHud = hudMain;
            _itemData = item;

            if (_itemData != null)
            {
                _itemImage.sprite = _itemData.GetPicture;
            }
            else
            {
                _itemImage.sprite = null;
            }
        }

        public void LockItem()
        {
            // A black tint shows only the picture's outline, while white in UnlockItem shows its
            // real colours.
            _itemImage.color = Color.black;
            _unlocked = false;
        }
        
        public void UnlockItem()
        {
            _itemImage.color = Color.white;
            _unlocked = true;
        }
        
        public void HighlightItem(bool toggle)
        {
            // Skipped when no animator is assigned or it is inactive, since setting a parameter
            // then would have no effect.
            if (_buttonAnimator == null)
            {
                return;
            }

            if (!_buttonAnimator.isActiveAndEnabled)
            {
                return;
            }
            _buttonAnimator.SetBool(AnimActive, toggle);
        }

        public void SelectItem()
        {
            // Locked entries never reveal their item and show the not-found message instead.
            if (!_unlocked)
            {
                _playerHud.Catalogue_ShowItemNotFound();
                return;
            }
            
            // An unlocked cell set up with no item passes null on to the HUD.
            _playerHud.Catalogue_SelectItem(_itemData);
        }
    }
}
