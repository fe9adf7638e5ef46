/*
 * Maps PC keyboard, mouse and gamepad input onto the game's flipper, plunger, pause, quit, back,
 * submit and tilt queries. UpdateInput is the per-frame step: it sets a tilt target from the arrow
 * keys and the first pad's shoulder buttons, eases the exposed float axis toward it, and decides
 * which device family was used last. UpdateAxis stores the left stick's Y reading in
 * currentVertical, and the plunger press and release queries compare that stored value with the
 * live stick to detect crossings of zero. While m_bLockInputs is set, the flipper, plunger, pause,
 * quit, back and submit queries return false, and the tilt target and stored vertical drop to
 * zero.
 */
using UnityEngine;

public class PcInput : IGameInput 
{
	/// <summary>
	/// The action queries read buttons only from the first joystick, while IsGamepadUsed scans all
	/// joysticks to decide the active device.
	/// </summary>
	private const KeyCode JoystickLeftFlipperKeycode  = KeyCode.Joystick1Button4;
	private const KeyCode JoystickRightFlipperKeycode = KeyCode.Joystick1Button5;
	private const KeyCode JoystickPauseKeycode        = KeyCode.Joystick1Button7;
	private const KeyCode JoystickBackKeycode         = KeyCode.Joystick1Button1;
	private const KeyCode JoystickSubmitKeycode       = KeyCode.Joystick1Button0;
	/// <summary>
	/// This is the same button as the left flipper, so one press of Joystick1Button4 reports both a
	/// left flipper press and a plunger press in that frame.
	/// </summary>
	private const KeyCode JoystickPlungerDownKeycode  = KeyCode.Joystick1Button4;

	private const KeyCode KeybLeftFlipperKeycode      = KeyCode.LeftArrow;
	private const KeyCode KeybRightFlipperKeycode     = KeyCode.RightArrow;
	private const KeyCode KeybPauseKeycode            = KeyCode.Escape;
	/// <summary>
	/// Escape serves pause, quit and back alike, so one Escape press makes PauseDown, QuitDown and
	/// backButtonDown all true in the same frame.
	/// </summary>
	private const KeyCode KeybBackKeycode             = KeyCode.Escape;
	private const KeyCode KeybSubmitKeycode           = KeyCode.Return;
	private const KeyCode KeybPlungerDownKeycode      = KeyCode.DownArrow;

	/// <summary>
	/// Mouse buttons feed only the flipper queries, not the tilt or any menu action.
	/// </summary>
	private const KeyCode MouseLeftFlipperKeycode     = KeyCode.Mouse0;
	private const KeyCode MouseRightFlipperKeycode    = KeyCode.Mouse1;

	/// <summary>
	/// Smoothed tilt returned by floatAxis. Only x is ever written, and since the target's y and z
	/// stay zero, SmoothDamp keeps them at zero.
	/// </summary>
	private Vector3 _floatAxis       = Vector3.zero;
	/// <summary>
	/// Tilt goal chosen fresh on every UpdateInput call from the keys currently held.
	/// </summary>
	private Vector3 _targetFloatAxis = Vector3.zero;
	/// <summary>
	/// SmoothDamp's running velocity; it has to persist between frames for the easing to stay
	/// continuous.
	/// </summary>
	private Vector3 SmoothDampCurrentVelocity = Vector3.zero;

	public enum ELastControllerUsed
	{
		eControllerMouseKeyboard,
		eControllerGamepad
	}
	/// <summary>
	/// Starts as gamepad, so the first keyboard or mouse activity with no pad input switches it.
	/// </summary>
	public ELastControllerUsed m_LastControllerUsed = ELastControllerUsed.eControllerGamepad;

	
	protected override void UpdateInput()
	{
		// While locked the target is zero, so the axis eases back instead of snapping. Otherwise,
		// holding only the left side (LeftArrow or Joystick1Button4) aims at -0.92, holding only
		// the right side (RightArrow or Joystick1Button5) aims at tiltPressAxisStrength, and both
		// or neither aim at 0. These keys are written literally rather than through the constants
		// above, and mouse buttons take no part.
		if ( m_bLockInputs )
			_targetFloatAxis.x = 0;
		else if ( (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.Joystick1Button4)) && !(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.Joystick1Button5)) ) 
			_targetFloatAxis.x = -0.92f;
		else if ( (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.Joystick1Button5)) && !(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.Joystick1Button4)) ) 
			_targetFloatAxis.x = tiltPressAxisStrength;
		else
			_targetFloatAxis.x = 0;
		
		// Moves _floatAxis toward the target over roughly tiltPressDampTime seconds using frame
		// delta time. Calling it more than once per frame would advance the easing further than
		// intended.
		_floatAxis = Vector3.SmoothDamp(_floatAxis, _targetFloatAxis, ref SmoothDampCurrentVelocity, tiltPressDampTime);
		
		// A switch needs activity from the other family with none from the current one. When both
		// families or neither are active in a frame, the value stays. For example, touching the
		// stick while holding an arrow key keeps keyboard mode.
		if ( m_LastControllerUsed == ELastControllerUsed.eControllerGamepad && IsKeyboardOrMouseUsed() && !IsGamepadUsed() )
			m_LastControllerUsed = ELastControllerUsed.eControllerMouseKeyboard;
		else
		if ( m_LastControllerUsed == ELastControllerUsed.eControllerMouseKeyboard && IsGamepadUsed() && !IsKeyboardOrMouseUsed() )
			m_LastControllerUsed = ELastControllerUsed.eControllerGamepad;
	}	
	
	/// <summary>
	/// Reports the family that UpdateInput latched, not live input, so it stays false until the
	/// first keyboard or mouse use.
	/// </summary>
	protected override bool isKeyboardUsed ()
	{
		return ( m_LastControllerUsed == ELastControllerUsed.eControllerMouseKeyboard );
	}

	/// <summary>
	/// GetKeyDown is true only in the frame a key goes down. Any of keyboard, first-pad or mouse
	/// input counts, so pressing two sources together still gives one true result.
	/// </summary>
	protected override bool flipperLeftDown()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyDown (KeybLeftFlipperKeycode) || Input.GetKeyDown (JoystickLeftFlipperKeycode) || Input.GetKeyDown (MouseLeftFlipperKeycode));
	}
	
	protected override bool flipperLeft()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKey (KeybLeftFlipperKeycode) || Input.GetKey (JoystickLeftFlipperKeycode) || Input.GetKey (MouseLeftFlipperKeycode));
	}
	
	protected override bool flipperLeftUp()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyUp (KeybLeftFlipperKeycode) || Input.GetKeyUp (JoystickLeftFlipperKeycode) || Input.GetKeyUp (MouseLeftFlipperKeycode));
	}
	
	/// <summary>
	/// Right-hand counterpart of the left flipper queries, built from RightArrow, Joystick1Button5
	/// and Mouse1.
	/// </summary>
	protected override bool flipperRightDown()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyDown (KeybRightFlipperKeycode) || Input.GetKeyDown (JoystickRightFlipperKeycode) || Input.GetKeyDown (MouseRightFlipperKeycode));
	}
	
	protected override bool flipperRight()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKey (KeybRightFlipperKeycode) || Input.GetKey (JoystickRightFlipperKeycode) || Input.GetKey (MouseRightFlipperKeycode));
	}
	
	protected override bool flipperRightUp()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyUp (KeybRightFlipperKeycode) || Input.GetKeyUp (JoystickRightFlipperKeycode) || Input.GetKeyUp (MouseRightFlipperKeycode));
	}
	
	protected override bool PauseDown()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyDown (KeybPauseKeycode) || Input.GetKeyDown (JoystickPauseKeycode));
	}
	
	protected override bool PauseUp()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyUp (KeybPauseKeycode) || Input.GetKeyUp (JoystickPauseKeycode));
	}
	
	/// <summary>
	/// Keyboard only, with no gamepad button. It fires together with PauseDown because both read
	/// Escape.
	/// </summary>
	protected override bool QuitDown()
	{
		if ( m_bLockInputs )
			return false;
		return Input.GetKeyDown (KeybPauseKeycode);
	}
	
	protected override bool QuitUp()
	{
		if ( m_bLockInputs )
			return false;
		return Input.GetKeyUp (KeybPauseKeycode);
	}
	
	protected override bool backButtonDown()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyDown (KeybBackKeycode) || Input.GetKeyDown (JoystickBackKeycode));
	}
	
	protected override bool backButtonUp()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyUp (KeybBackKeycode) || Input.GetKeyUp (JoystickBackKeycode));
	}
	
	protected override bool submitButtonDown()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyDown (KeybSubmitKeycode) || Input.GetKeyDown (JoystickSubmitKeycode));
	}
	
	protected override bool submitButtonUp()
	{
		if ( m_bLockInputs )
			return false;
		return (Input.GetKeyUp (KeybSubmitKeycode) || Input.GetKeyUp (JoystickSubmitKeycode));
	}


	/// <summary>
	/// Press is a falling edge of the stick, taken from the reading UpdateAxis stored earlier. It
	/// holds only if UpdateAxis has not yet overwritten currentVertical in this frame, because
	/// otherwise the stored and live values match.
	/// </summary>
	protected override bool PlungerDown()
	{
		if ( m_bLockInputs )
			return false;
		
		bool returnValue = false;
		// Unity throws if this axis name is not defined in the project's Input Manager.
		float stickYAxis = Input.GetAxis("Left Stick Y-Axis");
		// Example: the stored value is 0.0 and the stick now reads -0.4, which gives true. On the
		// next frame the stored value is -0.4, so the result is false while the stick stays down.
		returnValue = Input.GetKeyDown (KeybPlungerDownKeycode) || Input.GetKeyDown (JoystickPlungerDownKeycode) || ((currentVertical >= 0.0f) && (stickYAxis < 0.0f));
		
		return returnValue;
	}
	
	protected override bool PlungerUp()
	{
		if ( m_bLockInputs )
			return false;
		
		bool returnValue = false;
		float stickYAxis = Input.GetAxis("Left Stick Y-Axis");
		// Release is the rising edge. Example: the stored value is -0.4 and the stick now reads
		// 0.0, which gives true. A stick resting at exactly 0 with a stored 0 gives false.
		returnValue = Input.GetKeyUp (KeybPlungerDownKeycode) || Input.GetKeyUp (JoystickPlungerDownKeycode) || ((currentVertical < 0.0f) && (stickYAxis >= 0.0f));
		
		return returnValue;
	}
	
	protected override bool Plunger()
	{
		if ( m_bLockInputs )
			return false;
		
		bool returnValue = false;
		float stickYAxis = Input.GetAxis("Left Stick Y-Axis");
		// Held for as long as the stick reads below zero, so even a slight downward lean counts as
		// pulling the plunger.
		returnValue = Input.GetKey (KeybPlungerDownKeycode) || Input.GetKey (JoystickPlungerDownKeycode) || stickYAxis < 0.0f;
		
		return returnValue;
	}

	
	protected override Vector3 floatAxis ()
	{
		// Returns the eased value from the last UpdateInput, not the raw target.
		return (_floatAxis);
	}	

	void checkIfTutorialHelpIsNeeded()
	{		
	}


	/// <summary>
	/// Clears only the current x. The target and SmoothDamp velocity are untouched, so the next
	/// UpdateInput resumes easing from 0 toward whatever target is held, carrying the old velocity.
	/// </summary>
	public override void ResetFloatAxis()	
	{	
		_floatAxis.x = 0;		
	}

    /// <summary>
    /// Jumps the current value straight to -0.3. Unless the left tilt keys are held, the next
    /// UpdateInput eases it back toward the target.
    /// </summary>
    public override void SetFloatAxisLeft()
    {
        _floatAxis.x = -0.3f;        
    }    
    
	/// <summary>
	/// Mirror of SetFloatAxisLeft at +0.3, subject to the same easing back on the next UpdateInput.
	/// </summary>
	public override void SetFloatAxisRight()
    {
        _floatAxis.x = 0.3f;        
    }    

	/// <summary>
	/// Ignores m_bLockInputs. The T key is also in the keyboard scan, so using it switches the
	/// device to keyboard mode.
	/// </summary>
	protected override bool  touchedCenterScreen()
	{
		if (Application.isEditor)
			return Input.GetKeyDown(KeyCode.T); // only trigger this in Editor
		else
			return false; // Not used in PC
	}	

	
	/// <summary>
	/// Saves the stick reading that the plunger edge queries treat as the previous sample. It needs
	/// to run after those queries in a frame so that they see last frame's value.
	/// </summary>
	public override void UpdateAxis()
	{		
		if(m_bLockInputs)
		{
			// Locking stores 0. After unlock, a stick already held below zero reads as a fresh
			// plunger press, because the stored 0 satisfies the press test's >= 0 condition.
			currentVertical = 0;
		}
		else
		{			
			currentVertical = Input.GetAxis("Left Stick Y-Axis");				
		}
	}
	
	/// <summary>
	/// True if any listed key is held or the mouse moved this frame, returning on the first hit.
	/// The list covers letters, digits, keypad, punctuation, arrows, modifiers and mouse buttons 0
	/// to 2. Keys not listed, such as F1 to F12, don't count.
	/// </summary>
	private bool IsKeyboardOrMouseUsed()
	{
		// keyboard
		if ( Input.GetKey (KeyCode.A) )
			return true;
		if ( Input.GetKey (KeyCode.B) )
			return true;
		if ( Input.GetKey (KeyCode.C) )
			return true;
		if ( Input.GetKey (KeyCode.D) )
			return true;
		if ( Input.GetKey (KeyCode.E) )
			return true;
		if ( Input.GetKey (KeyCode.F) )
			return true;
		if ( Input.GetKey (KeyCode.G) )
			return true;
		if ( Input.GetKey (KeyCode.H) )
			return true;
		if ( Input.GetKey (KeyCode.I) )
			return true;
		if ( Input.GetKey (KeyCode.J) )
			return true;
		if ( Input.GetKey (KeyCode.K) )
			return true;
		if ( Input.GetKey (KeyCode.L) )
			return true;
		if ( Input.GetKey (KeyCode.M) )
			return true;
		if ( Input.GetKey (KeyCode.N) )
			return true;
		if ( Input.GetKey (KeyCode.O) )
			return true;
		if ( Input.GetKey (KeyCode.P) )
			return true;
		if ( Input.GetKey (KeyCode.Q) )
			return true;
		if ( Input.GetKey (KeyCode.R) )
			return true;
		if ( Input.GetKey (KeyCode.S) )
			return true;
		if ( Input.GetKey (KeyCode.T) )
			return true;
		if ( Input.GetKey (KeyCode.U) )
			return true;
		if ( Input.GetKey (KeyCode.V) )
			return true;
		if ( Input.GetKey (KeyCode.W) )
			return true;
		if ( Input.GetKey (KeyCode.X) )
			return true;
		if ( Input.GetKey (KeyCode.Y) )
			return true;
		if ( Input.GetKey (KeyCode.Z) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha0) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha1) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha2) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha3) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha4) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha5) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha6) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha7) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha8) )
			return true;
		if ( Input.GetKey (KeyCode.Alpha9) )
			return true;
		if ( Input.GetKey (KeyCode.AltGr) )
			return true;
		if ( Input.GetKey (KeyCode.Ampersand) )
			return true;
		if ( Input.GetKey (KeyCode.Asterisk) )
			return true;
		if ( Input.GetKey (KeyCode.At) )
			return true;
		if ( Input.GetKey (KeyCode.BackQuote) )
			return true;
		if ( Input.GetKey (KeyCode.Backslash) )
			return true;
		if ( Input.GetKey (KeyCode.Backspace) )
			return true;
		if ( Input.GetKey (KeyCode.Break) )
			return true;
		if ( Input.GetKey (KeyCode.CapsLock) )
			return true;
		if ( Input.GetKey (KeyCode.Caret) )
			return true;
		if ( Input.GetKey (KeyCode.Clear) )
			return true;
		if ( Input.GetKey (KeyCode.Colon) )
			return true;
		if ( Input.GetKey (KeyCode.Comma) )
			return true;
		if ( Input.GetKey (KeyCode.Delete) )
			return true;
		if ( Input.GetKey (KeyCode.Dollar) )
			return true;
		if ( Input.GetKey (KeyCode.DoubleQuote) )
			return true;
		if ( Input.GetKey (KeyCode.DownArrow) )
			return true;
		if ( Input.GetKey (KeyCode.End) )
			return true;
		if ( Input.GetKey (KeyCode.Equals) )
			return true;
		if ( Input.GetKey (KeyCode.Escape) )
			return true;
		if ( Input.GetKey (KeyCode.Exclaim) )
			return true;
		if ( Input.GetKey (KeyCode.Greater) )
			return true;
		if ( Input.GetKey (KeyCode.Hash) )
			return true;
		if ( Input.GetKey (KeyCode.Help) )
			return true;
		if ( Input.GetKey (KeyCode.Home) )
			return true;
		if ( Input.GetKey (KeyCode.Insert) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad0) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad1) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad2) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad3) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad4) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad5) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad6) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad7) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad8) )
			return true;
		if ( Input.GetKey (KeyCode.Keypad9) )
			return true;
		if ( Input.GetKey (KeyCode.KeypadDivide) )
			return true;
		if ( Input.GetKey (KeyCode.KeypadEnter) )
			return true;
		if ( Input.GetKey (KeyCode.KeypadEquals) )
			return true;
		if ( Input.GetKey (KeyCode.KeypadMinus) )
			return true;
		if ( Input.GetKey (KeyCode.KeypadMultiply) )
			return true;
		if ( Input.GetKey (KeyCode.KeypadPeriod) )
			return true;
		if ( Input.GetKey (KeyCode.KeypadPlus) )
			return true;
		if ( Input.GetKey (KeyCode.LeftAlt) )
			return true;
		if ( Input.GetKey (KeyCode.LeftApple) )
			return true;
		if ( Input.GetKey (KeyCode.LeftArrow) )
			return true;
		if ( Input.GetKey (KeyCode.LeftBracket) )
			return true;
		if ( Input.GetKey (KeyCode.LeftCommand) )
			return true;
		if ( Input.GetKey (KeyCode.LeftControl) )
			return true;
		if ( Input.GetKey (KeyCode.LeftParen) )
			return true;
		if ( Input.GetKey (KeyCode.LeftShift) )
			return true;
		if ( Input.GetKey (KeyCode.LeftWindows) )
			return true;
		if ( Input.GetKey (KeyCode.Less) )
			return true;
		if ( Input.GetKey (KeyCode.Menu) )
			return true;
		if ( Input.GetKey (KeyCode.Minus) )
			return true;
		if ( Input.GetKey (KeyCode.Mouse0) )
			return true;
		if ( Input.GetKey (KeyCode.Mouse1) )
			return true;
		if ( Input.GetKey (KeyCode.Mouse2) )
			return true;
		if ( Input.GetKey (KeyCode.Numlock) )
			return true;
		if ( Input.GetKey (KeyCode.PageDown) )
			return true;
		if ( Input.GetKey (KeyCode.PageUp) )
			return true;
		if ( Input.GetKey (KeyCode.Pause) )
			return true;
		if ( Input.GetKey (KeyCode.Period) )
			return true;
		if ( Input.GetKey (KeyCode.Plus) )
			return true;
		if ( Input.GetKey (KeyCode.Print) )
			return true;
		if ( Input.GetKey (KeyCode.Question) )
			return true;
		if ( Input.GetKey (KeyCode.Quote) )
			return true;
		if ( Input.GetKey (KeyCode.Return) )
			return true;
		if ( Input.GetKey (KeyCode.RightAlt) )
			return true;
		if ( Input.GetKey (KeyCode.RightApple) )
			return true;
		if ( Input.GetKey (KeyCode.RightArrow) )
			return true;
		if ( Input.GetKey (KeyCode.RightBracket) )
			return true;
		if ( Input.GetKey (KeyCode.RightCommand) )
			return true;
		if ( Input.GetKey (KeyCode.RightControl) )
			return true;
		if ( Input.GetKey (KeyCode.RightParen) )
			return true;
		if ( Input.GetKey (KeyCode.RightShift) )
			return true;
		if ( Input.GetKey (KeyCode.RightWindows) )
			return true;
		if ( Input.GetKey (KeyCode.ScrollLock) )
			return true;
		if ( Input.GetKey (KeyCode.Semicolon) )
			return true;
		if ( Input.GetKey (KeyCode.Slash) )
			return true;
		if ( Input.GetKey (KeyCode.Space) )
			return true;
		if ( Input.GetKey (KeyCode.SysReq) )
			return true;
		if ( Input.GetKey (KeyCode.Tab) )
			return true;
		if ( Input.GetKey (KeyCode.Underscore) )
			return true;
		if ( Input.GetKey (KeyCode.UpArrow) )
			return true;				
		
		
		// mouse
		if ( Input.GetAxis ("Mouse X") != 0.0f )
			return true;
			
		// Mouse axes report motion for the current frame, so a resting mouse adds nothing and only
		// the held keys above can count.
		if ( Input.GetAxis ("Mouse Y") != 0.0f )
			return true;
		
		return false;
	}
		
	/// <summary>
	/// True if buttons 0 to 19 are held on any joystick, or any of the seven named stick, d-pad or
	/// trigger axes reads other than exactly zero. A stick resting outside its axis dead zone
	/// therefore keeps reporting gamepad use. Each axis name must exist in the Input Manager.
	/// </summary>
	private bool IsGamepadUsed()
	{
		// joystick
		if ( Input.GetKey (KeyCode.Joystick1Button0) 
			 || Input.GetKey (KeyCode.Joystick1Button1) || Input.GetKey (KeyCode.Joystick1Button2) 
		     || Input.GetKey (KeyCode.Joystick1Button3) || Input.GetKey (KeyCode.Joystick1Button4) 
			 || Input.GetKey (KeyCode.Joystick1Button5) || Input.GetKey (KeyCode.Joystick1Button6) 
		     || Input.GetKey (KeyCode.Joystick1Button7) || Input.GetKey (KeyCode.Joystick1Button8) 
			 || Input.GetKey (KeyCode.Joystick1Button9) || Input.GetKey (KeyCode.Joystick1Button10) 
		     || Input.GetKey (KeyCode.Joystick1Button11) || Input.GetKey (KeyCode.Joystick1Button12) 
			 || Input.GetKey (KeyCode.Joystick1Button13) || Input.GetKey (KeyCode.Joystick1Button14) 
		     || Input.GetKey (KeyCode.Joystick1Button15) || Input.GetKey (KeyCode.Joystick1Button16) 
			 || Input.GetKey (KeyCode.Joystick1Button17) || Input.GetKey (KeyCode.Joystick1Button18) 
		     || Input.GetKey (KeyCode.Joystick1Button19) 
		   )
		     return true;
			
		// The JoystickButtonN codes match that button on any connected joystick, so they overlap
		// the numbered joystick blocks around them.
		if ( Input.GetKey (KeyCode.JoystickButton0) 
			 || Input.GetKey (KeyCode.JoystickButton1) || Input.GetKey (KeyCode.JoystickButton2) 
		     || Input.GetKey (KeyCode.JoystickButton3) || Input.GetKey (KeyCode.JoystickButton4) 
			 || Input.GetKey (KeyCode.JoystickButton5) || Input.GetKey (KeyCode.JoystickButton6) 
		     || Input.GetKey (KeyCode.JoystickButton7) || Input.GetKey (KeyCode.JoystickButton8) 
			 || Input.GetKey (KeyCode.JoystickButton9) || Input.GetKey (KeyCode.JoystickButton10) 
		     || Input.GetKey (KeyCode.JoystickButton11) || Input.GetKey (KeyCode.JoystickButton12) 
			 || Input.GetKey (KeyCode.JoystickButton13) || Input.GetKey (KeyCode.JoystickButton14) 
		     || Input.GetKey (KeyCode.JoystickButton15) || Input.GetKey (KeyCode.JoystickButton16) 
			 || Input.GetKey (KeyCode.JoystickButton17) || Input.GetKey (KeyCode.JoystickButton18) 
		     || Input.GetKey (KeyCode.JoystickButton19) 
		   )
		     return true;
			
		if ( Input.GetKey (KeyCode.Joystick2Button0) 
			 || Input.GetKey (KeyCode.Joystick2Button1) || Input.GetKey (KeyCode.Joystick2Button2) 
		     || Input.GetKey (KeyCode.Joystick2Button3) || Input.GetKey (KeyCode.Joystick2Button4) 
			 || Input.GetKey (KeyCode.Joystick2Button5) || Input.GetKey (KeyCode.Joystick2Button6) 
		     || Input.GetKey (KeyCode.Joystick2Button7) || Input.GetKey (KeyCode.Joystick2Button8) 
			 || Input.GetKey (KeyCode.Joystick2Button9) || Input.GetKey (KeyCode.Joystick2Button10) 
		     || Input.GetKey (KeyCode.Joystick2Button11) || Input.GetKey (KeyCode.Joystick2Button12) 
			 || Input.GetKey (KeyCode.Joystick2Button13) || Input.GetKey (KeyCode.Joystick2Button14) 
		     || Input.GetKey (KeyCode.Joystick2Button15) || Input.GetKey (KeyCode.Joystick2Button16) 
			 || Input.GetKey (KeyCode.Joystick2Button17) || Input.GetKey (KeyCode.Joystick2Button18) 
		     || Input.GetKey (KeyCode.Joystick2Button19) 
		   )
		     return true;
			
		if ( Input.GetKey (KeyCode.Joystick3Button0) 
			 || Input.GetKey (KeyCode.Joystick3Button1) || Input.GetKey (KeyCode.Joystick3Button2) 
		     || Input.GetKey (KeyCode.Joystick3Button3) || Input.GetKey (KeyCode.Joystick3Button4) 
			 || Input.GetKey (KeyCode.Joystick3Button5) || Input.GetKey (KeyCode.Joystick3Button6) 
		     || Input.GetKey (KeyCode.Joystick3Button7) || Input.GetKey (KeyCode.Joystick3Button8) 
			 || Input.GetKey (KeyCode.Joystick3Button9) || Input.GetKey (KeyCode.Joystick3Button10) 
		     || Input.GetKey (KeyCode.Joystick3Button11) || Input.GetKey (KeyCode.Joystick3Button12) 
			 || Input.GetKey (KeyCode.Joystick3Button13) || Input.GetKey (KeyCode.Joystick3Button14) 
		     || Input.GetKey (KeyCode.Joystick3Button15) || Input.GetKey (KeyCode.Joystick3Button16) 
			 || Input.GetKey (KeyCode.Joystick3Button17) || Input.GetKey (KeyCode.Joystick3Button18) 
		     || Input.GetKey (KeyCode.Joystick3Button19) 
		   )
		     return true;
			
		if ( Input.GetKey (KeyCode.Joystick4Button0) 
			 || Input.GetKey (KeyCode.Joystick4Button1) || Input.GetKey (KeyCode.Joystick4Button2) 
		     || Input.GetKey (KeyCode.Joystick4Button3) || Input.GetKey (KeyCode.Joystick4Button4) 
			 || Input.GetKey (KeyCode.Joystick4Button5) || Input.GetKey (KeyCode.Joystick4Button6) 
		     || Input.GetKey (KeyCode.Joystick4Button7) || Input.GetKey (KeyCode.Joystick4Button8) 
			 || Input.GetKey (KeyCode.Joystick4Button9) || Input.GetKey (KeyCode.Joystick4Button10) 
		     || Input.GetKey (KeyCode.Joystick4Button11) || Input.GetKey (KeyCode.Joystick4Button12) 
			 || Input.GetKey (KeyCode.Joystick4Button13) || Input.GetKey (KeyCode.Joystick4Button14) 
		     || Input.GetKey (KeyCode.Joystick4Button15) || Input.GetKey (KeyCode.Joystick4Button16) 
			 || Input.GetKey (KeyCode.Joystick4Button17) || Input.GetKey (KeyCode.Joystick4Button18) 
		     || Input.GetKey (KeyCode.Joystick4Button19) 
		   )
		     return true;
		
		// joystick axis	
		if ( Input.GetAxis ("Left Stick X-Axis") != 0.0f )
			return true;
			
		if ( Input.GetAxis ("Right Stick X-Axis") != 0.0f )
			return true;
			
		if ( Input.GetAxis ("Left Stick Y-Axis") != 0.0f )
			return true;
		
		if ( Input.GetAxis ("Right Stick Y-Axis") != 0.0f )
			return true;
	
		if ( Input.GetAxis ("D-Pad X-Axis") != 0.0f )
			return true;
		
		if ( Input.GetAxis ("D-Pad Y-Axis") != 0.0f )
			return true;	

		// A single trigger axis is checked, so either trigger counts when it maps to this axis.
		if ( Input.GetAxis ("Gamepad Trigger") != 0.0f )
			return true;	
		
		return false;
	}
}
