// Stand-in for UnityEngine's Animator, legacy Animation and AnimationClip (Unity engine, not available here): bool and trigger parameters are kept, no state machine runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { UnscaledTime }

    public class AnimationClip : Object
    {
        // Settable so the host can give placeholder clips a length.
        public float length { get; set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();

        public AnimatorUpdateMode updateMode;
        public bool isInitialized { get { return true; } }

        // FNV-1a over the characters: the same name always gives the same hash.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        // Nothing reads states or float parameters back, so they are not kept.
        public void Play(string stateName) { }

        // A trigger is a bool that stays set until reset (no state machine consumes it), so GetBool reads it.
        public void SetTrigger(string name) { m_Bools[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { m_Bools[StringToHash(name)] = false; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }

        public void SetFloat(string name, float value) { }
    }

    // Legacy animation: playing lasts the clip's length in game time.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [System.NonSerialized] private float m_EndTime = float.NegativeInfinity;

        public bool isPlaying { get { return Time.time < m_EndTime; } }

        public bool Play()
        {
            if (clip == null) return false;
            m_EndTime = Time.time + clip.length;
            return true;
        }
    }
}
