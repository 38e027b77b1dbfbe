/*
 * Stores one drag-inventory position: the icon in it, which is null when the slot is empty, and
 * its index. DragIconRemapper saves that index for each item and uses it to find the slot in its
 * list.
 */
using MyScripts.GameCore;
using MyScripts.Utilities;
using UnityEngine;

namespace MyScripts.GameDesign.DragIconSystem
{
    public class DragInventoryIconSlot : JokerBehaviour
    {
        [SerializeField] [ReadOnly] private DragItemIcon _currentIcon;
        /// <summary>
        /// Set through PrepareSlot and passed to DragIconRemapper.RemapIcon when an icon lands
        /// here.
        /// </summary>
        [SerializeField] private int _idx;
    
        public DragItemIcon GetCurrentIcon => _currentIcon;
        public int GetIdx => _idx;

        private void Start()
        {
            _currentIcon = null;
        }

        public void SetIcon(DragItemIcon newIcon)
        {
            _currentIcon = newIcon;
        }

        public void RemoveIcon()
        {
            _currentIcon = null;
        }

        public void PrepareSlot(int idx)
        {
            _idx = idx;
        }
    }
}
