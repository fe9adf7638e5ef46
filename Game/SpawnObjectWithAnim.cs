/*
 * Animates an object falling into place and later sinking away. Start lifts it above its placed
 * position, and Update drops it, bounces it and settles it. End, called from ArenaWave's cleanup,
 * starts a removal phase in which Update sinks the object below where it was at that moment and
 * then deactivates it. One timer drives both phases and is reset by End.
 */
using UnityEngine;

public class SpawnObjectWithAnim : MonoBehaviour
{
    public bool OnlyDropOnLessThen3Hearts = false;
    
    float DropSpeed = 400f;
    float DropTime = 1.2f;
    float BounceTime = 0.35f;
    float BounceHeight = 12f;

    Vector3 origPosition;
    float timer;

    bool dropped;

    float RemoveDropSpeed = 40f;
    float RemoveDropTime = 2.5f;

    bool RemoveAnim;

	// Use this for initialization
	void Start ()
    {
        origPosition = transform.position;
        // The object starts 400 * 1.2 = 480 units above its placed position, the distance the
        // first phase covers in DropTime.
        transform.position = origPosition + Vector3.up * DropSpeed * DropTime;

        if (OnlyDropOnLessThen3Hearts && InventoryManager.Instance.LivesLeft >= 3)
        {
            gameObject.SetRecursivelyActive(false);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (!dropped)
        {
            // Phases run as follows: 0 to 1.2 s is a linear fall, 1.2 to 1.55 s an ease-out rise
            // of 12 units, and 1.55 to 1.9 s an ease-in return. After that, dropped is set.
            if (timer <= DropTime)
            {
                transform.position = Vector3.Lerp(origPosition + Vector3.up * DropSpeed * DropTime, origPosition, timer / DropTime);
            }
            else if (timer <= DropTime + BounceTime)
            {
                transform.position = Vector3.Lerp(origPosition, origPosition + Vector3.up * BounceHeight, AnimationCurves.Instance.EaseOut.Evaluate( (timer - DropTime) / BounceTime));
            }
            else if (timer <= DropTime + BounceTime + BounceTime)
            {
                transform.position = Vector3.Lerp(origPosition + Vector3.up * BounceHeight, origPosition, AnimationCurves.Instance.EaseIn.Evaluate( (timer - (DropTime + BounceTime)) / BounceTime));
            }
            else
            {
                dropped = true;
            }
               
            timer += Time.deltaTime;
        }


        // Removal waits for dropped. If End runs mid-drop, the drop replays from timer 0 toward
        // the position End recorded before removal begins.
        if (dropped && RemoveAnim)
        {
            if(timer <= RemoveDropTime)
            {
                // Sinks 40 * 2.5 = 100 units over 2.5 s, after which the object deactivates.
                transform.position = Vector3.Lerp( origPosition, origPosition + (Vector3.down * RemoveDropSpeed * RemoveDropTime), AnimationCurves.Instance.EaseIn.Evaluate(timer / RemoveDropTime ) );

                timer += Time.deltaTime;
            }
            else
            {
                gameObject.SetRecursivelyActive(false);
            }

        }
	}

    public void End()
    {
        RemoveAnim = true;
        origPosition = transform.position;
        timer = 0;

        // Colliders stay off for the whole removal.
        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            col.enabled = false;
        }
    }
}
