using UnityEngine;

namespace MyScripts.GameDesign.Ui
{
    /// <summary>
    /// Hint of the controls shown on consoles in place of the keyboard and gamepad key icons (see UiDisplayInputKey).
    /// </summary>
    public class ShowControlsInfo : MonoBehaviour
    {
    }
}
