/*
 * Forwards one inspector-set clip to AudioController at the global FX volume times a factor,
 * optionally whenever the object is enabled. Play drops the request when visibility is required
 * and the renderer is missing or not visible. It chooses a positional or non-positional call and
 * adds a priority when a calculator is assigned.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour
{
    [SerializeField]
    private string m_SoundId;

    [SerializeField]
    private AudioClip m_Clip;

    [SerializeField]
    private float m_LockDuration;

    [SerializeField]
    private float m_VolumeFactor = 1f;

    [SerializeField]
    private bool m_Is3D;

    [SerializeField]
    private bool m_PlayOnAwake;

    [SerializeField]
    private bool m_PlayIfVisible = true;

    [SerializeField]
    private Renderer m_Renderer;

    [SerializeField]
    private PriorityCalculator m_PriorityCalculator;

    private Transform m_Transform;

    private void Awake()
    {
        m_Transform = transform;

    }

    private void OnEnable()
    {
        if (m_PlayOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        // With m_PlayIfVisible on, an unassigned renderer counts as not visible, so nothing plays.
        if(m_PlayIfVisible && (m_Renderer == null || !m_Renderer.isVisible))
        {
            return;
        }

        if (m_Is3D)
        {
            if(m_PriorityCalculator != null)
            {
                float priority = m_PriorityCalculator.GetPriority();
                AudioController.instance.PlaySound(m_SoundId, m_Clip, m_Transform.position, Volume.FXVolume * m_VolumeFactor, m_LockDuration, priority);
            }
            else
            {
                // Without a calculator, AudioController's default priority of -1 applies.
                AudioController.instance.PlaySound(m_SoundId, m_Clip, m_Transform.position, Volume.FXVolume * m_VolumeFactor, m_LockDuration);
            }
        }
        else
        {
            AudioController.instance.PlaySound(m_SoundId, m_Clip, Volume.FXVolume * m_VolumeFactor, m_LockDuration);
        }
    }

    private void GetPriotity()
    {
    }
}
