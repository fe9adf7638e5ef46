/*
 * Moving obstacle that walks forward each frame. When Momo comes within Difficulty times 40 units,
 * it turns toward Momo and speeds up toward twice its base speed while facing it. Once Momo is
 * farther away, the extra speed eases back toward zero.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

    [HideInInspector]
    public float Speed;

    public bool Static;
    
    private GameObject momo;

    private float extraSpeed;
    private bool lookingAtMomo;
    // Use this for initialization
    void Start() {
        momo = GameObject.FindGameObjectWithTag("Momo");
    }

    // Update is called once per frame
    void Update() {
        if (!Static) {
            float distance = Vector3.Distance(momo.transform.position, transform.position);
            if (distance < SingletonMonoBehaviour<ObstacleSpawner>.Instance.Difficulty*40) {
                lookAt(momo);
                if(lookingAtMomo){
                    accelerateTo(Speed*2);
                }
            }else if(extraSpeed>0.1f) {
                accelerateTo(Speed);
            }
            walkForward();
        }
    }

    private void accelerateTo(float targetSpeed) {
        // Each frame extraSpeed closes about 8 times deltaTime of the gap; with Speed 5 and a
        // target of 10 it approaches 5.
        extraSpeed = Mathf.Lerp(extraSpeed, (targetSpeed-Speed), Time.deltaTime * 8);
    }

    protected void walkForward() {
        rigidbody.MovePosition(rigidbody.position + transform.forward * (Speed+extraSpeed) * Time.deltaTime);
    }

    protected virtual void lookAt(GameObject focus) {
        lookAt(focus.transform.position);
    }

    protected virtual void lookAt(Vector3 focus) {
        lookAt(focus, 3);
    }

    protected virtual void lookAt(Vector3 focus, float dampening) {
        float angle = transform.localEulerAngles.y;
        transform.LookAt(focus);
        Vector3 localEuler = transform.localEulerAngles;
        float newY = localEuler.y;
        // Unwraps the angle across 0/360: from 350 to a new 10 the difference is -340, so newY
        // becomes 370 and the lerp turns 20 degrees through 360 instead of 340 degrees back.
        if(Mathf.Abs(newY - angle) > 180){
            if (angle > 180) {
                newY += 360;
            }else {
                newY -= 360;
            }
            lookingAtMomo = false;
        } else {
            if (newY - angle < 45){
                lookingAtMomo = true;
            }
        }
        angle = Mathf.Lerp(angle, newY, Time.deltaTime * dampening);
        transform.localEulerAngles = new Vector3(0, angle, 0);
    }
   
}
