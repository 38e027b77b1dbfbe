/*
 * Exposes an inspector-assigned array of item prop objects, read-only, through GetItemsPropsList,
 * and holds no other state.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PedestalSystem : JokerBehaviour
    {
        [Header("======== SETUP")] 
        [Tooltip("The list should come OUTSIDE the prefab.")]
        [SerializeField] private GameObject[] _itemsPropsList;
        public GameObject[] GetItemsPropsList => _itemsPropsList;
    }
}
