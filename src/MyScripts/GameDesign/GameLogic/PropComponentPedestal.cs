/*
 * Shows one pedestal's item in the world. On start it fills the UI with the configured item's
 * localized name and picture, reads its own id from the scene object name, and places the saved
 * item's prop on the display point. GameManager events drive later changes: the game-ready event
 * and a set-item event for this id re-run the display, and a busy event updates the busy flag.
 * Each event handler compares the event's pedestal id with the parsed id, so the object name
 * decides which messages this pedestal reacts to.
 */
using System;
using Cinemachine;
using Facepunch.Steamworks;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentPedestal : JokerBehaviour
    {
        /// <summary>
        /// Set only from busy events whose pedestal id matches this one.
        /// </summary>
        [Header("======== MULTIPLAYER")] [SerializeField] [ReadOnly]
        private bool _isBusy;
        
        [Header("======== IN-GAME")]
        [Tooltip("ID is set per name, using '_', do not change names then.")]
        [SerializeField] [ReadOnly]
        private int _myPedestalId;
        [Tooltip("Is item actually inside?")]
        [SerializeField][ReadOnly]
        private bool _itemIsInPedestal;
        
        [Header("======== SETUP")]
        [Tooltip("A central place to get all items we need.")]
        [SerializeField] private PedestalSystem _pedestalSystem;
        [Tooltip("Item that will change graphics.")]
        [SerializeField] private ItemData _itemForDisplay;
        [Tooltip("The positions MUST be in the same length as the max number of items to sell.")]
        [SerializeField] private Transform _positionForItemGraphics;

        [Header("======== UI")]
        [SerializeField] private TextMeshProUGUI _uiItemName;
        [SerializeField] private Image _uiItemImage;
        
        /// <summary>
        /// Shared array taken from the pedestal system and indexed by the saved item id that
        /// GameManager returns.
        /// </summary>
        private GameObject[] _itemsPropsList;
        
        public bool IsBusy => _isBusy;
        public int GetMyPedestalId => _myPedestalId;
        public bool IsItemInPedestal => _itemIsInPedestal;
        public ItemData GetItemForDisplay => _itemForDisplay;

        private void OnEnable()
        {
            GameManager.OnGameReadyToPlay += DisplayItemInPedestal;
            GameManager.OnPedestalSetItem += OnDisplayItem;
            GameManager.OnPedestalReceiveBusy += Online_OnBusy;
        }

        private void OnDisable()
        {
            GameManager.OnGameReadyToPlay -= DisplayItemInPedestal;
            GameManager.OnPedestalSetItem -= OnDisplayItem;
            GameManager.OnPedestalReceiveBusy -= Online_OnBusy;
        }

        /// <summary>
        /// The item id argument is not used. The item shown is re-read from GameManager's saved
        /// state for this pedestal, then the effect plays at the pedestal.
        /// </summary>
        private void OnDisplayItem(int pedestalId, int itemId)
        {
            if (_myPedestalId != pedestalId)
                return;
            
            DisplayItemInPedestal();
            
            VfxSystem.Instance.CallVFx(3, transform.position, Quaternion.identity);
        }
        
        private void Start()
        {
            // Without an item, the error is logged and setup stops, so the id, UI and prop list
            // all stay unset.
            if (_itemForDisplay == null)
            {
                Debug.LogError("ERROR pedestal: item is null!");
                return;
            }
            
            PreparePedestal();
        }

        private void PreparePedestal()
        {
            _uiItemName.text = Language_GetItemName(_itemForDisplay.GetLocalizationNameId);
            _uiItemImage.sprite = _itemForDisplay.GetPicture;

            _itemsPropsList = _pedestalSystem.GetItemsPropsList;

            _uiItemImage.gameObject.SetActive(true);
            
            // get the pedestal id from its name in scene
            try
            {
                // Takes the text between the first '_' and the first '@' after it, so
                // 'Pedestal_4@A' and 'Pedestal_4' both give 4. A name without '_' or with
                // non-numeric text throws, is caught, sets id 0 and skips the initial display.
                var idText = name.Split("_")[1].Split("@");
                _myPedestalId = int.Parse(idText[0]);
            }
            catch (Exception e)
            {
                _myPedestalId = 0;
                Console.WriteLine(e);
                Debug.LogError("ERROR: wrong pedestal name!");
                return;
            }
            
            DisplayItemInPedestal();
        }

        private void DisplayItemInPedestal()
        {
            var itemInside = GameManager.Instance.Pedestal_GetSavedItemFromId(_myPedestalId);
            // A negative saved id means the pedestal is empty, and the UI picture stays visible.
            if (itemInside < 0)
                return;

            _itemIsInPedestal = true;
            
            _uiItemImage.gameObject.SetActive(false);

            // The prop from the shared list is moved rather than instantiated, then reset to zero
            // local position and rotation so it sits exactly on the display point.
            var newItem = _itemsPropsList[itemInside];
            newItem.transform.parent = _positionForItemGraphics;
            newItem.transform.localPosition = Vector3.zero;
            newItem.transform.localRotation = Quaternion.identity;
        }

        private void Online_OnBusy(int pedestalId, bool isBusy)
        {
            if (_myPedestalId == pedestalId)
                _isBusy = isBusy;
        }
    }
}
