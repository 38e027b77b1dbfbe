/*
 * Asset holding a Quaternion, creatable from the RaldeFen/Variables create menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "QuaternionVariable", menuName = "RaldeFen/Variables/Quaternion Variable", order = 0)]
    public class QuaternionVariable : Variable<Quaternion>
    {
    }
}
