/*
 * Asset holding a Transform reference, creatable from the RaldeFen/Variables create menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "TransformVariable", menuName = "RaldeFen/Variables/Transform Variable", order = 0)]
    public class TransformVariable : Variable<Transform>
    {
    }
}
