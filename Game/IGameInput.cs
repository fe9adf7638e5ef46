/*
 * Defines the input surface the game reads flippers, plunger, pause, back, submit and a steering
 * axis from, whatever the platform. Subclasses implement the protected raw queries. Each public
 * property wraps one query with UpdateIfNecessary, so the subclass's UpdateInput runs at most once
 * per frame and only while GameManager reports play. GetInputFromType gives enum-keyed access to
 * the plunger, pause, back and quit queries without that refresh. The owner calls UpdateAxis to
 * sample the stick into currentVertical, and the plunger edge checks compare the live axis against
 * that sample.
 */
using UnityEngine;
using System;

public enum InputType { PlungerDown, PlungerUp, Plunger, QuitUp, QuitDown, PauseUp, PauseDown, BackButtonDown, BackButtonUp };

public abstract class IGameInput
{
    /// <summary>
    /// Used only as the fallback when no "UseTiltControl" value is stored yet.
    /// </summary>
    private const bool TiltControlIsDefault = true;
    /// <summary>
    /// Target magnitude and SmoothDamp time for steering by touch instead of tilt;
    /// MobileGameInput.PressFloatControls uses both.
    /// </summary>
    protected const float tiltPressAxisStrength = 0.92f;
    protected const float tiltPressDampTime = 0.32f;
	#region Public Variables
    /// <summary>
    /// Starts false and GameInput keeps it false for PcInput; MobileGameInput steers by tilt only
    /// when this and TapToFly are both true.
    /// </summary>
    public bool supportsTiltControl;
	#endregion
 
    //Track the current vertical position (set each FixedUpdate)
    protected float currentVertical;
    //Should all player input be locked
    protected bool m_bLockInputs;

    /// <summary>
    /// Reached only through UpdateIfNecessary; it recomputes any per-frame state that the other
    /// queries then read.
    /// </summary>
    protected abstract void UpdateInput();

    protected abstract bool isKeyboardUsed();

    protected abstract bool flipperLeftDown();
    protected abstract bool flipperLeft();
    protected abstract bool flipperLeftUp();

    protected abstract bool flipperRightDown();
    protected abstract bool flipperRight();
    protected abstract bool flipperRightUp();

    protected abstract bool touchedCenterScreen();

    protected abstract bool PauseDown();
    protected abstract bool PauseUp();

    //has a number of different inputs that cause the plunger to drop
    //  and that number might change between computer and console
    //  and phone. So we've passed all of that through this API call.
    protected abstract bool PlungerDown();
    protected abstract bool PlungerUp();
    protected abstract bool Plunger();

    //Create the logic for the keys used to back 
    protected abstract bool backButtonDown();
    protected abstract bool backButtonUp();

	//Whether the default PC esc/console quit button was pressed
    protected abstract bool QuitDown();
    protected abstract bool QuitUp();

	//Used to track if the Submit button (X on xbox/ Spacebar on PC) was pressed
    protected abstract bool submitButtonUp();
    protected abstract bool submitButtonDown();

	//Tracks Floating right/left axis of the computer.

    protected abstract Vector3 floatAxis();
    public abstract void ResetFloatAxis();
    public abstract void SetFloatAxisLeft();
    public abstract void SetFloatAxisRight();
	
    public abstract void UpdateAxis();

    /// <summary>
    /// Writes the stored tilt setting back to itself, or TiltControlIsDefault when none is stored,
    /// so the key exists from now on; tapToFlyInit stays false, so the first TapToFly read still
    /// re-reads it.
    /// </summary>
    public IGameInput() : base()
    {
        PlayerPrefsX.SetBool("UseTiltControl", PlayerPrefsX.GetBool("UseTiltControl", TiltControlIsDefault));
        tapToFly = PlayerPrefsX.GetBool("UseTiltControl");
    }


    #region Properties
    public bool LockInputs
    {
        get { return m_bLockInputs; }
        set { m_bLockInputs = value; }
    }
    #endregion

    /// <summary>
    /// Starts at 0, so the first read on any later frame triggers an update.
    /// </summary>
    private int lastFrameUpdated = 0;
	
    /// <summary>
    /// The once-per-frame guard protects edge flags: in MobileGameInput a second UpdateInput in the
    /// same frame clears FlipperLeftDown while the touch is still held, so a second reader would
    /// miss the press. While not playing, no update runs and queries return the state left by the
    /// last update.
    /// </summary>
    private void UpdateIfNecessary()
    {
        if ((lastFrameUpdated < Time.frameCount)
            && GameManager.Instance.IsPlaying)
        {
            UpdateInput();
            lastFrameUpdated = Time.frameCount;
        }
    }

    public void UpdateController()
    {
    }

    public bool KeyboardUsed
    {
        get { UpdateIfNecessary(); return isKeyboardUsed(); }
    }

    public bool FlipperLeftDown
    {
        get { UpdateIfNecessary(); return flipperLeftDown(); }
    }
    public bool FlipperLeft
    {
        get { UpdateIfNecessary(); return flipperLeft(); }
    }
    public bool FlipperLeftUp
    {
        get { UpdateIfNecessary(); return flipperLeftUp(); }
    }
    public bool FlipperRightDown
    {
        get { UpdateIfNecessary(); return flipperRightDown(); }
    }
    public bool FlipperRight
    {
        get { UpdateIfNecessary(); return flipperRight(); }
    }

    public bool FlipperRightUp
    {
        get { UpdateIfNecessary(); return flipperRightUp(); }
    }

    public bool BackButtonDown
    {
        get { UpdateIfNecessary(); return backButtonDown(); }
    }

    public bool BackButtonUp
    {
        get { UpdateIfNecessary(); return backButtonUp(); }
    }

    public bool SubmitButtonUp
    {
        get { UpdateIfNecessary(); return submitButtonUp(); }
    } 

    public bool SubmitButtonDown
    {
        get { UpdateIfNecessary(); return submitButtonDown(); }
    }

    public bool TouchedCenterOfScreen
    {
        get { UpdateIfNecessary(); return touchedCenterScreen(); }
    }

    private bool tapToFly;
    private bool tapToFlyInit = false;
    /// <summary>
    /// The stored value is read once and cached; every later read returns the cache until the
    /// setter changes it.
    /// </summary>
    public bool TapToFly
    {
        get
        {
            if (!tapToFlyInit)
            {
                tapToFly = Convert.ToBoolean(PlayerPrefs.GetInt("UseTiltControl", Convert.ToInt32(false)));
                tapToFlyInit = true;
            }
            return tapToFly;
        }
        // Saves to disk at once and refreshes the cache, so the next read agrees without touching
        // PlayerPrefs.
        set
        {
            PlayerPrefs.SetInt("UseTiltControl", Convert.ToInt32(value));
            PlayerPrefs.Save();
            tapToFly = value;
        }
    }

    /// <summary>
    /// Calls the raw queries directly, skipping UpdateIfNecessary, so only state the subclass reads
    /// live from Unity is current here. Every InputType value has a case; default is reached only
    /// by a value cast from an out-of-range integer.
    /// </summary>
    public bool GetInputFromType(InputType b)
    {
        switch(b)
        {
            case InputType.PauseUp:
                return PauseUp();
            case InputType.PauseDown: 
                return PauseDown();
            case InputType.BackButtonDown:
                return backButtonDown();
            case InputType.BackButtonUp:
                return backButtonUp();
            case InputType.PlungerDown:
                return PlungerDown();
            case InputType.PlungerUp:
                return PlungerUp();
            case InputType.Plunger:
                return Plunger();
            case InputType.QuitDown:
                return QuitDown();
            case InputType.QuitUp:
                return QuitUp();
            default: 
                return false;
        }
    }

    /// <summary>
    /// x carries the left/right steering value, -1 to 1; the subclass decides how it is formed.
    /// </summary>
    public Vector3 FloatAxis
    {
        get { UpdateIfNecessary(); return floatAxis(); }
    }
}
