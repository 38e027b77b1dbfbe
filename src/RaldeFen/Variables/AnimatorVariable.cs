/*
 * ScriptableObject asset holding an Animator reference, creatable from the RaldeFen/Variables
 * menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "AnimatorVariable", menuName = "RaldeFen/Variables/Animator Variable", order = 0)]
    public class AnimatorVariable : Variable<Animator>
    {
    }
}
