/*
 * Tracks one swipe at a time and reports its start, its moves and its end through three callbacks,
 * while summing the swipe's movement in inches so that IsSwipeValid can test it against a required
 * distance and direction. On touch input, only a touch that begins inside the touch area, not over
 * a UI element, and while no other finger is tracked starts a swipe. Consume marks the current
 * swipe as used, so it stays invalid until the next one begins.
 */
using System;
using UnityEngine;

public class SwipeGesture : InputGesture {

    private int _fingerId = -1;

    public struct SwipeData
    {
        public Vector3 Position;
        public Vector3 DeltaPosition;
    }

    public Action<SwipeData> OnSwipeBegin;
    public Action<SwipeData> OnSwipeMoved;
    public Action<SwipeData> OnSwipeEnd;

    private bool m_Consumed;
    private Vector3 m_LastMousePosition;
    private bool m_MouseDown;
    /// <summary>
    /// Pixels divided by Screen.dpi; reset to zero whenever a swipe begins.
    /// </summary>
    private Vector2 m_TotalSwipeDelta; // In inches

    private void UpdateTotalSwipeDelta(Vector2 deltaPosition)
    {
        m_TotalSwipeDelta += deltaPosition/Screen.dpi;
    }

    /// <summary>
    /// Each required delta is in inches and its sign sets the direction: 0 accepts any movement on
    /// that axis, 0.5 needs a total of at least 0.5, and -0.5 needs a total of at most -0.5. Both
    /// axes must pass.
    /// </summary>
    public bool IsSwipeValid(float aRequiredDeltaX, float aRequiredDeltaY)
    {

        if (m_Consumed)
        {
            return false;
        }

        bool isValidOnX = false;
        if (aRequiredDeltaX == 0 || ((aRequiredDeltaX > 0 && m_TotalSwipeDelta.x >= aRequiredDeltaX) ||
                                     (aRequiredDeltaX < 0 && m_TotalSwipeDelta.x <= aRequiredDeltaX)))
        {
            isValidOnX = true;
        }

        bool isValidOnY = false;
        if (aRequiredDeltaY == 0 || ((aRequiredDeltaY > 0 && m_TotalSwipeDelta.y >= aRequiredDeltaY) ||
                                     (aRequiredDeltaY < 0 && m_TotalSwipeDelta.y <= aRequiredDeltaY)))
        {
            isValidOnY = true;
        }

        return isValidOnX && isValidOnY;
    }

    public void Consume()
    {
        m_Consumed = true;
    }

    private void Update()
    {
        UpdateMobile();
    }

    private void UpdateEditor()
    {
        var mouseDown = Input.GetMouseButton(0);
        var mousePosition = Input.mousePosition;

        // Only the frame in which the button goes down can start a swipe.
        if (!m_MouseDown && mouseDown)
        {
            if (!IsPositionWithinTouchArea(mousePosition))
            {
                // Returning before m_MouseDown is updated leaves it false, so a held button that
                // later moves into the touch area starts a swipe there.
                return;
            }

            m_Consumed = false;
            m_TotalSwipeDelta = Vector2.zero;
            m_LastMousePosition = mousePosition;

            if (OnSwipeBegin != null)
            {
                OnSwipeBegin(CreateMouseSwipeData());
            }
        }
        else if (m_MouseDown)
        {
            if (!mouseDown)
            {
                if (OnSwipeEnd != null)
                {
                    OnSwipeEnd(CreateMouseSwipeData());
                }
            }
            else
            {
                if (OnSwipeMoved != null)
                {
                    // Handlers run before this frame's movement is added to the total, so
                    // IsSwipeValid called inside them sees only earlier frames.
                    OnSwipeMoved(CreateMouseSwipeData());
                }
                UpdateTotalSwipeDelta(mousePosition - m_LastMousePosition);
                m_LastMousePosition = mousePosition;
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
            var isOverGameObject = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    {                                              
                        // Touches that begin while a swipe is already tracked are ignored.
                        if (IsPositionWithinTouchArea(touch.position) && _fingerId == -1 && !isOverGameObject)
                        {
                            m_Consumed = false;
                            m_TotalSwipeDelta = Vector2.zero;

                            _fingerId = touch.fingerId;
                            if (OnSwipeBegin != null)
                            {
                                OnSwipeBegin(CreateTouchSwipeData(touch));
                            }
                        }
                        break;
                    }
                case TouchPhase.Moved:
                    {
                        if (touch.fingerId == _fingerId)
                        {
                            if (OnSwipeMoved != null)
                            {
                                OnSwipeMoved(CreateTouchSwipeData(touch));
                            }

                            // Same order as in the mouse path: OnSwipeMoved sees the total from
                            // before this move.
                            UpdateTotalSwipeDelta(touch.deltaPosition);
                        }
                        break;
                    }
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    {
                        if (touch.fingerId == _fingerId)
                        {
                            // A canceled touch ends the swipe too. Cleared before OnSwipeEnd, so a
                            // handler may start tracking again.
                            _fingerId = -1;

                            if (OnSwipeEnd != null)
                            {
                                OnSwipeEnd(CreateTouchSwipeData(touch));
                            }
                        }

                        break;
                    }
            }
        }
    }

    private SwipeData CreateTouchSwipeData(Touch touch)
    {
        return new SwipeData()
        {
            Position = touch.position,
            DeltaPosition = touch.deltaPosition
        };
    }

    /// <summary>
    /// On the begin frame m_LastMousePosition was just set, so DeltaPosition is zero; at the end it
    /// is the movement since the previous frame.
    /// </summary>
    private SwipeData CreateMouseSwipeData()
    {
        return new SwipeData()
        {
            Position = Input.mousePosition,
            DeltaPosition = Input.mousePosition - m_LastMousePosition
        };
    }
}
