/*
 * Watches a set of triggers and, whenever any of them fires, sets every animation state on this
 * object to a tenth of normal speed if all are triggered, or back to normal speed otherwise.
 */
using System;
using UnityEngine;

public class MovingGate : MonoBehaviour {

    public GameTrigger[] Triggers;
	// Use this for initialization
	void Start () {
        attachEvents();
	}

    private void attachEvents() {
        if(Triggers != null) {
            foreach (GameTrigger trigger in Triggers) {
                trigger.Triggered += trig_Triggered;
            }
        }
    }

    private void trig_Triggered(GameTrigger trigger, EventArgs args) {
        if (areConditionsMet()) {
            slowDown();
        }else {
            speedUp();
        }
    }

    /// <summary>
    /// A null or empty Triggers array counts as all conditions met.
    /// </summary>
    protected bool areConditionsMet() {
        if (Triggers != null) {
            foreach (GameTrigger trigger in Triggers) {
                if (!trigger.IsTriggered) return false;
            }
        }
        return true;
    }

    void slowDown() {
        foreach (AnimationState state in animation) {
            state.speed = 0.1f;
        }

    }

    void speedUp() {

        foreach (AnimationState state in animation) {
            state.speed = 1f;
        }
    }
}
