/*
 * A yaw and pitch pair; IsNonZero ignores magnitudes up to 0.01, so 0.005 counts as zero.
 */
using System;

namespace Scope {
    public class InitPoseAdjustment {
        const float EPS = 0.01f; 
        
        public float Yaw { get; set; }
        public float Pitch { get; set; }

        public bool IsNonZero => Math.Abs(Yaw) > EPS || Math.Abs(Pitch) > EPS;
    }
}
