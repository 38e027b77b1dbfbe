/*
 * Flips a CanvasGroup's alpha: exactly 0 becomes 1, and anything else becomes 0.
 */
using UnityEngine;

namespace RaldeFen.UI
{
    public class CanvasGroupToggle : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;

        public void Toggle()
        {
            CanvasGroup.alpha = CanvasGroup.alpha == 0 ? 1 : 0;
        }
    }
}
