/*
 * Maps keyboard keys and gamepad buttons to the IGameInput queries on desktop builds. Each query
 * reads Unity's Input state directly, so UpdateInput does nothing and the float-axis setters are
 * empty. There is no touch input, and the steering axis is worked out afresh on each read from the
 * Horizontal axis.
 */
using UnityEngine;

public class PcInput : IGameInput
{
    
    protected override void UpdateInput()
	{
	}
    /// <summary>
    /// Input.anyKey is true while any key or mouse button is held.
    /// </summary>
    protected override bool isKeyboardUsed()
    {
        return (Input.anyKey);
    }
    protected override bool flipperLeftDown()
    {
        return (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.M));
    }
    protected override bool flipperLeft()
    {
        return (Input.GetKey(KeyCode.Z)
            || Input.GetKey(KeyCode.M));
    }
    protected override bool flipperLeftUp()
    {
        return Input.GetKeyUp(KeyCode.Z) || Input.GetKeyUp(KeyCode.M);
    }
    
    protected override bool flipperRightDown()
    {
        return (Input.GetKeyDown(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.Slash));
    }
    protected override bool flipperRight()
    {
        return (Input.GetKey(KeyCode.RightControl)
            || Input.GetKey(KeyCode.Slash));
    }
    protected override bool flipperRightUp()
    {
        return Input.GetKeyUp(KeyCode.RightControl) || Input.GetKeyUp(KeyCode.Slash);
    }

    protected override bool backButtonDown()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
    protected override bool backButtonUp()
    {
        return Input.GetKeyUp(KeyCode.Escape);
    }
    protected override bool submitButtonDown()
    {
        return Input.GetKeyDown(KeyCode.Space);
    }
    protected override bool submitButtonUp()
    {
        return Input.GetKeyUp(KeyCode.Space);
    }
    /// <summary>
    /// Any nonzero horizontal reading snaps to full deflection: -0.2 becomes Mathf.Min(-0.2, -1) =
    /// -1 and 0.3 becomes 1, so with a -1..1 axis the result is -1, 0 or 1. y and z are always 0.
    /// </summary>
    protected override Vector3 floatAxis()
    {
        float _floatAx = 0f;
        float _floatAxHoriz = Input.GetAxis("Horizontal");
        if (_floatAxHoriz != 0)
        {
            if (_floatAxHoriz < 0)
            {
                _floatAx = Mathf.Min(_floatAxHoriz, -1f);
            }
            else
            {
                _floatAx = Mathf.Max(_floatAxHoriz, 1f);
            }
        }
        Vector3 _floatAxisStores=new Vector3(_floatAx, 0f, 0f);
        return _floatAxisStores;
    }


    //We're trying to capture arrow key and x360 controller at once
    protected override bool PlungerDown()
    {
        // Unlike MobileGameInput, the last sample must be exactly 0: previous 0 and current -0.4
        // give true, but previous 0.05 and current -0.4 give false.
        bool isPlungerDown = false;
		float vertical = Input.GetAxis("Left Stick Y-Axis");
		isPlungerDown = Input.GetKeyDown(KeyCode.DownArrow)
				|| ((currentVertical == 0.0f) && (vertical < 0.0f));
        return isPlungerDown;
    }
    /// <summary>
    /// A release needs the current value to be exactly 0 after a negative sample; -0.5 then -0.02
    /// gives false.
    /// </summary>
    protected override bool PlungerUp()
    {
        bool isPlungerUp = false;
			float vertical = Input.GetAxis("Left Stick Y-Axis");
			isPlungerUp = Input.GetKeyUp(KeyCode.DownArrow)
				|| ((currentVertical < 0.0f) && ( vertical == 0.0f));
        return isPlungerUp;
    }
    protected override bool Plunger()
    {
		float vertical = Input.GetAxis("Left Stick Y-Axis");
		return Input.GetKey(KeyCode.DownArrow)
			|| vertical < 0;
    }

    /// <summary>
    /// Gamepad buttons 6 and 7 on any connected pad also count as pause.
    /// </summary>
    protected override bool PauseDown()
    {
        return Input.GetKeyDown(KeyCode.Escape)
            || Input.GetKeyDown(KeyCode.JoystickButton6)
            || Input.GetKeyDown(KeyCode.JoystickButton7);
    }
    protected override bool PauseUp()
    {
        return Input.GetKeyUp(KeyCode.Escape)
            || Input.GetKeyUp(KeyCode.JoystickButton6)
            || Input.GetKeyUp(KeyCode.JoystickButton7);
    }
    protected override bool QuitDown()
    {
        return Input.GetKeyDown(KeyCode.Escape);
    }
    protected override bool QuitUp()
    {
        return Input.GetKeyUp(KeyCode.Escape);
    }
	protected override bool touchedCenterScreen()
	{
		return false;
	}

    /// <summary>
    /// No state to reset, since floatAxis is recomputed from the Horizontal axis on every read.
    /// </summary>
    public override void ResetFloatAxis()
    {
    }

    public override void SetFloatAxisLeft()
    {
    }

    public override void SetFloatAxisRight()
    {
    }

    public override void UpdateAxis()
    {
        currentVertical = Input.GetAxis("Left Stick Y-Axis");
    }
}
