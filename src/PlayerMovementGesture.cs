/*
 * Turns a single tracked touch inside the gesture's touch area into a press flag and a pressed
 * screen position, and feeds the vertical virtual axis of the cross-platform input manager from
 * that position. Each frame, Update first reads the touches and then converts the latest pressed
 * position to an axis value. The axes are looked up by name on enable and created only when
 * missing, so components using the same names share one axis.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerMovementGesture : InputGesture
{
    /// <summary>
    /// Every instance writes this and it is read through the static Pressed, so the instance that
    /// updates last in a frame decides its value.
    /// </summary>
    private static bool s_Pressed = false;
    private CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis;
    private CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;

    /// <summary>
    /// -1 means no finger is tracked; otherwise it holds the id of the touch that started the
    /// press.
    /// </summary>
    private int _fingerId = -1;
    [Space(10)]
    public string horizontalAxisName = "Horizontal";
    public string verticalAxisName = "Vertical";

    private Vector2 m_PressedPosition = Vector2.zero;

    public static bool Pressed
    {
        get { return s_Pressed; }
    }

    public Vector2 PressedPosition
    {
        get { return m_PressedPosition; }
    }

    private void OnEnable()
    {
        CreateVirtualAxes();
    }

    private void CreateVirtualAxes()
    {
        // set up the joystick's virtual axes.
        if (!CrossPlatformInputManager.AxisExists(horizontalAxisName))
        {
            m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
        }
        else
        {
            m_HorizontalVirtualAxis = CrossPlatformInputManager.VirtualAxisReference(horizontalAxisName);
        }

        if (!CrossPlatformInputManager.AxisExists(verticalAxisName))
        {
            m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
        }
        else
        {
            m_VerticalVirtualAxis = CrossPlatformInputManager.VirtualAxisReference(verticalAxisName);
        }
    }

    public void UpdateVirtualAxes()
    {
        var ratioY = 0f;

        // A y of exactly 0, including the initial Vector2.zero before any press, gives 0 instead
        // of -1.
        if (m_PressedPosition.y != 0f)
        { 
           // Maps y from 0..Screen.height to -1..1: with a height of 1920, a y of 1440 gives 0.75
           // here and then 0.5.
           ratioY = m_PressedPosition.y / Screen.height;
           ratioY = ratioY * 2 - 1;                      
        }

        m_VerticalVirtualAxis.Update(ratioY);
    }
	
	void Update ()
    {
        // Touches are read first, so the axis uses this frame's position.
        UpdateMobile();

        UpdateVirtualAxes();
	}

    /// <summary>
    /// Mouse counterpart: while the left button is held inside the touch area, the press is on and
    /// follows the cursor; a held button outside the area leaves both values as they were.
    /// </summary>
    private void UpdateEditor()
    {
        var mouseDown = Input.GetMouseButton(0);
        var mousePosition = Input.mousePosition;

        if (mouseDown)
        {
            if (!IsPositionWithinTouchArea(mousePosition))
            {
                return;
            }

            s_Pressed = true;
            m_PressedPosition = mousePosition;
        }
        else
        {
            s_Pressed = false;
        }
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
                        // A touch that starts outside the area, or while another finger is already
                        // tracked, is ignored for its whole life.
                        if (isTouchWithinTouchArea && _fingerId == -1)
                        {
                            s_Pressed = true;
                            m_PressedPosition = touch.position;
                            _fingerId = touch.fingerId;
                        }
                        break;
                    }
                case TouchPhase.Moved:
                    {
                        if (touch.fingerId == _fingerId)
                        {
                            m_PressedPosition = touch.position;
                        }
                        break;
                    }
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    {
                        if (touch.fingerId == _fingerId)
                        {
                            // A canceled touch ends the press as a lifted finger does.
                            _fingerId = -1;
                            s_Pressed = false;
                        }
                        break;
                    }
            }
        }
    }
}
