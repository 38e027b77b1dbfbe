/*
 * Each frame, it shows the background only when the EventSystem's selected object is under this
 * window, moved to that object's position. Disabling hides it, so it doesn't stay on screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace MyScripts.GameDesign.Ui
{
    /// <summary>
    /// While enabled (playing with a gamepad), shows a background behind the selected element of its window.
    /// </summary>
    public class UIBackgroundSelection : MonoBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("Background that moves behind the selected element.")]
        [SerializeField] private RectTransform _selectionBackground;

        private void Update()
        {
            var selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            // IsChildOf is also true for this window's own transform.
            var show = selected != null && selected.transform.IsChildOf(transform);
            _selectionBackground.gameObject.SetActive(show);
            if (show)
                _selectionBackground.position = selected.transform.position;
        }

        private void OnDisable()
        {
            _selectionBackground.gameObject.SetActive(false);
        }
    }
}
