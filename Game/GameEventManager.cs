/*
 * Relays drain-cannon enter and exit events and Momo-hit events through one shared instance:
 * callers invoke a Trigger method, and every subscribed handler receives the ball's rigidbody or
 * no argument.
 */
using UnityEngine;

public class GameEventManager : SingletonMonoBehaviour<GameEventManager> {

    public delegate void OnEnterDrainCannon(Rigidbody ballRigidBody);
    public event OnEnterDrainCannon EnterDrainCannonEvent;

    public delegate void OnExitDrainCannon(Rigidbody ballRigidBody);
    public event OnExitDrainCannon ExitDrainCannonEvent;

    public delegate void OnMomoHit();
    public event OnMomoHit MomoHitEvent;

    public void TriggerEnterDrainCannon(Rigidbody rb)
    {
        // Invoking an event with no subscribers would throw, so the null check skips it.
        if (EnterDrainCannonEvent != null)
        {
            EnterDrainCannonEvent(rb);
        }
    }

    public void TriggerExitDrainCannon(Rigidbody rb)
    {
        if (ExitDrainCannonEvent != null)
        {
            ExitDrainCannonEvent(rb);
        }
    }

    public void TriggerMomoHit()
    {
        if (MomoHitEvent != null)
        {
            MomoHitEvent();
        }
    }
}
