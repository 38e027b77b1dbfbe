using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
    /// <summary>
    /// Keeps its object turning while enabled (a sprinkler head).
    /// </summary>
    public class RotateTarget : MonoBehaviour
    {
        [Tooltip("Degrees per second around each local axis.")]
        [SerializeField] private Vector3 _rotationSpeed = new Vector3(0f, 90f, 0f);

        private void Update()
        {
            transform.Rotate(_rotationSpeed * Time.deltaTime);
        }
    }
}
