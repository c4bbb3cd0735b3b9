// Stand-in for Cinemachine: virtual cameras, mixing camera, framing transposer, confiner and brain keep their
// fields; nothing is rendered. A camera's body component sits on the camera's own object.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int Priority = 10;
        public Transform Follow;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens;
        /// <summary>
        /// Looks on the camera's own object; real Cinemachine keeps these on a hidden child.
        /// </summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase { return GetComponent<T>(); }
    }

    public class CinemachineMixingCamera : CinemachineVirtualCameraBase
    {
        public float m_Weight0 = 0.5f;
        public float m_Weight1 = 0.5f;
    }

    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_ScreenX = 0.5f;
        public float m_ScreenY = 0.5f;
        public float m_BiasX;
        public float m_BiasY;
        public float m_DeadZoneWidth;
        public float m_DeadZoneHeight;
    }

    public class CinemachineConfiner : MonoBehaviour
    {
        public Collider2D m_BoundingShape2D;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public bool m_IgnoreTimeScale;
    }
}
