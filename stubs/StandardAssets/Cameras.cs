// Stand-in for Unity Standard Assets' camera rig (UnityStandardAssets.Cameras): keeps target, look angle and wall-clip distance; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour
    {
        public float m_LookAngle;

        public Transform Target { get; private set; }

        public void SetTarget(Transform newTransform)
        {
            Target = newTransform;
        }
    }

    public class ProtectCameraFromWallClip : MonoBehaviour
    {
        public float closestDistance = 0.5f;
    }
}
