/*
 * Relays two public parameterless calls to the serialized StaffController, switching its broom
 * graphic on or off through BroomToggle.
 */
using UnityEngine;

namespace MyScripts.GameDesign.StaffSystem
{
    public class StaffAnimationHelper : MonoBehaviour
    {
        [SerializeField]
        private StaffController _staffController;

        public void ShowItemGraphic()
        {
            _staffController.BroomToggle(true);
        }

        public void HideItemGraphic()
        {
            _staffController.BroomToggle(false);
        }
    }
}
