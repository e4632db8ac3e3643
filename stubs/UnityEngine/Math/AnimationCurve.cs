// Stand-in for UnityEngine.AnimationCurve: Hermite interpolation over keys with tangents, as Unity evaluates it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve() { }

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }
        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (m_Keys[i].time == key.time) return -1;
            }
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time) index++;
            m_Keys.Insert(index, key);
            return index;
        }

        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0) SmoothTangents(index, 0f);
            return index;
        }

        public void SmoothTangents(int index, float weight)
        {
            Keyframe key = m_Keys[index];
            float tangent = 0f;
            if (index > 0 && index < m_Keys.Count - 1)
            {
                Keyframe prev = m_Keys[index - 1], next = m_Keys[index + 1];
                tangent = (next.value - prev.value) / (next.time - prev.time);
            }
            else if (m_Keys.Count > 1)
            {
                Keyframe other = m_Keys[index == 0 ? 1 : index - 1];
                tangent = (other.value - key.value) / (other.time - key.time);
            }
            key.inTangent = key.outTangent = tangent;
            m_Keys[index] = key;
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0) return 0f;
            if (count == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[count - 1].time;
            if (time < start) time = Wrap(time, start, end, preWrapMode);
            else if (time > end) time = Wrap(time, start, end, postWrapMode);
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[count - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }

        private static float Wrap(float time, float start, float end, WrapMode mode)
        {
            float len = end - start;
            if (len <= 0f) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, len);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, len);
            return Mathf.Clamp(time, start, end);
        }
    }
}
