/*
 * Spins this object about its local y axis. StartSpin picks a speed and duration within 20 percent
 * of the configured values and cancels any spin in progress. spin then slows the rotation linearly
 * to zero, waits until a rigidbody sits in the child trigger, and moves it to resetPosition.
 */
using UnityEngine;
using System.Collections;

public class Roulette : MonoBehaviour {
    public float startRotationSpeed = 500f;
	public float spinDuration = 10f;
	public Transform resetPosition;
	public Collider childCollider;

	private float rotationSpeed = 0;
	private ChildCollision childCol;

	private void Start() {
		// ChildCollision is attached at runtime so the child collider can report what rests in it.
		childCol = childCollider.gameObject.AddComponent<ChildCollision>();
	}

    private void Update() {
		transform.localEulerAngles += new Vector3(0f, rotationSpeed * Time.deltaTime, 0f);
	}

	public void StartSpin() {
		StopAllCoroutines();

		// With 500 and 10, the spin starts between 400 and 600 degrees per second and lasts 8 to
		// 12 seconds.
		float speed = startRotationSpeed + Random.Range(-0.2f * startRotationSpeed, 0.2f * startRotationSpeed);
		float duration = spinDuration + Random.Range(-0.2f * spinDuration, 0.2f * spinDuration);

		StartCoroutine(spin(speed, duration));
	}

	private IEnumerator spin(float speed, float duration) {
		float time = 0;

		while(time < duration) {
			rotationSpeed = Mathf.Lerp(speed, 0, time/duration);

			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}

		rotationSpeed = 0;

		while(!childCol.HasCollision) {
			yield return new WaitForEndOfFrame();
		}

		childCol.CollidedRigidbody.transform.position = resetPosition.position;
	}
}
