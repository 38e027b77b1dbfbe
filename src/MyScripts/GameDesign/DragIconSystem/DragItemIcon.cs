/*
 * A pooled icon for one inventory item that the player drags between slots. PrepareIcon must run
 * first to give it the remapper and the event system. Activate binds an item and a slot, shows the
 * item's sprite and snaps the icon to that slot; Deactivate clears all of this and hides it.
 * Pointer callbacks drive the drag: start-drag sets a flag, drag moves the icon with the pointer,
 * and release looks for a slot under the pointer. It then moves into an empty slot or swaps with
 * the icon in a full one, and updates the remapper for every icon that moved.
 */
using System.Collections.Generic;
using MyScripts.GameCore;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyScripts.GameDesign.DragIconSystem
{
    public class DragItemIcon : JokerBehaviour
    {
        [Header("References Needed")]
        [SerializeField] [ReadOnly] private DragIconRemapper _dragIconRemapper;
        [SerializeField] [ReadOnly] private EventSystem _eventSystem;
        
        [Header("Slot Info")]
        [SerializeField] [ReadOnly] private DragInventoryIconSlot _currentSlot;
        /// <summary>
        /// The slot transform that the icon returns to in ResetPosition.
        /// </summary>
        private Transform _anchorTransform;

        [Header("Icon Info")]
        [SerializeField] private Image _inImage;

        [Header("Pooling Info")]
        [SerializeField] [ReadOnly] private bool _isActive;
    
        public bool IsActive => _isActive;
        public ItemSaveData GetSaveDataItem => _currentItem;
        
        protected bool _beingDragged;
        private ItemSaveData _currentItem;
    
        public void PrepareIcon(DragIconRemapper dragIconRemapper, EventSystem eventSystem)
        {
            _dragIconRemapper = dragIconRemapper;
            _eventSystem = eventSystem;
        }

        public void Activate(ItemSaveData itemInfo, DragInventoryIconSlot slot)
        {
            gameObject.SetActive(true);
            
            _currentItem = itemInfo;
            // With a null item the GameObject is already active, but the sprite, slot and
            // _isActive flag are left unchanged.
            if (_currentItem == null)
            {
                Debug.LogError("Current Item Save Data is null!");
                return;
            }
            // The sprite comes from the item's data, found by its data id.
            var itemData = ItemManager.Instance.GetItemDataById(itemInfo.GetItemDataId);
            
            _inImage.sprite = itemData.GetPicture;
        
            SetSlot(slot);
            ResetPosition();
            _isActive = true;
        }

        /// <summary>
        /// Does not clear the previous slot. The drop handler either empties it first or fills it
        /// with the swapped icon.
        /// </summary>
        public void SetSlot(DragInventoryIconSlot slot)
        {
            _currentSlot = slot;
            _anchorTransform = slot.transform;
            _currentSlot.SetIcon(this);
        }

        public void Deactivate()
        {
            _isActive = false;
        
            _currentItem = null;
            _inImage.sprite = null;
        
            // _currentSlot is null if this icon was never given a slot.
            _currentSlot?.RemoveIcon();
        
            gameObject.SetActive(false);
        }

        public void OnCursorClickDown()
        {
            // Moving the icon to the last sibling draws it over its siblings while it is held.
            transform.SetAsLastSibling();
        }

        public void OnCursorClickUp(BaseEventData data)
        {
            // A click released without a drag does nothing.
            if (_beingDragged)
            {
                _beingDragged = false;
                var pointerData = data as PointerEventData;
                List<RaycastResult> results = new List<RaycastResult>();
                // Collects every UI object under the pointer. The loop acts on the first one that
                // has a slot component.
                _eventSystem.RaycastAll(pointerData, results);

                foreach (RaycastResult result in results)
                {
                    DragInventoryIconSlot slot = result.gameObject.GetComponent<DragInventoryIconSlot>();
                    if (slot != null)
                    {
                        if (slot.GetCurrentIcon)
                        {
                            // Trying to drag itself
                            if (slot.GetCurrentIcon == this) continue;
                            
                            // New icon, with old values of this slot
                            var newIconSwitched = slot.GetCurrentIcon;
                            // Swap. For example, icon A in slot 2 is dropped on slot 5, which
                            // holds icon B. B moves to slot 2 and is remapped to 2, then A moves
                            // to slot 5 and is remapped to 5.
                            newIconSwitched.SetSlot(_currentSlot);
                            _dragIconRemapper.RemapIcon(newIconSwitched.GetSaveDataItem, _currentSlot.GetIdx);
                            
                            // Set new slot to this icon item 
                            SetSlot(slot);
                            _dragIconRemapper.RemapIcon(GetSaveDataItem, slot.GetIdx);
                            
                            // Reset both of the icons dragging positions
                            newIconSwitched.ResetPosition();
                            ResetPosition();
                            
                            break;
                        }

                        // Make future slot become empty, not knowing who it was
                        _currentSlot.RemoveIcon();
                        
                        // Prepare new slot with this values
                        SetSlot(slot);
                        // Move into an empty slot. For example, A in slot 2 dropped on empty slot
                        // 5 clears slot 2, takes slot 5 and is remapped to 5.
                        _dragIconRemapper.RemapIcon(GetSaveDataItem, slot.GetIdx);
                        
                        // Reset this dragging position
                        ResetPosition();
                        
                        break;
                    }
                }
                // Runs even when no slot was hit, so a drop outside every slot sends the icon back
                // to its anchor.
                ResetPosition();
            }
        }

        public void OnCursorDrag(BaseEventData data)
        {
            PointerEventData pointerData = data as PointerEventData;
            MoveIcon(pointerData.position);
        }
    
        public void OnCursorStartDrag()
        {
            // Lets OnCursorClickUp tell a real drag from a plain click.
            _beingDragged = true;
        }
    
        private void ResetPosition()
        {
            MoveIcon(_anchorTransform.position);
        }
    
        public void MoveIcon(Vector3 finalPos)
        {
            transform.position = finalPos;
        }
    }
}
