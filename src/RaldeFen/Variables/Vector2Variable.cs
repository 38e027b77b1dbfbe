/*
 * Asset holding a Vector2, creatable from the RaldeFen/Variables create menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "Vector2Variable", menuName = "RaldeFen/Variables/Vector2 Variable", order = 0)]
    public class Vector2Variable : Variable<Vector2>
    {
    }
}
