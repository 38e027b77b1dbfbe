using UnityEngine;

namespace MyScripts.GameDesign.Creatures
{
    /// <summary>
    /// Raises its object to a flying height, or brings it back down to the ground (a bird's body).
    /// </summary>
    public class MoveToHeight : MonoBehaviour
    {
        [Header("======== SETUP")]
        [Tooltip("Local height to reach while moving up.")]
        [SerializeField] private float _height = 4f;
        [SerializeField] private float _speed = 2f;

        private bool _moveUp;
        private bool _pendingToggle;

        private void Update()
        {
            var localPos = transform.localPosition;
            localPos.y = Mathf.MoveTowards(localPos.y, _moveUp ? _height : 0f, _speed * Time.deltaTime);
            transform.localPosition = localPos;
        }

        /// <summary>
        /// Starts moving up (true) or down to the ground (false).
        /// </summary>
        public void MoveToggle(bool toggle)
        {
            CancelInvoke(nameof(ApplyPendingToggle));
            _moveUp = toggle;
        }

        /// <summary>
        /// Same as MoveToggle, after some seconds.
        /// </summary>
        public void MoveToggleTimed(bool toggle, float timer)
        {
            CancelInvoke(nameof(ApplyPendingToggle));
            _pendingToggle = toggle;
            Invoke(nameof(ApplyPendingToggle), timer);
        }

        private void ApplyPendingToggle()
        {
            _moveUp = _pendingToggle;
        }
    }
}
