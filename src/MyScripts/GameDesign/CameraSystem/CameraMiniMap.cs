using UnityEngine;

namespace MyScripts.GameDesign.CameraSystem
{
    /// <summary>
    /// Mini map camera: stays above its target at its own height.
    /// </summary>
    public class CameraMiniMap : MonoBehaviour
    {
        private Transform _target;

        public void SetTarget(Transform target)
        {
            _target = target;
        }

        private void LateUpdate()
        {
            if (_target == null)
                return;

            var targetPos = _target.position;
            transform.position = new Vector3(targetPos.x, transform.position.y, targetPos.z);
        }
    }
}
