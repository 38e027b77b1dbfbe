/*
 * Keeps a map from each item's unique system id to the index of the drag slot that holds its icon,
 * so the slot can be found again after icons move. ResetVariables must run first to create both
 * collections. Slots are then added in order with AddSlot, and each stored index is a position in
 * that list, so a slot's list position must match its own index.
 */
using System.Collections.Generic;
using MyScripts.GameDesign.ItemSystem;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.DragIconSystem
{
    public class DragIconRemapper : MonoBehaviour
    {
        /// <summary>
        /// Item unique id to slot index. RemapIcon keeps one entry per item.
        /// </summary>
        [ReadOnly] private Dictionary<int, int> _itemIdToSlotDict;
        [ReadOnly] [SerializeField] private List<DragInventoryIconSlot> _slotsList;
        
        public void ResetVariables()
        {
            _itemIdToSlotDict = new();
            _slotsList = new() {};
        }
        
        public void AddSlot(DragInventoryIconSlot newSlot) 
        {
            _slotsList.Add(newSlot);
        }
        
        public void RemapIcon(ItemSaveData saveDataItem, int slotIdx)
        {
            var uniqueId = saveDataItem.GetUniqueSystemId;
            var inventoryIconSlot = GetItemIconSlot(saveDataItem);
            if (inventoryIconSlot)
            {
                // If the item already has an entry, overwrite it, because Add would throw on a
                // duplicate key.
                _itemIdToSlotDict[uniqueId] = slotIdx;
                return;
            }
            
            _itemIdToSlotDict.Add(uniqueId, slotIdx);
        }
        
        public DragInventoryIconSlot GetItemIconSlot(ItemSaveData saveDataItem)
        {
            var uniqueId = saveDataItem.GetUniqueSystemId;
            if (_itemIdToSlotDict.ContainsKey(uniqueId))
            {
                // The stored index is used as a position in _slotsList, so it must be below the
                // number of slots added.
                return _slotsList[_itemIdToSlotDict[uniqueId]];
            }
        
            return null;
        }
        
        public DragInventoryIconSlot GetAvailableSlot()
        {
            foreach (DragInventoryIconSlot slot in _slotsList)
            {
                // Returns the first slot in add order that holds no icon, or null when every slot
                // is full.
                if (!slot.GetCurrentIcon) return slot;
            }
            
            return null;
        }
    }
}
