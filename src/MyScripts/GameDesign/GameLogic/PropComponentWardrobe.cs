/*
 * Adds a prop behaviour whose Start method is empty.
 */
using UnityEngine;
namespace MyScripts.GameDesign.GameLogic
{
    public class PropComponentWardrobe : GameCore.JokerBehaviour
    {
        private void Start()
        {
        }
    }
}
