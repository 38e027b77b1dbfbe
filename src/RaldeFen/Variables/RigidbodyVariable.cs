/*
 * Asset holding a Rigidbody reference, creatable from the RaldeFen/Variables create menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "RigidbodyVariable", menuName = "RaldeFen/Variables/Rigidbody Variable", order = 0)]
    public class RigidbodyVariable : Variable<Rigidbody>
    {
    }
}
