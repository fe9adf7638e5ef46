/*
 * Alternates throwing and chasing. It throws a knife every TimeBetweenNinjaStars seconds until
 * NumberOfKnives have been thrown, then walks toward the player for HomingTimeInSeconds before
 * resetting the count. With the default infinite time, it never resets.
 */
using UnityEngine;

public class HomingTurretGuard : TurretGuard {
    int knivesThrown = 0;
    public int NumberOfKnives = 1;
    public float HomingTimeInSeconds = float.PositiveInfinity;
    float homingTimer = 0f;
   
    protected override void knifeThrown() {
        knivesThrown++;
        base.knifeThrown();
    }

    protected override void UpdateGuard() {
        if(knivesThrown < NumberOfKnives) {
            if(!throwing) {
                lookAt(momo);
            } else { 
                if(!anim.IsPlaying("idle knife throw"))
                    anim.CrossFade("idle knife throw",0.2f);
                lookAt(lastKnownPositionOfMomo);
            }

            if(knifeTimer > TimeBetweenNinjaStars) {
                knifeTimer = 0f;
                throwKnife();
            } else {
                knifeTimer += Time.deltaTime;
            }
        } else {
            // True only on the first chase frame, because homingTimer grows each chase frame until
            // the reset.
            if(homingTimer == 0f)
                walking = true;

            if(homingTimer > HomingTimeInSeconds) {
                knivesThrown = 0;
                walking = false;
                homingTimer = 0f;
            } else {

                if(!walkingBack) {
                    lookAt(momo);
                } else if(Vector3.Distance(this.transform.position, InitPosition) < Speed){
                    walkingBack = false;  //stop it
                } else {
                    lookAt(InitPosition);
                }
                homingTimer += Time.deltaTime;
            }
        }
    }
}
