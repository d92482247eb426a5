// Stand-in for UnityEngine's ParticleSystem (Unity engine, not available here): no particles, only play state and playback time.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Settable by the host; a system that does not loop stops playing once its time reaches duration.
        [SerializeField] private float m_Duration = 1f;
        public bool loop;
        [SerializeField] private float m_Speed = 1f;

        // Playback time is m_Time at Time.time m_Mark, plus game time since then times the speed while running.
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_Time, m_Mark;

        public float duration { get { return m_Duration; } set { m_Duration = value; } }
        [field: NonSerialized] public bool isPaused { get; private set; }
        public bool isPlaying { get { return m_Playing && !isPaused && (loop || time < m_Duration); } }
        public float playbackSpeed { get { return m_Speed; } set { time = time; m_Speed = value; } }

        public float time
        {
            get { return m_Playing && !isPaused ? m_Time + (Time.time - m_Mark) * m_Speed : m_Time; }
            set { m_Time = value; m_Mark = Time.time; }
        }

        // Restarts from zero unless playing or paused, where it goes on.
        public void Play()
        {
            time = !isPlaying && !isPaused ? 0f : time;
            m_Playing = true;
            isPaused = false;
        }

        public void Stop() { time = time; m_Playing = false; isPaused = false; }
        public void Clear() { }

        // Advances by t seconds and leaves the system paused, as Unity's Simulate does.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            float from = restart ? 0f : time;
            m_Playing = true;
            isPaused = true;
            time = from + t;
        }
    }
}
