using UnityEngine;

namespace MyScripts.GameDesign.CameraSystem
{
    /// <summary>
    /// Main menu camera: shows the theme, or moves close to the character while it is being made or dressed.
    /// </summary>
    public class CameraForTheme : MonoBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("Where the camera shows the theme from.")]
        [SerializeField] private Transform _themeView;
        [Tooltip("Where the camera shows the character from.")]
        [SerializeField] private Transform _characterView;
        [SerializeField] private float _moveSpeed = 2f;

        public bool MoveToCharacter { get; set; }

        private void Update()
        {
            var view = MoveToCharacter ? _characterView : _themeView;
            var step = _moveSpeed * Time.deltaTime;
            transform.position = Vector3.Lerp(transform.position, view.position, step);
            transform.rotation = Quaternion.Slerp(transform.rotation, view.rotation, step);
        }
    }
}
