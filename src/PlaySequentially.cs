/*
 * Plays layered clips in timed steps. Each part starts its clips together on parallel audio
 * sources, then waits the reference clip's length before the next part starts. Awake creates one
 * child AudioSource per layer, and Music sources track the global music volume through handlers
 * that OnDestroy removes. Playing becomes true in Play and turns false only after a pass ends with
 * loop false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaySequentially : MonoBehaviour
{
    public enum AudioType
    {
        Music,
        Fx
    }

    [Serializable]
    public class _InternalAudioPart
    {
        public List<AudioClip> audioClips;
    }

    public AudioClip reference = null;
    public bool loop;
    public AudioType audioType;
    public List<_InternalAudioPart> parts;

    private List<AudioSource> _sources;
    private readonly List<Action<float>> _volumeHandlers = new List<Action<float>>();

    private bool _playing = false;

    public bool Playing => _playing;

    public List<AudioSource> Sources => _sources;

    public void Awake()
    {
        var sourceCount = 0;
        foreach (var part in parts)
        {
            // The source count is the largest clip count of any part. Parts with 2 and 3 clips
            // give 3 sources, so clip i of every part has a source i.
            if (sourceCount < part.audioClips.Count) sourceCount = part.audioClips.Count;
        }

        _sources = new List<AudioSource>();
        for (var i = 0; i < sourceCount; i++)
        {
            var go = new GameObject("AudioSource");
            var source = go.AddComponent<AudioSource>();

            if (audioType == AudioType.Music)
            {
                source.volume = Volume.MusicVolume;
                // Music sources follow later volume changes until destroyed; Fx sources keep the
                // volume read here.
                Action<float> handler = value =>
                {
                    source.volume = value;
                };
                Volume.onMusicVolumeChanged += handler;
                _volumeHandlers.Add(handler);
            }
            else
            {
                source.volume = Volume.FXVolume;
            }

            _sources.Add(source);

            var tr = go.transform;
            // Parented under this object at its local origin, so the sources sit at its position.
            tr.SetParent(gameObject.transform);
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;
        }
    }

    public void OnDestroy()
    {
        foreach (var handler in _volumeHandlers) Volume.onMusicVolumeChanged -= handler;
    }

    public void Play()
    {
        _playing = true;
        StartCoroutine(PlayInternal());
    }

    private System.Collections.IEnumerator PlayInternal()
    {
        do
        {
            foreach (var part in parts)
            {
                // Clip i plays on source i. PlayOneShot lets a clip overlap one still sounding
                // from the previous step on the same source.
                for (var i = 0; i < part.audioClips.Count; i++)
                {
                    _sources[i].PlayOneShot(part.audioClips[i]);
                }
                // Each step lasts reference.length in unscaled seconds, so time scale changes
                // don't stretch it. reference has to be assigned for this to run.
                yield return new WaitForSecondsRealtime(reference.length);
            }
        } while (loop);

        _playing = false;
    }
}
