// Stand-in for Cinemachine pipeline components (CinemachineComponentBase, CinemachinePOV) and AxisState: they keep
// the axis values scripts write; nothing aims a camera.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct AxisState
    {
        public float Value;
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachinePOV : CinemachineComponentBase
    {
        public AxisState m_VerticalAxis;
        public AxisState m_HorizontalAxis;
    }
}
