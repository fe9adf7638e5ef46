/*
 * Moves a rigidbody door toward -Z each physics step, and after a hit from layer 12 sends it
 * toward +Z at lower speed for a set time. Cyvitra's physics is off during that retreat and back
 * on when forward motion resumes.
 */
using UnityEngine;
using System.Collections;

public class DeathtrapDoor : MonoBehaviour {
    /// <summary>
    /// Starts as movingForward, the enum's first member, so the door advances from the first
    /// physics step.
    /// </summary>
    DeathTrapDoorState state;

    float movingSpeed = 6f;
    float movingSpeedBackwards = 2.5f;
    /// <summary>
    /// At 2.5 units per second for 7 seconds, one retreat covers 17.5 units.
    /// </summary>
    float movingBackwardsTime = 7f;

    public BallController Cyvitra;
    public BallController Momo;

    enum DeathTrapDoorState {
        movingForward,
        MovingBackward,
        Stopped
    }

    void OnCollisionEnter(Collision other) {
        GameObject collider = other.collider.gameObject;
        if (collider.layer == 12) {
            // Repeated hits restart the timer rather than stacking retreats.
            StopAllCoroutines();
            StartCoroutine(MoveBackwards());
        } 

    }

    void Update () {
    }

    public void OnDoorOpenend() {
        StopAllCoroutines();
        Cyvitra.ActivatePhysics(0f);
        state = DeathTrapDoorState.movingForward;
    }

    IEnumerator MoveBackwards() {
        Cyvitra.DeactivatePhysics();
        state = DeathTrapDoorState.MovingBackward;
        yield return new WaitForSeconds(movingBackwardsTime);
        Cyvitra.ActivatePhysics(0f);
        state = DeathTrapDoorState.movingForward;
    }

    void FixedUpdate() {
        if(state == DeathTrapDoorState.movingForward) {
            rigidbody.MovePosition(rigidbody.position + Vector3.back * Time.fixedDeltaTime * movingSpeed);
        } else if(state == DeathTrapDoorState.MovingBackward) {
            rigidbody.MovePosition(rigidbody.position + Vector3.forward * Time.fixedDeltaTime * movingSpeedBackwards);
        }
    }
}
