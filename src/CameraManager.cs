/*
 * Singleton exposing the gameplay camera's transform and its CameraFollow, filling either from the
 * scene when the inspector left it empty.
 */
using UnityEngine;

/// <summary>
/// The gameplay camera and its follow.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
    [SerializeField]
    private Camera m_Camera;

    [SerializeField]
    private CameraFollow m_CameraFollow;

    public bool IsCinematicMode { get; set; }

    public Transform Transform
    {
        get
        {
            if (m_Camera == null)
            {
                m_Camera = Camera.main;
            }
            // Camera.main is retried on each read until one is found; with no camera at all this
            // returns the manager's own transform, never null.
            return m_Camera != null ? m_Camera.transform : transform;
        }
    }

    public CameraFollow CameraFollow
    {
        get { return m_CameraFollow; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (m_CameraFollow == null)
        {
            m_CameraFollow = GetComponentInChildren<CameraFollow>();
        }
    }
}
