/*
 * Serializable save record for one pedestal that holds a slot id and an item id, both set to -1 by
 * the constructor until they are written. Values are read through the Get properties and written
 * through the set-only Set properties.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    [System.Serializable]
    public class PedestalSaveData
    {
        [SerializeField] int _slotIdSaved;
        [SerializeField] int _itemIdSaved;

        public PedestalSaveData()
        {
            _slotIdSaved = -1;
            _itemIdSaved = -1;
        }
        
        public int GetSlotIdSaved => _slotIdSaved;
        public int GetItemIdSaved => _itemIdSaved;

        public int SetSlotIdSaved
        {
            set => _slotIdSaved = value;
        }
        public int SetItemIdSaved
        {
            set => _itemIdSaved = value;
        }
    }
}
