/*
 * Reveals a group of child targets the first time something enters this trigger, and forwards each
 * target's hit to OnHitTarget. Start finds the targets, including inactive ones, and subscribes to
 * them. OnTriggerEnter activates the targets and their parents, then turns off its own collider
 * and component.
 */
using UnityEngine;
using System;

public class PrecisionStrikeTrigger : MonoBehaviour {

    public int totalTargets = 0;

    private GameObject localGameObject;
    private GameObject[] targets;
    
    public TargetEvent OnHitTarget;

    void Start() {
        localGameObject = gameObject;
        PrecisionStrikeTarget[] targetComponents = transform.GetComponentsInChildren<PrecisionStrikeTarget>(true);
        // Any inspector value of totalTargets is replaced by the count found here.
        totalTargets = targetComponents.Length;
        targets = new GameObject[totalTargets];
        for (int i = 0; i < totalTargets; i++) {
            targets[i] = (targetComponents[i]).gameObject;
            targetComponents[i].Triggered += onHitTarget;
        }
    }

    private void onHitTarget(GameTrigger trigger, EventArgs args) {
        if (OnHitTarget != null) {
            OnHitTarget(args);
        }
    }

    void OnTriggerEnter() {
        for (int i = 0; i < totalTargets; i++) {
            targets[i].SetActive(true);
            targets[i].transform.parent.gameObject.SetActive(true);
        }
        localGameObject.collider.enabled = false;
        enabled = false;
    }

    public void DisableTargets() {
        for (int i = 0; i < totalTargets; i++) {
            targets[i].SetActive(false);
        }
    }

}
