/*
 * Asset holding a string, creatable from the RaldeFen/Variables create menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "StringVariable", menuName = "RaldeFen/Variables/String Variable", order = 0)]
    public class StringVariable : Variable<string>
    {
    }
}
