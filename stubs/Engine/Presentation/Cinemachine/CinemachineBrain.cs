// Stand-in for Cinemachine.CinemachineBrain: records camera overrides as Cinemachine's brain keeps them; blends nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineBrain : MonoBehaviour
    {
        private class OverrideFrame
        {
            public int id;
            public ICinemachineCamera camA;
            public ICinemachineCamera camB;
            public float weightB;
        }

        private int nextOverrideId;
        private List<OverrideFrame> overrides = new List<OverrideFrame>();

        // The camera the latest override shows, for the host and tests to read.
        internal ICinemachineCamera OverrideCamera => overrides.Count == 0 ? null : overrides[overrides.Count - 1].camB;

        // A negative or unknown id starts a new override and returns its id; a known id updates that override.
        public int SetCameraOverride(int overrideId, ICinemachineCamera camA, ICinemachineCamera camB, float weightB, float deltaTime)
        {
            OverrideFrame frame = overrideId < 0 ? null : overrides.Find(f => f.id == overrideId);
            if (frame == null)
            {
                frame = new OverrideFrame { id = ++nextOverrideId };
                overrides.Add(frame);
            }
            frame.camA = camA;
            frame.camB = camB;
            frame.weightB = weightB;
            return frame.id;
        }
    }
}
