/*
 * Marks a road piece and exposes the inspector-set sidewalk flag.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentRoad : JokerBehaviour
    {
        [SerializeField] private bool isSideWalk;

        public bool IsSideWalk => isSideWalk;
    }
}
