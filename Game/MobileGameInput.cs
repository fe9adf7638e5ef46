/*
 * Turns touches, the accelerometer and joystick or keyboard buttons into the IGameInput queries on
 * mobile builds. UpdateInput, run once per frame through the base class, splits the screen into a
 * left quarter, a right quarter and the middle half. It turns touches there into held, pressed and
 * released flipper flags. It then updates the steering axis from the accelerometer or from which
 * sides are touched. The flipper queries OR those touch flags with button states read live from
 * Unity; plunger, pause, back and quit use only buttons and the stick.
 */
using UnityEngine;

public class MobileGameInput : IGameInput
{
    /// <summary>
    /// Down and Up flags hold only for the update in which the edge happened; the held flags
    /// persist between updates and are what edge detection compares against.
    /// </summary>
    private bool _flipperLeftDown=false;
    private bool _flipperLeft=false;
    private bool _flipperLeftUp=false;
    private bool _flipperRightDown=false;
    private bool _flipperRight=false;
    private bool _flipperRightUp=false;
    private bool _touchedCenterScreen=false;

    private Vector3 _floatAxis = Vector3.zero;

    /// <summary>
    /// SmoothDamp's velocity state; it must survive between calls or each frame's smoothing would
    /// restart from rest.
    /// </summary>
    private Vector3 SmoothDampCurrentVelocity = Vector3.zero;

    // these are the fallback settings
    // the accelerometer tilt input is the primary mechanism for Micropinball
    private KeyCode JoystickLeftFlipperKeycode = KeyCode.Joystick1Button4;
    private KeyCode JoystickRightFlipperKeycode = KeyCode.Joystick1Button5;
    private KeyCode JoystickPauseKeycode = KeyCode.Joystick1Button7;


    /// <summary>
    /// Moves the flipper mapping to the Shift keys and pause to the Pause key, in place of joystick
    /// buttons.
    /// </summary>
    private void SetToXperiaPlay()
    {
        JoystickLeftFlipperKeycode = KeyCode.LeftShift;
        JoystickRightFlipperKeycode = KeyCode.RightShift;
        JoystickPauseKeycode = KeyCode.Pause;
    }

    /// <summary>
    /// Edge flags are cleared first so a press or release reports for one update only.
    /// </summary>
    protected override void UpdateInput()
    {
        _flipperLeftDown = false;
        _flipperLeftUp = false;
        _flipperRightDown = false;
        _flipperRightUp = false;
		
		bool touchedLeft = false;
	    bool touchedRight = false;
	    
		_touchedCenterScreen = false;

		// On an 800-pixel-wide screen, x below 200 is the left zone, above 600 the right zone, and
		// strictly between the two the center. A touch at exactly 200 or 600 falls in none of
		// them.
		for (int i = 0; i < Input.touchCount; ++i) {
            Touch touch = Input.GetTouch(i);
	        if (touch.position.x > Screen.width * 0.25f) {
				if (touch.position.x < Screen.width * 0.75f) {
            		_touchedCenterScreen = true;
				}
			}
			
            if (touch.position.x < Screen.width * 0.25f) {
				touchedLeft = true;
                // On the first left touch of a frame, _flipperLeft still holds the last update's
                // value, so the press edge fires only when that side was released before.
                if (!_flipperLeftDown && !_flipperLeft) {
					_flipperLeftDown = true;
				}
		        _flipperLeft = true;
            }
            else if (touch.position.x > Screen.width * 0.75f) {
				touchedRight = true;
                if (!_flipperRightDown && !_flipperRight) {
					_flipperRightDown = true;
				}
		        _flipperRight = true;
            }
        }

		// No left touch this frame but held last frame gives a one-update release edge.
		if (!touchedLeft && _flipperLeft) {
			_flipperLeft = false;
			_flipperLeftUp = true;
		}
		
		if (!touchedRight && _flipperRight) {
			_flipperRight = false;
			_flipperRightUp = true;
		}
		
		// The accelerometer steers when the tilt setting (TapToFly, saved as "UseTiltControl") is on
		// and the device has tilt. Otherwise presses steer.
		if (TapToFly && supportsTiltControl)
			TiltFloatControls();
		else
			PressFloatControls(touchedLeft, touchedRight);
    }
	
	/// <summary>
	/// One side alone aims for ±0.92, while both sides or neither aim for 0. SmoothDamp moves the
	/// axis there over about 0.32 seconds, so a short tap gives only partial deflection. Because
	/// the y and z targets are 0, anything tilt mode left there decays too.
	/// </summary>
	void PressFloatControls(bool goLeft, bool goRight) {
		Vector3 target = Vector3.zero;
		if (goLeft && !goRight) {
			target.x = -tiltPressAxisStrength;
		} else if (goRight && !goLeft) {
			target.x = tiltPressAxisStrength;
		} else {
			target.x = 0;
		}

        //If this is too slow, reduce the smoothTime below
        _floatAxis = Vector3.SmoothDamp(_floatAxis, target, ref SmoothDampCurrentVelocity, tiltPressDampTime);
	}
	
    /// <summary>
    /// x is scaled by 1.5 before clamping: a reading of 0.5 gives 0.75, while 0.8 gives 1.2,
    /// clamped to 1. y and z are only clamped to -1..1.
    /// </summary>
    void TiltFloatControls() {
		// get the raw accelerometer orientation
		Vector3 accelerometer = Input.acceleration;
		// factor in horizontal (left edge) and vertical (top edge)
		_floatAxis.x = accelerometer.x * 1.5f;
		_floatAxis.y = accelerometer.y;
		_floatAxis.z = accelerometer.z;

		_floatAxis.x = Mathf.Clamp(_floatAxis.x, -1, 1);
		_floatAxis.y = Mathf.Clamp(_floatAxis.y, -1, 1);
		_floatAxis.z = Mathf.Clamp(_floatAxis.z, -1, 1);
	}

    protected override bool isKeyboardUsed()
    {
        return false;
    }
    

    /// <summary>
    /// The touch flag, the mapped joystick button and LeftShift are all checked, so touch, pad and
    /// keyboard work side by side.
    /// </summary>
    protected override bool flipperLeftDown()
    {
        return _flipperLeftDown || Input.GetKeyDown(JoystickLeftFlipperKeycode) || Input.GetKeyDown(KeyCode.LeftShift);
    }
    protected override bool flipperLeft()
    {
        return _flipperLeft || Input.GetKey(JoystickLeftFlipperKeycode) || Input.GetKey(KeyCode.LeftShift);
    }
    protected override bool flipperLeftUp()
    {
        return _flipperLeftUp || Input.GetKeyUp(JoystickLeftFlipperKeycode) || Input.GetKeyUp(KeyCode.LeftShift);
    }


    protected override bool flipperRightDown()
    {
        return _flipperRightDown || Input.GetKeyDown(JoystickRightFlipperKeycode) || Input.GetKeyDown(KeyCode.RightShift);
    }
    protected override bool flipperRight()
    {
        return _flipperRight || Input.GetKey(JoystickRightFlipperKeycode)|| Input.GetKey(KeyCode.RightShift);
    }
    protected override bool flipperRightUp()
    {
        return _flipperRightUp || Input.GetKeyUp(JoystickRightFlipperKeycode) || Input.GetKeyUp(KeyCode.RightShift);
    }

    protected override bool backButtonDown()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
    protected override bool backButtonUp()
    {
        return Input.GetKeyUp(KeyCode.Escape);
    }

    protected override bool submitButtonUp()
    {
        return false;
    }
    protected override bool submitButtonDown()
    {
        return false;
    }

    //We're trying to capture keyboard and x360 controller at once
    protected override bool PlungerDown()
    {
        // A press is the stick crossing from zero or above to below zero between the last
        // UpdateAxis sample and now. Previous 0.1 and current -0.3 give true; previous -0.2 and
        // current -0.5 give false.
        bool isPlungerDown = false;
        float vertical = Input.GetAxis("Left Stick Y-Axis");
        isPlungerDown = Input.GetKeyDown(KeyCode.DownArrow)
            || ((currentVertical >= 0.0f) && (vertical < 0.0f));
        return isPlungerDown;
    }
    /// <summary>
    /// The mirror crossing: below zero at the last sample and zero or above now.
    /// </summary>
    protected override bool PlungerUp()
    {
        bool isPlungerUp = false;
        float vertical = Input.GetAxis("Left Stick Y-Axis");
        isPlungerUp = Input.GetKeyUp(KeyCode.DownArrow)
            || ((currentVertical < 0.0f) && ( vertical >= 0.0f));
        return isPlungerUp;
    }
    protected override bool Plunger()
    {
        float vertical = Input.GetAxis("Left Stick Y-Axis");
        return Input.GetKey(KeyCode.DownArrow)
                || vertical < 0;
    }

    /// <summary>
    /// Escape counts as pause, back and quit at once; callers decide which meaning to act on.
    /// </summary>
    protected override bool PauseDown()
    {
        return Input.GetKeyDown(KeyCode.Escape)
            || Input.GetKeyDown(JoystickPauseKeycode)
            || Input.GetKeyDown(KeyCode.Pause);
    }
    protected override bool PauseUp()
    {
        return Input.GetKeyUp(KeyCode.Escape)
            || Input.GetKeyUp(JoystickPauseKeycode)
            || Input.GetKeyUp(KeyCode.Pause);
    }
    protected override bool QuitDown()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
    protected override bool QuitUp()
    {
        return Input.GetKeyUp(KeyCode.Escape);
    }

    protected override Vector3 floatAxis()
    {
        return _floatAxis;
    }

    /// <summary>
    /// Only x changes; in press mode the next UpdateInput damps from this value toward its target,
    /// and in tilt mode it is overwritten outright.
    /// </summary>
    public override void ResetFloatAxis()
    {
        _floatAxis.x = 0f;
    }

    public override void SetFloatAxisLeft()
    {
        _floatAxis.x = -1f;
    }

    public override void SetFloatAxisRight()
    {
        _floatAxis.x = 1f;
    }

	protected override bool touchedCenterScreen()
    {
        return _touchedCenterScreen;
    }


    /// <summary>
    /// If this runs in the same frame just before the plunger queries, currentVertical equals the
    /// live axis and no crossing can be seen; they need a sample from an earlier step.
    /// </summary>
    public override void UpdateAxis()
    {
        currentVertical = Input.GetAxis("Left Stick Y-Axis");
    }
}
