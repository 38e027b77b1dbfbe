/*
 * Drives one menu button's look through highlight, group selection and disabled states. On first
 * use GetReferences caches the rect transform, scale, sprite, icon scale and colour, and those
 * cached values are what every later reset restores. Highlighting swaps in the hover sprite and
 * scales the button and icon by 1.05, and un-highlighting puts the originals back. UiSelect first
 * unselects every button in its group, then marks this one as the group's selection. While that
 * flag is set, UiUnHighlight only resets the scale, so the button keeps its selected sprite and
 * icon. ButtonEnable switches between the disabled and original sprite and colour, and can also
 * switch the Button's interactable state.
 */
using UnityEngine;
using UnityEngine.UI;
using MyScripts.GameCore;
using MyScripts.Utilities;

namespace MyScripts.GameDesign.Ui
{
    public class UiButtonAnimator : MonoBehaviour
    {
        [Header("======== SETTINGS")]
        [Tooltip("If true, the button will start as default in UI.")]
        [SerializeField] private bool _startSelected;
        [Tooltip("Useful for menus that can't be changed if this gameObject is disabled.")]
        [SerializeField] private bool _doNotUnselectOnDisable;
        [SerializeField] private Image _buttonImageOnHover;
        [SerializeField] private Sprite _buttonHoverSprite;
        [SerializeField] private Sprite _buttonDisabledSprite;
        /// <summary>
        /// Set only by ButtonEnable. Highlight and selection read it to keep the disabled sprite
        /// and colour in place of hover visuals.
        /// </summary>
        [SerializeField, ReadOnly] private bool _buttonDisabled;
        [Header("======== BUTTON")]
        [Tooltip("Increase size if highlight.")]
        [SerializeField] private bool _increaseBtnSize = true;
        
        [Header("======== ICON")]
        [Tooltip("Increase size if highlight.")]
        [SerializeField] private bool _increaseIconSize;
        [SerializeField] private Image _iconImage;
        [SerializeField] private Sprite _iconNewSprite;
        [SerializeField] private Color _iconSelectedColor;
        [SerializeField] private Color _iconDisabledColor;
        [Tooltip("Show or hide the icon for controllers?")]
        [SerializeField] private bool _showIcon;
        [Tooltip("Change the icon sprite on selected?")]
        [SerializeField] private bool _iconSelChangeSprite;
        [Tooltip("Change the icon color on selected?")]
        [SerializeField] private bool _iconSelChangeColor;
        [Tooltip("Change the icon color if button is not interactable")]
        [SerializeField] private bool _changeColorOnDisable;

        
        [Header("======== GROUP SELECTION")]
        [Tooltip("If there is a group, this UI can be active if clicked with the button.")]
        [SerializeField] private UiButtonAnimator[] _groupSelection;
        [Tooltip("This should be on, while others false, from the same group?")]
        [SerializeField, ReadOnly] private bool _isSelectedFromGroup;
        
        private Vector3 _originalSize;
        private Sprite _buttonOriginalSprite;
        private Sprite _originalIcon;
        private RectTransform _rectTransform;
        private Color _iconOriginalColor;
        /// <summary>
        /// Guards GetReferences so the originals are captured only once.
        /// </summary>
        private bool _settingsSet;
        /// <summary>
        /// Marks that OnEnable has run fully once, so later enables can be skipped for buttons that
        /// keep their state.
        /// </summary>
        private bool _firstSet;
        private Vector3 _iconOriginalSize;
        private RectTransform _iconRectTransform;
        private Button _buttonComponent;

        private void OnDisable()
        {
            // Buttons flagged this way keep their selected look while hidden, so a menu tab stays
            // marked when its panel is turned off.
            if (_doNotUnselectOnDisable)
            {
                return;
            }

            UiUnselect();
        }

        private void OnEnable()
        {
            // After the first full enable, a keep-state button skips setup so re-enabling does not
            // run the start selection again.
            if (_firstSet && _doNotUnselectOnDisable)
            {
                return;
            }
            GetReferences();

            // if this ui button is selected on awake, select it
            if (_startSelected)
            {
                // Runs each time the object is enabled, unless the check above skipped it, so a
                // start-selected button is selected again after being re-shown.
                UiSelect();
            }

            _firstSet = true;
        }

        private void GetReferences()
        {
            if (_settingsSet)
            {
                return;
            }
            
            // The originals are read at the first call. If the sprite or scale was already changed
            // by then, the changed values become what later resets restore. _buttonImageOnHover
            // must be assigned or this step fails.
            _rectTransform = GetComponent<RectTransform>();
            _originalSize = _rectTransform.localScale;
            _buttonOriginalSprite = _buttonImageOnHover.sprite;
            _buttonComponent = GetComponent<Button>();
            
            if (_iconImage != null)
            {
                // Get Icon references
                _iconRectTransform = _iconImage.GetComponent<RectTransform>();
                _iconOriginalSize = _iconRectTransform.localScale;
                _originalIcon = _iconImage.sprite;
                _iconOriginalColor = _iconImage.color;
                // Icon visibility is set from _showIcon only once, on this first call.
                _iconImage.gameObject.SetActive(_showIcon);
            }

            _settingsSet = true;
        }

        public void AddToGroup(UiButtonAnimator[] btnList)
        {
            // Replaces the whole group. The array may include this button itself, which UiSelect
            // handles by unselecting everything before setting its own flag.
            _groupSelection = btnList;
        }
        
        public void UiSelect()
        {
            // With an empty group, selection does nothing at all: no flag and no visual change.
            if (_groupSelection.Length == 0)
            {
                return;
            }
            
            GetReferences();
            
            // reset other unselected
            for (int i = 0; i < _groupSelection.Length; i++)
            {
                _groupSelection[i].UiUnselect();
            }

            _isSelectedFromGroup = true;

            if (_buttonHoverSprite != null && !_buttonDisabled)
            {
                _buttonImageOnHover.sprite = _buttonHoverSprite;
            }
            
            // A selected button is drawn at its original scale, not the 1.05 highlight scale.
            _rectTransform.localScale = _originalSize;
            
            if (_iconImage != null)
            {
                if (_iconSelChangeSprite)
                {
                    _iconImage.sprite = _iconNewSprite;
                }

                if (_iconSelChangeColor)
                {
                    _iconImage.color = _iconSelectedColor;
                }

                if (_changeColorOnDisable && _buttonDisabled)
                {
                    _iconImage.color = _iconDisabledColor;
                }
            }
        }

        public void UiUnselect()
        {
            _isSelectedFromGroup = false;
            // Clearing the flag first lets UiUnHighlight fully restore the original sprite and
            // icon.
            UiUnHighlight();
        }
        
        public void UiHighlight()
        {
            GetReferences();

            if (_buttonHoverSprite != null && !_buttonDisabled )
            {
                _buttonImageOnHover.sprite = _buttonHoverSprite;
            }

            if (_increaseBtnSize)
            {
                // For example, an original scale of (1,1,1) becomes (1.05,1.05,1.05); it is always
                // computed from the cached original, so repeated highlights do not keep growing.
                _rectTransform.localScale = _originalSize * 1.05f;
            }
            
            if (_iconImage != null)
            {
                if (_increaseIconSize)
                {
                    _iconRectTransform.localScale = _iconOriginalSize * 1.05f;
                }

                if (_iconSelChangeSprite)
                {
                    _iconImage.sprite = _iconNewSprite;
                }

                if (_iconSelChangeColor)
                {
                    _iconImage.color = _iconSelectedColor;
                }
                
                if (_changeColorOnDisable && _buttonDisabled)
                {
                    _iconImage.color = _iconDisabledColor;
                }
            }
        }
        
        public void UiUnHighlight()
        {
            GetReferences();
            
            // The scale is reset before the selection check, so a selected button loses the hover
            // enlargement but keeps its selected sprite and icon.
            _rectTransform.localScale = _originalSize;

            if (_isSelectedFromGroup)
            {
                return;
            }
            
            // A disabled button keeps its disabled sprite instead of going back to the original.
            if (!_buttonDisabled)
            { 
                _buttonImageOnHover.sprite = _buttonOriginalSprite;
            }

            if (_iconImage != null)
            {
                if (_increaseIconSize)
                {
                    _iconRectTransform.localScale = _iconOriginalSize;
                }
                
                if (_iconSelChangeSprite)
                {
                    _iconImage.sprite = _originalIcon;
                }
            
                if (_iconSelChangeColor)
                {
                    _iconImage.color = _iconOriginalColor;
                }
                
                // Applied after the colour restore so a disabled icon keeps the disabled colour.
                if (_changeColorOnDisable && _buttonDisabled)
                {
                    _iconImage.color = _iconDisabledColor;
                }
            }
        }

        /// <summary>
        /// Change UI colors for disabled when button is not allowed.
        /// </summary>
        public void ButtonEnable(bool toggle = true, bool toggleInteraction = true)
        {
            GetReferences();

            // toggle true means enabled, so the stored flag is its inverse.
            _buttonDisabled = !toggle;

            // Passing false for toggleInteraction changes only the visuals, and the Button stays
            // clickable.
            if (toggleInteraction)
            {
                _buttonComponent.interactable = !_buttonDisabled;
            }
            
            // The sprite is switched whatever the hover or selection state, so a hovered button
            // loses its hover sprite here.
            _buttonImageOnHover.sprite = _buttonDisabled ? _buttonDisabledSprite : _buttonOriginalSprite;

            if (_changeColorOnDisable)
            {
                // This requires _iconImage to be assigned whenever _changeColorOnDisable is set,
                // since this step does not check it for null.
                _iconImage.color = _buttonDisabled ? _iconDisabledColor : _iconOriginalColor;
            }
        }
    }
}
