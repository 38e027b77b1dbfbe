// Stand-in for Cinemachine's virtual cameras: each holds its priority (the live camera is the one with
// the highest); namespace Cinemachine.Utility is imported and unused.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        [SerializeField] private int m_Priority = 10;
        public int Priority { get => m_Priority; set => m_Priority = value; }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase { }
}

namespace Cinemachine.Utility
{
    internal static class CinemachineUtilityNamespace { }
}
