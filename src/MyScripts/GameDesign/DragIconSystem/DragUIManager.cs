/*
 * Builds a pooled drag-and-drop inventory UI. Start creates one slot and one item icon for each
 * unit of _inventoryCapacity and registers the slots with the DragIconRemapper on the same
 * GameObject. Opening the window places an icon for each entry in _currentInventory in the slot
 * the remapper maps it to, or in a free slot if that one is missing or taken. Closing returns
 * every icon to the pool and hides the canvas.
 */
using System.Collections.Generic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using Rewired.Integration.UnityUI;
using UnityEngine;

namespace MyScripts.GameDesign.DragIconSystem
{
    public class DragUIManager : GameCore.JokerBehaviour
    {
        #region Variables

        [Header("Main Variables")]
        [SerializeField] private RewiredEventSystem _eventSystem;

        [Space]
        [Header("===== Inventory UI =====")]
        [SerializeField] private Canvas _inventoryCanvas;
        [SerializeField] private int _inventoryCapacity;
        [Space]
        [SerializeField, ReadOnly] private List<ItemSaveData> _currentInventory;
        [SerializeField, ReadOnly] private DragIconRemapper _dragIconRemapper;
        [SerializeField, ReadOnly] private List<DragItemIcon> _iconsList;
        [Space]
        [SerializeField] private GameObject _iconSlotGO;
        [SerializeField] private Transform _iconSlotsParent;
        [Space]
        [SerializeField] private GameObject _itemIconGO;
        [SerializeField] private Transform _iconsParent;

        
        /// <summary> Just for static access. </summary>
        public static DragUIManager Instance { get; private set; }
        
        #endregion


        #region Unity API
        
        private void Start()
        {
            // The lists are created and the remapper is reset before the slots and icons are
            // generated, since the generators add to both.
            InitializeObject();
            InitializeInjectedInventory();
            GenerateInventoryIconSlots();
            GenerateItemIcons();
        }

        #endregion
        
        
        #region Custom Functions
        
        private void InitializeObject()
        {
            InitializeVariables();
            GetReferences();
            PrepareObject();
        }
        
        private void InitializeVariables()
        {
            _iconsList = new List<DragItemIcon>();
            _currentInventory = new List<ItemSaveData>();
        }

        private void GetReferences()
        {
            _dragIconRemapper = GetComponent<DragIconRemapper>();
            _dragIconRemapper.ResetVariables();
        }

        private void PrepareObject()
        {
            // Runs while _iconsList is still empty, so in effect it only disables the canvas.
            ToggleInventoryWindow(false);
        }

        private void InitializeInjectedInventory()
        {
        }
        
        #endregion


        #region Inventory Functions
        
        private void ToggleInventoryWindow(bool toogle)
        {
            // Icons are placed before the canvas is enabled and put away before it is disabled.
            if(toogle) ActivateInventoryIcons();
            else DeactivateInventoryIcons();

            // Call this at the end...
            _inventoryCanvas.enabled = toogle;
        }

        private void GenerateInventoryIconSlots()
        {
            for (var i = 0; i < _inventoryCapacity; i++)
            {
                var iconSlotGO = Instantiate(_iconSlotGO, Vector3.zero, Quaternion.identity, _iconSlotsParent);
                var iconSlotCpt = iconSlotGO.GetComponent<DragInventoryIconSlot>();

                // Each slot gets its loop index, so a capacity of 3 yields slots 0, 1 and 2.
                iconSlotCpt.PrepareSlot(i);
                _dragIconRemapper.AddSlot(iconSlotCpt);
            }
        }

        private void GenerateItemIcons()
        {
            for (var i = 0; i < _inventoryCapacity; i++)
            {
                var iconGo = Instantiate(_itemIconGO, Vector3.zero, Quaternion.identity, _iconsParent);
                var iconCpt = iconGo.GetComponent<DragItemIcon>();

                iconCpt.PrepareIcon(_dragIconRemapper, _eventSystem);
                // New icons start inactive, so GetAvailableItemIcon treats them as free until
                // Activate is called.
                iconCpt.Deactivate();
                _iconsList.Add(iconCpt);
            }
        }

        public void ActivateInventoryIcons()
        {
            foreach (var itemData in _currentInventory)
            {
                var itemSysID = itemData.GetUniqueSystemId;
                var itemSlot = _dragIconRemapper.GetItemIconSlot(itemData);

                // Unity's bool conversion treats a missing slot as false. A slot that already
                // holds an icon also forces a new slot, whose index is passed to the remapper for
                // this item.
                if (!itemSlot || itemSlot.GetCurrentIcon)
                {
                    itemSlot = _dragIconRemapper.GetAvailableSlot();
                    _dragIconRemapper.RemapIcon(itemData, itemSlot.GetIdx);
                }

                // Takes the first inactive icon from the pool. Closing the window deactivates them
                // all, so each opening assigns icons from scratch.
                GetAvailableItemIcon().Activate(itemData, itemSlot);
            }
        }

        private void DeactivateInventoryIcons()
        {
            foreach (var iconCpt in _iconsList)
            {
                iconCpt.Deactivate();
            }
        }

        public DragItemIcon GetAvailableItemIcon()
        {
            foreach (var icon in _iconsList)
            {
                // Scans the icons in creation order and returns null when all of them are active.
                if (!icon.IsActive) return icon;
            }

            return null;
        }
        
        #endregion
    }
}
