/*
 * Turns the child colliders off while the object is above a set height and back on once it drops
 * below. The colliders switch only when the height is crossed.
 */
using UnityEngine;

public class SetColliderBasedOnHeight : MonoBehaviour
{
    Object[] Colliders;

    public float height;
    bool aboveHeight;

    // Use this for initialization
    void Start ()
    {
        Colliders = GetComponentsInChildren<Collider>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Comparisons are strict: with height 5, y 6 disables, y 5 changes nothing and y 4
        // enables. aboveHeight starts false, so an object that starts above the height is switched
        // off on the first frame.
        if (aboveHeight && this.transform.position.y < height)
        {
            aboveHeight = false;
            foreach (Collider col in Colliders)
            {
                // Skips colliders destroyed since Start cached them.
                if (col != null)
                {
                    col.enabled = true;
                }
            }
        }
        else if (!aboveHeight && this.transform.position.y > height)
        {
            aboveHeight = true;
            foreach (Collider col in Colliders)
            {
                if (col != null)
                {
                    col.enabled = false;
                }
            }

        }
    }
}
