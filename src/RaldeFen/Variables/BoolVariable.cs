/*
 * Asset holding a bool, creatable from the RaldeFen/Variables create menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "BoolVariable", menuName = "RaldeFen/Variables/Bool Variable", order = 0)]
    public class BoolVariable : Variable<bool>
    {
    }
}
