/*
 * Canon that locks the ball but waits for an outside FireCanon call instead of firing on its own.
 * The body and force from the last StartCanonRoutine are kept for that call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlaymakerAutoCanon : AutoCanon {

    bool isLocked;
    Rigidbody rb;
    Vector3 f;

    public bool IsLocked { get { return isLocked; } }

    protected override void StartCanonRoutine(float loadTime, Rigidbody rbToShoot, Vector3 force) {
        rb = rbToShoot;
        f = force;
        StartCoroutine(LoadCanon(rb));
    }

    IEnumerator LoadCanon(Rigidbody rbToShoot) {
        yield return StartCoroutine(Lock(rbToShoot));
        isLocked = true;
    }

    public void FireCanon() {
        Fire(rb, f);
        isLocked = false;
    }

}
