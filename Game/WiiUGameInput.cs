/*
 * Implements the IGameInput queries using the arrow keys, Escape, a joystick pause button and two
 * vertical axes. Flipper queries combine the left and right arrow keys with per-flipper flag
 * fields. The plunger reads the down arrow or a single vertical stick pulled below zero, and pause
 * reads Escape or the joystick button. UpdateInput turns held flippers into a smoothed horizontal
 * float axis while TapToFly is on. UpdateAxis stores the stronger vertical axis in
 * currentVertical, which the plunger down and up checks compare against to spot a change.
 */
using UnityEngine;

public class WiiUGameInput : IGameInput
{
    private const float _accMinValue = 0.005f; 
    private float LAST_PAD_ANGLE = 0f;
    
    /// <summary>
    /// Smoothed value returned by floatAxis; only its x component is changed here.
    /// </summary>
    private Vector3 _floatAxis = Vector3.zero;
    /// <summary>
    /// Target that UpdateInput picks each frame and _floatAxis eases toward.
    /// </summary>
    private Vector3 _targetFloatAxis = Vector3.zero;
    /// <summary>
    /// SmoothDamp's velocity state; it must persist between frames for the easing to stay
    /// continuous.
    /// </summary>
    private Vector3 SmoothDampCurrentVelocity = Vector3.zero;
    
    private KeyCode JoystickLeftFlipperKeycode = KeyCode.Joystick1Button4;
    private KeyCode JoystickRightFlipperKeycode = KeyCode.Joystick1Button5;
    /// <summary>
    /// Checked alongside Escape in PauseDown and PauseUp.
    /// </summary>
    private KeyCode JoystickPauseKeycode = KeyCode.Joystick1Button7;
    
    /// <summary>
    /// The Down, Hold and Up flags are ORed with the arrow-key checks in the flipper queries, so
    /// either source counts.
    /// </summary>
    private bool leftFlipperDown = false;
    private bool rightFlipperDown = false;

    private bool leftFlipperHold = false;
    private bool rightFlipperHold = false;

    private bool leftFlipperUp = false;
    private bool rightFlipperUp = false;

    private bool tapToFly = false;
    private bool tapToFlyInit = false;

    private bool dpadUPDown = false;
    private bool dpadDownDown = false;
    private bool dpadLeftDown = false;
    private bool dpadRightDown = false;

    private bool LDown = false;
    private bool ZLDown = false;
    private bool RDown = false;
    private bool ZRDown = false;
    
    public WiiUGameInput()
        : base()
    {

    }

    public void UpdateController()
    {

    }

    protected override void UpdateInput()
    {
        //================================================
        // Tap to fly
        if (TapToFly)
        {
            if (Input.GetKey(KeyCode.LeftArrow) || leftFlipperHold)
            {
                // Holding both sides fails both inner checks and falls through to the neutral
                // easing below.
                if (!Input.GetKey(KeyCode.RightArrow) && !rightFlipperHold)
                {
                    // Left uses this fixed value, while right uses tiltPressAxisStrength from the
                    // base class.
                    _targetFloatAxis.x = -0.92f;
                    // SmoothDamp steps by Time.deltaTime, so the two consecutive calls advance the
                    // easing by two frame steps each update.
                    _floatAxis = Vector3.SmoothDamp(_floatAxis, _targetFloatAxis, ref SmoothDampCurrentVelocity, tiltPressDampTime);
                    _floatAxis = Vector3.SmoothDamp(_floatAxis, _targetFloatAxis, ref SmoothDampCurrentVelocity, tiltPressDampTime);
                    // Returning skips the neutral easing at the end of the block.
                    return;
                }
            }

            if (Input.GetKey(KeyCode.RightArrow)|| rightFlipperHold)
            {
                if (!Input.GetKey(KeyCode.LeftArrow) && !leftFlipperHold)
                {
                    _targetFloatAxis.x = tiltPressAxisStrength;
                    _floatAxis = Vector3.SmoothDamp(_floatAxis, _targetFloatAxis, ref SmoothDampCurrentVelocity, tiltPressDampTime);
                    _floatAxis = Vector3.SmoothDamp(_floatAxis, _targetFloatAxis, ref SmoothDampCurrentVelocity, tiltPressDampTime);
                    return;
                }
            }
            
            // With neither side held, or both, the axis eases back to zero.
            _targetFloatAxis.x = 0;
            _floatAxis = Vector3.SmoothDamp(_floatAxis, _targetFloatAxis, ref SmoothDampCurrentVelocity, tiltPressDampTime);
            _floatAxis = Vector3.SmoothDamp(_floatAxis, _targetFloatAxis, ref SmoothDampCurrentVelocity, tiltPressDampTime);
        }
        else
        {
        }
    }

    /// <summary>
    /// Tells the base class that keyboard input is not in use for this platform.
    /// </summary>
    protected override bool isKeyboardUsed()
    {
        return false;
    }

    protected override bool flipperLeftDown()
    {
        return Input.GetKeyDown(KeyCode.LeftArrow)|| leftFlipperDown;
    }

    protected override bool flipperLeft()
    {
        return Input.GetKey(KeyCode.LeftArrow) || leftFlipperHold;
    }

    protected override bool flipperLeftUp()
    {
        return Input.GetKeyUp(KeyCode.LeftArrow) || leftFlipperUp;
    }

    protected override bool flipperRightDown()
    {
        return Input.GetKeyDown(KeyCode.RightArrow) || rightFlipperDown;
    }

    protected override bool flipperRight()
    {
        return Input.GetKey(KeyCode.RightArrow) || rightFlipperHold;
    }

    protected override bool flipperRightUp()
    {
        return Input.GetKeyUp(KeyCode.RightArrow) || rightFlipperUp;
    }

    protected override bool PauseDown()
    {
        return Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(JoystickPauseKeycode);
    }

    protected override bool PauseUp()
    {
        return Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(JoystickPauseKeycode);
    }

    /// <summary>
    /// Escape triggers both quit and pause, since PauseDown reads it too.
    /// </summary>
    protected override bool QuitDown()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }

    protected override bool QuitUp()
    {
        return Input.GetKeyUp(KeyCode.Escape);
    }

    /// <summary>
    /// The submit and back queries report false unconditionally for this input.
    /// </summary>
    protected override bool submitButtonDown()
    {
        return false;
    }

    protected override bool submitButtonUp()
    {
        return false;
    }

    protected override bool backButtonDown()
    {
        return false;
    }

    protected override bool backButtonUp()
    {
        return false;
    }

    /// <summary>
    /// A new press needs the stored currentVertical to be zero or above, with one stick now below
    /// zero and the other exactly at zero. For example Vertical -0.5, VerticalRight 0 and stored 0
    /// returns true. Both sticks negative returns false, unless the down arrow is pressed.
    /// </summary>
    protected override bool PlungerDown()
    {
        bool returnValue = false;

        float myVertical = Input.GetAxis("Vertical");
        float myVertical2 = Input.GetAxis("VerticalRight");
        float min = Mathf.Min(myVertical, myVertical2);

        returnValue = Input.GetKeyDown(KeyCode.DownArrow) || (this.currentVertical >= 0 && min < 0 && ((myVertical < 0 && myVertical2 == 0) || (myVertical == 0 && myVertical2 < 0)));

        return returnValue;
    }
    
	/// <summary>
	/// Mirror of PlungerDown. The stored value must be negative, with one axis now at zero or above
	/// and the other exactly at zero. Vertical 0 with VerticalRight 0 returns true, while Vertical
	/// 0.2 with VerticalRight -0.4 returns false.
	/// </summary>
	protected override bool PlungerUp()
    {
        bool returnValue = false;

        float myVertical = Input.GetAxis("Vertical");
        float myVertical2 = Input.GetAxis("VerticalRight");
        float max = Mathf.Max(myVertical, myVertical2);

        returnValue = Input.GetKeyUp(KeyCode.DownArrow) || (this.currentVertical < 0 && max >= 0 && ((myVertical >= 0 && myVertical2 == 0) || (myVertical == 0 && myVertical2 >= 0)));

        return returnValue;
    }

    /// <summary>
    /// The same single-stick test as PlungerDown without the stored-value check, so it stays true
    /// every frame the pull is held.
    /// </summary>
    protected override bool Plunger()
    {
        float myVertical = Input.GetAxis("Vertical");
        float myVertical2 = Input.GetAxis("VerticalRight");
        float min = Mathf.Min(myVertical, myVertical2);

        return Input.GetKey(KeyCode.DownArrow) || (min < 0 && ((myVertical < 0 && myVertical2 == 0) || (myVertical == 0 && myVertical2 < 0)));
    }

    /// <summary>
    /// The value is as smoothed by the most recent UpdateInput.
    /// </summary>
    protected override Vector3 floatAxis()
    {
        return _floatAxis;
    }

    private void checkIfTutorialHelpIsNeeded()
    {
        if (!GameManager.Instance.IsPlaying || PointsManager.Instance.IsTimerPaused)
        {
            return;
        }
    }


    public override void ResetFloatAxis()
    {
        _floatAxis.x = 0;
    }

    /// <summary>
    /// Jumps the axis straight to -0.3 without smoothing. The next UpdateInput eases from here
    /// toward its target, using the existing velocity.
    /// </summary>
    public override void SetFloatAxisLeft()
    {
        _floatAxis.x = -0.3f;
    }

    public override void SetFloatAxisRight()
    {
        _floatAxis.x = 0.3f;
    }

    protected override bool touchedCenterScreen() {
        // The T key stands in for a centre-screen touch only when running in the editor.
        if (Application.isEditor)
        {
            return Input.GetKeyDown(KeyCode.T);
        }
        else { 
            return false;
        }
    }
    
    public override void UpdateAxis()
    {
        
            float myVertical = Input.GetAxis("Vertical");
            float myVertical2 = Input.GetAxis("VerticalRight");

            // The axis with the larger magnitude wins, and ties go to Vertical. For example, -0.6
            // and 0.4 store -0.6.
            if (Mathf.Abs(myVertical) >= Mathf.Abs(myVertical2))
            {
                currentVertical = myVertical;
            }
            else
            {
                currentVertical = myVertical2;
            }
        
    }
}
