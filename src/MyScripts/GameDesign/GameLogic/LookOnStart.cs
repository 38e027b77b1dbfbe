using MyScripts.GameDesign.CameraSystem;
using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// A prop's world UI: turns to face the game camera on start, and again when its prop was moved or turned.
    /// </summary>
    public class LookOnStart : MonoBehaviour
    {
        private void Start()
        {
            SetRotationToLook();
        }

        public void SetRotationToLook()
        {
            if (CameraController.Instance == null)
                return;

            transform.rotation = CameraController.Instance.GetMyCamera.transform.rotation;
        }
    }
}
