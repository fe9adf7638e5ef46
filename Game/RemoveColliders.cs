/*
 * Once every listed trigger reports IsTriggered, the next Triggered event from any of them
 * disables all active child colliders and their renderers.
 */
using System;
using UnityEngine;

public class RemoveColliders : MonoBehaviour {

    public GameTrigger[] Triggers;
    // Use this for initialization
    void Start() {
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
            startSequence();
        }
    }

    /// <summary>
    /// A null or empty Triggers array counts as met.
    /// </summary>
    protected bool areConditionsMet() {
        if(Triggers != null) {
            foreach (GameTrigger trigger in Triggers) {
                if (!trigger.IsTriggered) return false;
            }
        }
        return true;
    }

    void startSequence() {
        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders) {
            collider.enabled = false;
            // Each collider's own game object must carry a renderer, since it is reached through
            // collider.renderer.
            collider.renderer.enabled = false;
        }
    }
}
