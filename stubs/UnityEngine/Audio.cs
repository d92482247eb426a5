// Stand-in for UnityEngine's AudioSource and AudioClip (Unity engine, not available here): plays nothing, keeps play state and logs what was played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Stand-in only: a named clip of the given length in seconds.
        public static AudioClip Create(string name, float length)
        {
            var clip = new AudioClip { length = length };
            clip.name = name;
            return clip;
        }
    }

    // Audio runs in real time, so play state follows Time.unscaledTime.
    public class AudioSource : Behaviour
    {
        // Stand-in only: the name of every clip started, in order (Play, PlayDelayed, PlayOneShot, PlayClipAtPoint).
        public static readonly List<string> Played = new List<string>();

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_Start;

        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Time.unscaledTime < m_Start + clip.length); }
        }

        private void OnEnable() { if (playOnAwake) Play(); }
        private void OnDisable() { Stop(); }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            m_Playing = true;
            m_Start = Time.unscaledTime + delay;
            Played.Add(clip.name);
        }

        public void Stop() { m_Playing = false; }

        public void PlayOneShot(AudioClip clip) { if (clip != null) Played.Add(clip.name); }

        // As Unity does: a temporary "One shot audio" object at the point plays the clip, then goes away.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length);
        }
    }
}
