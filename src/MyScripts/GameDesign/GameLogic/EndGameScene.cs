/*
 * Component whose only method, Start, is empty, so it adds no behavior.
 */
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    public class EndGameScene : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
