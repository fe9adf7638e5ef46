/*
 * Keeps a homing guard still until StartHoming, with no knock-back or walking until then.
 * StopHoming halts it and turns it back to face Momo.
 */
using System.Collections;
using UnityEngine;

public class FryGuard : HomingGuard
{
    bool homing = false;
    float homingRecoilDistance;

    protected override void Start()
    {
        base.Start();
        // Saves the recoil distance and zeroes it, so hits don't push the guard before homing.
        homingRecoilDistance = RecoilDistance;
        RecoilDistance = 0;
        walking = false;
    }

    public void PlayBellHit()
    {
        anim.CrossFade("hit bell and laugh", 0.6f);
    }

    public void StartPatrol() {
        lookAt(momo);
        anim.CrossFade(Idle, 0.2f);
    }

    public void StartHoming()
    {
        RecoilDistance = homingRecoilDistance;
        walking = true;
        homing = true;
        // After one second, adds a capsule collider unless one already exists.
        StartCoroutine(AddCollider());
    }

    IEnumerator AddCollider() {
        yield return new WaitForSeconds(1);
        if (gameObject.GetComponent<CapsuleCollider>() == null) {
            CapsuleCollider cc = gameObject.AddComponent<CapsuleCollider>();
            cc.center = new Vector3(0, 5.76f, 0);
            cc.radius = 6.5f;
            cc.height = 25;
            cc.direction = 1;
        }
    }

    public void StopHoming()
    {
        walking = false;
        homing = false;
        lookAt(momo);
        anim.CrossFade(Idle, 0.2f);
    }

    protected override void UpdateGuard()
    {
        // The base homing logic runs only while homing.
        if (homing)
            base.UpdateGuard();
    }
}
