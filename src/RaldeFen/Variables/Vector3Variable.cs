/*
 * Asset holding a Vector3, creatable from the RaldeFen/Variables create menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "Vector3Variable", menuName = "RaldeFen/Variables/Vector3 Variable", order = 0)]
    public class Vector3Variable : Variable<Vector3>
    {
    }
}
