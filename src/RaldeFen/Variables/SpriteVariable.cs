/*
 * Asset holding a Sprite, creatable from the RaldeFen/Variables create menu.
 */
using UnityEngine;

namespace RaldeFen.Variables
{
    [CreateAssetMenu(fileName = "SpriteVariable", menuName = "RaldeFen/Variables/Sprite Variable", order = 0)]
    public class SpriteVariable : Variable<Sprite>
    {
    }
}
