/*
 * Collects sound requests by id during a frame and plays each id once in Update, then blocks that
 * id for a lock period. PlaySound fills m_SoundsToPlay, Update drains it through
 * PlaySoundInternal, which adds the id to m_PlayingSounds and starts a coroutine that removes it
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : Singleton<AudioController>
{
    struct SoundInfo
    {
        public string SoundId;
        public float Priority;
        public AudioClip Clip;
        public Vector3 Position;
        public float Volume;
        public float LockDuration;
    }

    private Transform m_Transform;
    /// <summary>
    /// Ids still locked after playing; PlaySound drops requests for them until ReleaseClipId
    /// removes them.
    /// </summary>
    private List<string> m_PlayingSounds = new List<string>();
    /// <summary>
    /// Requests waiting for the next Update, at most one per id.
    /// </summary>
    private Dictionary<string, SoundInfo> m_SoundsToPlay = new Dictionary<string, SoundInfo>();

    protected override void Awake()
    {
        base.Awake();

        m_Transform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (var soundInfo in m_SoundsToPlay)
        {
            PlaySoundInternal(soundInfo.Value);
        }
        m_SoundsToPlay.Clear();
    }

    /// <summary>
    /// Non-positional overload: places the sound at the controller's own position.
    /// </summary>
    public void PlaySound(string aSoundId, AudioClip aClip, float aVolume = 1f, float aLockSoundIdDuration = -1f, float aPriority = -1f)
    {
        PlaySound(aSoundId, aClip, m_Transform.position, aVolume, aLockSoundIdDuration, aPriority);
    }

    public void PlaySound(string aSoundId, AudioClip aClip, Vector3 aPosition, float aVolume = 1f, float aLockSoundIdDuration = -1f, float aPriority = -1f)
    {
        if (m_PlayingSounds.Contains(aSoundId)) return;
        if (m_SoundsToPlay.ContainsKey(aSoundId))
        {
            SoundInfo info = m_SoundsToPlay[aSoundId];
            // A lower value wins. With pending priority -1, a new request with 0 is ignored, and
            // one with -2 replaces volume, position and priority. Clip and lock duration stay from
            // the first request.
            if (aPriority < info.Priority)
            {
                info.Volume = aVolume;
                info.Position = aPosition;
                info.Priority = aPriority;
                m_SoundsToPlay[aSoundId] = info;
            }
        }
        else
        {
            SoundInfo info = new SoundInfo();
            info.SoundId = aSoundId;
            info.Clip = aClip;
            info.Position = aPosition;
            info.Volume = aVolume;
            info.Priority = aPriority;
            info.LockDuration = aLockSoundIdDuration;

            m_SoundsToPlay.Add(aSoundId, info);
        }
    }

    private void PlaySoundInternal(SoundInfo aSoundInfo)
    {
        Vector3 position = aSoundInfo.Position;
        // Only x comes from the requested position; y and z are taken from the controller.
        position.z = m_Transform.position.z;
        position.y = m_Transform.position.y;

        AudioSource.PlayClipAtPoint(aSoundInfo.Clip, position, aSoundInfo.Volume);

        // A negative lock means the clip's length: a 1.5 s clip with the default -1 locks its id
        // for 1.5 s. A lock of 0 plays the sound without locking the id.
        float lockDuration = aSoundInfo.LockDuration >= 0f ? aSoundInfo.LockDuration : aSoundInfo.Clip.length;
        if (lockDuration > 0)
        {
            m_PlayingSounds.Add(aSoundInfo.SoundId);
            StartCoroutine(ReleaseClipId(aSoundInfo.SoundId, lockDuration));
        }
    }

    private IEnumerator ReleaseClipId(string aSoundId, float aDuration)
    {
        yield return new WaitForSeconds(aDuration);
        m_PlayingSounds.Remove(aSoundId);
    }
}
