/*
 * Drives the camera between two modes. On load it flies from its start pose to plungerView, then
 * Update watches the plunger. While the plunger is controlled, the camera eases back to
 * plungerView. Once the plunger is released, the camera follows the ball, blending between the
 * bottom and top spike views by the ball's z inside cameraField. isAtOverview records the active
 * mode so each switch happens once, and every switch stops running coroutines first so only one
 * motion drives the transform.
 */
using UnityEngine;
using System.Collections;

public class PachinkoCamera : MonoBehaviour {
        public float introDuration = 3f;
	public float toPlungerDuration = 1f;
	public Transform plungerView;
	public Transform topSpikeView;
	public Transform bottomSpikeView;
	public Transform cameraField;

	private Roller ball;
	private Plunger plunger;
	private float bottomZ;
	private bool isAtOverview = true;
	private float topZ = 100;

	private void Start() {
		ball = (Roller)FindObjectOfType(typeof(Roller));
		plunger = (Plunger)FindObjectOfType(typeof(Plunger));

		// The field's z extent is its centre plus or minus half its z scale; a centre of 20 with
		// scale 10 gives 25 and 15.
		topZ = cameraField.transform.position.z + 0.5f * cameraField.transform.localScale.z;
		bottomZ = cameraField.transform.position.z - 0.5f * cameraField.transform.localScale.z;
		isAtOverview = true;

        StartCoroutine(GoToView(plungerView.position, plungerView.rotation, introDuration));
    }

	private void Update() {
		if(plunger.IsControlled && !isAtOverview) {
			GoToOverview();
		} else if (!plunger.IsControlled && isAtOverview) {
			StopAllCoroutines();
			isAtOverview = false;
			StartCoroutine(SpikeView());
		}
		
		
	}
	
	public void GoToOverview () {
		StopAllCoroutines();
		isAtOverview = true;
		StartCoroutine(GoToView(plungerView.position, plungerView.rotation, toPlungerDuration));
	}
	
	/// <summary>
	/// Eases position and rotation from the current pose over duration seconds, then snaps exactly
	/// to the target. A duration of zero or less snaps at once.
	/// </summary>
	private IEnumerator GoToView (Vector3 toPosition, Quaternion toRotation, float duration) {
		Vector3 fromPosition = transform.position;
		Quaternion fromRotation = transform.rotation;
		
		AnimationCurve easeInOut = AnimationCurve.EaseInOut(0,0,1,1);
		
		float time = 0f;
		
		while(time < duration && duration > 0) {
			transform.position = Vector3.Lerp(fromPosition, toPosition, easeInOut.Evaluate(time/duration));
			transform.rotation = Quaternion.Lerp(fromRotation, toRotation, easeInOut.Evaluate(time/duration));
			
			time += Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		transform.position = toPosition;
		transform.rotation = toRotation;
	}
	
	//Follow the ball
	private IEnumerator SpikeView() {
		Vector3 fromPosition = transform.position;
		Quaternion fromRotation = transform.rotation;

		AnimationCurve easeInOut = AnimationCurve.EaseInOut(0,0,1,1);
		
		float time = 0f;

		while(true) {
			//Lerp between top and bottom positions
			float minZ = Mathf.Min(bottomZ, topZ);
			float maxZ = Mathf.Max(bottomZ, topZ);
			// Maps the clamped ball z into 0..1. With bottom 0, top 10 and the ball at 2.5, the
			// ratio is 0.25, a quarter of the way from bottomSpikeView to topSpikeView.
			float ratio = (Mathf.Clamp(ball.transform.position.z, minZ, maxZ)  - minZ) / (maxZ - minZ);

			Vector3 position = Vector3.Lerp(bottomSpikeView.transform.position, topSpikeView.transform.position, ratio);
			Quaternion rotation = Quaternion.Lerp(bottomSpikeView.transform.rotation, topSpikeView.transform.rotation, ratio);

			// For the first second the camera eases from where it was toward the moving target;
			// after that it tracks the target directly.
			if(time < 1f) {
				transform.position = Vector3.Lerp(fromPosition, position, easeInOut.Evaluate(time/1f));
				transform.rotation = Quaternion.Lerp(fromRotation, rotation, easeInOut.Evaluate(time/1f));
				
				time += Time.deltaTime;
			} else {
				transform.position = position;
				transform.rotation = rotation;
			}

			yield return new WaitForEndOfFrame();
		}
	}
}
