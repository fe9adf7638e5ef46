/*
 * A Guard that always walks, steering toward the player, or toward InitPosition while walkingBack
 * until it is within Speed units of it.
 */
using UnityEngine;

public class HomingGuard : Guard {

    protected override void Start(){
        walking = true; //Never stops walking
        base.Start ();
    }

    protected override void UpdateGuard() {

        if(!walkingBack) {
            lookAt(momo);
        } else if(Vector3.Distance(this.transform.position, InitPosition) < Speed){
            walkingBack = false;  //stop it
        } else {
            lookAt(InitPosition);
        }

        base.UpdateGuard();
    }
}
