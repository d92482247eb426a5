/*
 * Turns one tracked touch into begin, tap and end callbacks, and exposes the press state, the
 * start time and the positions. A touch starts only inside the touch area, while no finger is
 * tracked, and, unless m_BypassUi is set, not over a UI element. On release, OnTap fires first if
 * the press was short and still enough, then Pressed is cleared and OnTouchEnd fires; a canceled
 * touch only clears the press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class TapGesture : InputGesture
{
    [Header("Tap Gesture config")]
    [SerializeField]
    private float m_MaxTapDuration;
    public Action<TapData> OnTouchBegin;
    public Action<TapData> OnTap;
    public Action<TapData> OnTouchEnd;

    private bool m_Pressed;
    private float m_StartPressTime;

    // Mouse editor support
    private bool m_MouseDown;
    private Vector2 m_TapPosition;
    private Vector2 m_StartTapPosition;

    [Header("Cancel Gesture config")]
    [SerializeField]
    private float m_CancelDeltaMagnitude = 1f;

    private int _fingerId = -1;

    public bool Pressed
    {
        get { return m_Pressed; }
    }

    public float PressDuration
    {
        get { return Time.realtimeSinceStartup - m_StartPressTime; }
    }

    public float StartPressTime
    {
        get { return m_StartPressTime; }
    }

    public Vector2 TapPosition
    {
        get { return m_TapPosition; }
    }

    public Vector2 PressedPosition
    {
        get { return m_StartTapPosition; }
    }

    /// <summary>
    /// Example with a 0.3 s limit and a cancel delta of 1: a release 0.2 s later and 0.5 pixel away
    /// is a tap, but one 2 pixels away or 0.4 s later is not. A release in the same frame as the
    /// press has a time of 0 and is rejected.
    /// </summary>
    private bool IsTapValid()
    {
        var deltaTouch = m_TapPosition - m_StartTapPosition;
        var delta = deltaTouch.magnitude;
        var time = Time.unscaledTime - m_StartPressTime;

        if (time > 0f && time <= m_MaxTapDuration && delta < m_CancelDeltaMagnitude)
        {
            return true;
        }

        return false;
    }

    private void Update()
    {
        UpdateMobile();
    }

    private void UpdateEditor()
    {
        var mouseDown = Input.GetMouseButton(0);
        var mousePosition = Input.mousePosition;

        // The UI check skips the whole frame, including the m_MouseDown update at the end.
        if (!m_BypassUi && EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        if (!m_MouseDown && mouseDown)
        {
            if (!IsPositionWithinTouchArea(mousePosition))
            {
                return;
            }

            m_Pressed = true;
            m_StartPressTime = Time.unscaledTime;
            m_StartTapPosition = mousePosition;
            m_TapPosition = mousePosition;

            if(OnTouchBegin != null)
            {
                OnTouchBegin(CreateMouseTapData());
            }
        }
        else if (m_MouseDown && !mouseDown)
        {
            m_TapPosition = mousePosition;
            // OnTap runs while Pressed is still true; OnTouchEnd runs after it is cleared.
            if (IsTapValid() && OnTap != null)
            {
                OnTap(CreateMouseTapData());
            }                
            m_Pressed = false;

            if(OnTouchEnd != null)
            {
                OnTouchEnd(CreateMouseTapData());
            }
        }

        m_MouseDown = mouseDown;
    }

    private void UpdateMobile()
    {
        if (Input.touchCount == 0)
        {
            return;
        }

        var touchCount = Input.touchCount;
        for (int i = 0; i < touchCount; ++i)
        {
            var touch = Input.GetTouch(i);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    {
                        var isTouchWithinTouchArea = IsPositionWithinTouchArea(touch.position);
                        if (isTouchWithinTouchArea && _fingerId == -1)
                        {
                            if (!m_BypassUi && EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                            {
                                // This break only leaves the switch, so the loop goes on to the
                                // next touch.
                                break;
                            }

                            m_Pressed = true;
                            m_StartPressTime = Time.unscaledTime;
                            // m_TapPosition keeps the previous release position until this touch
                            // ends.
                            m_StartTapPosition = touch.position;
                            _fingerId = touch.fingerId;

                            if(OnTouchBegin != null)
                            {
                                OnTouchBegin(CreateTouchTapData(touch));
                            }
                        }
                        break;
                    }
                case TouchPhase.Ended:
                    {
                        // Moved phases are ignored, so movement is judged from start and end only.
                        if (touch.fingerId == _fingerId)
                        {                            
                            _fingerId = -1;
                            m_TapPosition = touch.position;
                            if (IsTapValid() && OnTap != null)
                            {
                                OnTap(CreateTouchTapData(touch));
                            }

                            m_Pressed = false;

                            if (OnTouchEnd != null)
                            {
                                OnTouchEnd(CreateTouchTapData(touch));
                            }
                        }

                        break;
                    }
                case TouchPhase.Canceled:
                    {
                        // A canceled touch is no tap: the press is only released.
                        if (touch.fingerId == _fingerId)
                        {
                            _fingerId = -1;
                            m_Pressed = false;
                        }
                        break;
                    }
            }
        }
    }

    private TapData CreateTouchTapData(Touch touch)
    {
        // The Vector2 touch position is widened to a Vector3 with a z of 0.
        return new TapData()
        {
            Position = touch.position
        };
    }

    private TapData CreateMouseTapData()
    {
        return new TapData()
        {
            Position = Input.mousePosition
        };
    }

    public struct TapData
    {
        public Vector3 Position;        
    }
}
