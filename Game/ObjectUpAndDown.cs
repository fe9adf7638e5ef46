/*
 * Moves the object between its starting height and a point height units above it, taking one
 * second each way and pausing delay seconds at each end. Each leg starts the next one as a new
 * coroutine with the direction flipped.
 */
using System.Collections;
using UnityEngine;

public class ObjectUpAndDown : MonoBehaviour {
    public float delay = 5f;
	public float height = 5f;
	
	private Vector3 position;
	private float bottomHeight;
	private float topHeight;

	private void Start() {
		// Only y is changed from here on; x and z keep the values they had at Start.
		position = transform.position;
		bottomHeight = position.y;
		topHeight = bottomHeight + height;

		StartCoroutine(Move(true));	
	}

	private IEnumerator Move(bool up) {
		float time = 0;
		float duration = 1;
		float from = up ? bottomHeight : topHeight;
		float to = up ? topHeight : bottomHeight;
		
		while(time < duration) {
			position.y = Mathf.Lerp(from, to, time / duration);
			transform.position = position;
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(delay);

		StartCoroutine(Move(!up));
	}
}
