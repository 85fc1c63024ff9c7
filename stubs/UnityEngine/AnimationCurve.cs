// Stand-in for the engine's keyframed curves (AnimationCurve, Keyframe, WrapMode).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public enum WeightedMode { None = 0, In = 1, Out = 2, Both = 3 }

    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
            inWeight = outWeight = 1f / 3f; weightedMode = WeightedMode.None;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public float inWeight { get; set; }
        public float outWeight { get; set; }
        public WeightedMode weightedMode { get; set; }
    }

    // Keys kept in time order; between two keys the value follows the cubic Hermite spline given by
    // the keys' values and tangents (weights are not applied).
    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> list = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
        public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

        public Keyframe[] keys
        {
            get => list.ToArray();
            set
            {
                list.Clear();
                if (value != null) list.AddRange(value);
                list.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => list.Count;
        public Keyframe this[int index] => list[index];

        // Index of the new key, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < list.Count && list[i].time < key.time) i++;
            if (i < list.Count && list[i].time == key.time) return -1;
            list.Insert(i, key);
            return i;
        }

        // Sets both tangents of the key to a blend of the slopes to its neighbours; weight -1..1
        // leans towards the incoming (-1) or outgoing (1) slope, 0 averages them.
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= list.Count || list.Count < 2) return;
            var k = list[index];
            float? slopeIn = null, slopeOut = null;
            if (index > 0) slopeIn = Slope(list[index - 1], k);
            if (index < list.Count - 1) slopeOut = Slope(k, list[index + 1]);
            float w = Mathf.Clamp(weight, -1f, 1f);
            float t = slopeIn.HasValue && slopeOut.HasValue
                ? ((1f - w) * slopeIn.Value + (1f + w) * slopeOut.Value) * 0.5f
                : slopeIn ?? slopeOut.Value;
            k.inTangent = k.outTangent = t;
            list[index] = k;
        }

        static float Slope(Keyframe a, Keyframe b) => b.time != a.time ? (b.value - a.value) / (b.time - a.time) : 0f;

        public float Evaluate(float time)
        {
            int n = list.Count;
            if (n == 0) return 0f;
            if (n == 1) return list[0].value;
            float start = list[0].time, end = list[n - 1].time, span = end - start;
            if (time < start) time = Wrap(time, preWrapMode, start, span);
            else if (time > end) time = Wrap(time, postWrapMode, start, span);
            if (time <= start) return list[0].value;
            if (time >= end) return list[n - 1].value;

            int i = 1;
            while (list[i].time < time) i++;
            return Hermite(list[i - 1], list[i], time);
        }

        static float Wrap(float time, WrapMode mode, float start, float span)
        {
            if (span <= 0f) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
            return time;
        }

        static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
