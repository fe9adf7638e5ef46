/*
 * Each trigger entry, up to MaxHits, slides the parent along its local z axis by one share of
 * Distance, spread over physics steps. The final allowed move also calls trigger. With MaxHits 0
 * nothing ever moves.
 */
using System.Collections;
using UnityEngine;

public class MovingBlock : GameTriggerOnce {

    public int MaxHits;
    private int currentHit;
    public float Distance;
    public bool backwards = false;
    private int animSteps = 20;

    void Start() {
	
    }

    protected void OnTriggerEnter() {
        if(currentHit < MaxHits) {
            currentHit++;
            StartCoroutine(Move());
        }
    }

    IEnumerator Move() {
        bool moving = true;
        int counter = 0;
        while(moving) {
            yield return new WaitForFixedUpdate();
            // With Distance 10 and MaxHits 2, each step moves 0.25; backwards reverses the sign.
            float dist = Distance / MaxHits / animSteps;
            transform.parent.Translate(new Vector3(0, 0, backwards ? -dist : dist), Space.Self);
            counter++;
            if (counter > animSteps) {
                moving = false;
            }
            if (currentHit == MaxHits) {
                trigger();
            }
        }
    }
}
