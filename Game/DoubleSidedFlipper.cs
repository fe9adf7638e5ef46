/*
 * Drives a hinge-jointed flipper from the flipper inputs. Each frame, while the plunger is
 * controlled, the hinge motor is switched off and its spring switched on. Otherwise the left and
 * right inputs set the motor to plus or minus _speed, and swapDirection swaps which input gives
 * which sign. Releasing both inputs hands the flipper back to the spring.
 */
using UnityEngine;


/// <summary>
/// Can be moved between two angles and relies on GameInput to move around.
/// </summary>
public class DoubleSidedFlipper : MonoBehaviour
{
    public int _speed = 9999999;
    private Plunger plunger;
    private HingeJoint _localHinge;
    public bool swapDirection = false;
    public float minAngle;
    public float maxAngle;

    public AudioClip FlipperMoveSoundRight;
    public AudioClip FlipperMoveSoundleft;

    /// <summary>
    /// Needs a HingeJoint on this object and a Plunger in the scene. Applies the Inspector angle
    /// limits once at start.
    /// </summary>
    private void Start()
    {
        _localHinge = GetComponent<HingeJoint>();
        plunger = (Plunger)FindObjectOfType(typeof(Plunger));
        SetMinAngle(minAngle);
        SetMaxAngle(maxAngle);
    }

    private void Update()
    {
        if (plunger.IsControlled)
        {
            if (_localHinge.useMotor) {
                RemoveFlipperSpeed();
            }
        }
        else
        {
            bool flipperPressed = false;
            // GAME INPUT - RIGHT FLIPPER
            if (GameInput.Instance.FlipperRightDown)
            {
                AudioManager.Instance.Play(FlipperMoveSoundRight);
            }
            // GAME INPUT - LEFT FLIPPER
            if (GameInput.Instance.FlipperLeftDown)
            {
                AudioManager.Instance.Play(FlipperMoveSoundleft);
            }
            
            // If both inputs are held, the second check runs last and its negative speed wins.
            if (swapDirection && GameInput.Instance.FlipperRight || !swapDirection && GameInput.Instance.FlipperLeft)
            {
                flipperPressed = true;
                SetFlipperSpeed(_speed);
            }
            // Unswapped, FlipperRight gives -_speed; swapped, FlipperLeft does.
            if (swapDirection && GameInput.Instance.FlipperLeft || !swapDirection && GameInput.Instance.FlipperRight)
            {
                flipperPressed = true;
                SetFlipperSpeed(-_speed);
            }
            // OTHERWISE REMOVE SPEED
            if (!flipperPressed && _localHinge.useMotor) {
                RemoveFlipperSpeed();
            }
        }
    }

    private void RemoveFlipperSpeed()
    {
        _localHinge.useSpring = true;
        _localHinge.useMotor = false;
        JointSpring jsSR = _localHinge.spring;
        _localHinge.spring = jsSR;
    }

    /// <summary>
    /// JointMotor is a struct, so it is copied, changed and assigned back. Without the assignment
    /// the hinge keeps its old velocity.
    /// </summary>
    public void SetFlipperSpeed(float speed)
    {
        _localHinge.useSpring = false;
        _localHinge.useMotor = true;
        JointMotor jmSR = _localHinge.motor;
        jmSR.targetVelocity = speed;
        _localHinge.motor = jmSR;
    }

    /// <summary>
    /// Assigns only when the value differs, writing back the copied JointLimits struct.
    /// </summary>
    public void SetMaxAngle(float angle)
    {
        JointLimits limits = _localHinge.limits;
        if (limits.max != angle)
        {
            limits.max = angle;
            _localHinge.limits = limits;
        }
    }

    public void SetMinAngle(float angle)
    {
        JointLimits limits = _localHinge.limits;
        if (limits.min != angle)
        {
            limits.min = angle;
            _localHinge.limits = limits;
        }
    }
}
