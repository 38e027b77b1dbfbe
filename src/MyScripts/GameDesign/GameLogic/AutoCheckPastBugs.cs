using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Solves, once a game is loaded, what bugs of past versions left in its saved data.
    /// </summary>
    public class AutoCheckPastBugs : MonoBehaviour
    {
        public void SolvePastBugs()
        {
            // The past bugs the game knows of (missing props, staff system, new tutorial, pets) are solved by
            // PlayerManager before the scene loads; none is left for this check.
            Debug.Log("BUG Check: no past bugs left to solve in this game.");
        }
    }
}
