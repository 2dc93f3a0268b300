// Stand-in for the Unity engine: AnimationCurve evaluated as Unity documents it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    /// <summary>
    /// This struct holds only time, value and the two tangents; Unity's Keyframe also has weights
    /// and a weighted mode, so here every segment is a plain Hermite curve.
    /// </summary>
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> points = new List<Keyframe>();

        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => points.ToArray();
            set
            {
                points.Clear();
                if (value != null) points.AddRange(value);
                points.Sort((p, q) => p.time.CompareTo(q.time));
            }
        }

        public float Evaluate(float time)

        {
            int n = points.Count;
            if (n == 0) return 0f;
            if (n == 1) return points[0].value;
            float start = points[0].time, end = points[n - 1].time, span = end - start;
            if (time < start || time > end)
            {
                WrapMode mode = time < start ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop && span > 0f) time = start + Mathf.Repeat(time - start, span);
                else if (mode == WrapMode.PingPong && span > 0f) time = start + Mathf.PingPong(time - start, span);
                else return time < start ? points[0].value : points[n - 1].value;
            }
            int i = 0;
            while (i < n - 2 && time >= points[i + 1].time) i++;
            Keyframe k0 = points[i], k1 = points[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * k0.outTangent * dt
                 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
