/*
 * Tags its GameObject with a SceneGroundType chosen in the Inspector and exposes it read-only
 * through GetGroundType, though the public field can still be set directly.
 */
using MyScripts.GameCore;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class GroundType : JokerBehaviour
    {
        // SERIALIZED 
        [Tooltip("Type of the ground to be checked by the character system.")]
        public SceneGroundType groundType;
    
    
        // COMPUTED PROPERTIES
        public SceneGroundType GetGroundType => this.groundType;
    
    }
}
