/*
 * Stops the ball from passing through colliders on layerMask between physics steps. Each step
 * casts a ray along the last movement, starting rayStartOffset behind the previous position. On a
 * hit, the ball is placed radius away from the surface and given a new velocity that grows with
 * how far along the hit collider's local x the contact lies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DontGoThroughThings : MonoBehaviour {
	
	public LayerMask layerMask;

	private Vector3 previousPosition;

	private Rigidbody myRigidbody;

	private float radius = 6f; //this is the radius of the ball

	public float flipperAngleReflection =0.5f;

	public float rayStartOffset;

	public bool TestMode = false;

		private bool prevFrameExecuted = false;

		private List<Vector3> previousPositions;

		private Transform Rays;

		private int index = 0;


	void Awake () {

		myRigidbody = rigidbody;
		previousPosition = myRigidbody.position;

		previousPositions = new List<Vector3>();
	}
	void Start () {

			if(TestMode){
			}
	}
	
	void FixedUpdate () {

		Vector3 directionForce = myRigidbody.position - previousPosition;
		Vector3 startPosition = previousPosition - (directionForce.normalized) * rayStartOffset;

		float length = rayStartOffset + directionForce.magnitude;

		//Avarage Direction
		previousPositions.Add(directionForce);
		// Only the last five step displacements are kept, and dir is their mean, used as the
		// incoming direction.
		if(previousPositions.Count > 5)
			previousPositions.RemoveAt(0);

		Vector3 dir;
		dir = new Vector3();
		foreach(Vector3 v in previousPositions){
			dir += v;
		}
		dir /= previousPositions.Count; 

		if(!prevFrameExecuted){

			//then see if it collided
			RaycastHit hit;
			if(Physics.Raycast (startPosition, directionForce, out hit, length, layerMask.value)){
						
				Vector3 normalizedReflectFlipper = new Vector3(hit.normal.x, 0, hit.normal.z).normalized;

				// A normal with negative z is negated so the push points toward positive z. This
				// branch keeps the raw normal, including its y part.
				if(hit.normal.z < 0)
					normalizedReflectFlipper = -hit.normal;

				myRigidbody.position = hit.point + normalizedReflectFlipper * radius;
					
				float velocity = myRigidbody.velocity.magnitude;
				
				myRigidbody.velocity = Vector3.zero;

				float multiplier = 0.8f;
				
				float x = hit.collider.transform.InverseTransformPoint(hit.point).x;
				// Local x between 5.5 and 18 maps to 0..1, so x=11.75 gives 0.5 and then bigger =
				// 20 + 0.5*180 = 110.
				x = (Mathf.Clamp(x, 5.5f, 18) - 5.5f)/(18 - 5.5f);

				float bigger = 20 + x * (200 - 20); //200 - max velocity, 20 - min velocity

				float add = bigger + velocity * multiplier;
				// The push blends the flattened normal with dir reflected about it, weighted by
				// flipperAngleReflection. It acts on a velocity that was zeroed just before.
				myRigidbody.AddForce( Vector3.Lerp(normalizedReflectFlipper, Vector3.Reflect(dir, normalizedReflectFlipper).normalized, flipperAngleReflection)
				                     *add , ForceMode.VelocityChange);


				if(TestMode)
					StartCoroutine(TempSwitchColor());
				
				// The next step skips the check, and the step after that clears the flag again.
				prevFrameExecuted = true;
			}

		}else{

			prevFrameExecuted = false;
		}

		// Stored after any correction so the next ray starts from where the ball was placed.
		previousPosition = myRigidbody.position;

	}


	IEnumerator TempSwitchColor(){
		
		TrailRenderer tr = GetComponent<TrailRenderer>();
		Color oldColor = new Color(0,1,0); //Setting is ok
		
		tr.renderer.material.SetColor("_EmisColor", new Color(1, 0, 0));
		
		yield return new WaitForSeconds(0.5f);
		
		tr.renderer.material.SetColor("_EmisColor", oldColor);
	}
}
