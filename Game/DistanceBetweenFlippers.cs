/*
 * At start, moves each child Flipper along its local x, placing left flippers at +24.15 and right
 * flippers at -24.15, and deactivates each one while it moves.
 */
using UnityEngine;

public class DistanceBetweenFlippers : MonoBehaviour {

	float distance = 24.15f;

	void Start () {

		Flipper[] flippers = GetComponentsInChildren<Flipper>();
		foreach(Flipper f in flippers){
			f.gameObject.SetRecursivelyActive(false);
			Vector3 v = f.transform.localPosition;
			v.x = (f.Direction == FlipperDirection.Left) ? distance : -distance ;
			f.transform.localPosition = v;
			f.gameObject.SetRecursivelyActive(true);
		}
	}
}
