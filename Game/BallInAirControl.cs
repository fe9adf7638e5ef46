using UnityEngine;

public class BallInAirControl : MonoBehaviour {

	void Awake(){

		_localRigidbody = rigidbody;
		_localCollider = GetComponent<SphereCollider>();

		// The ray reaches the collider radius plus 0.2, so the ball counts as on the ground only
		// within 0.2 units of the surface.
		rayLength = _localCollider.radius + 0.2f;		//the 0.2 is a trial and error number

		// Runs before the constant force is assigned below, because the force vectors are built
		// from the gravity fields.
		SetValues();
		
		_localRigidbody.constantForce.force = OnGroundForces;

	}

	void Start(){

		// Unparented so the shadow does not inherit the ball's movement; FixedUpdate places it by
		// raycast each step.
		if(ShadowObject != null)
			ShadowObject.parent = null;

	}

	void FixedUpdate(){

		//To determine if the ball is in the air or close to the board we do a simple raycast downward
		//If inAir == true then we need to add a new constant force representing gravity

		RaycastHit hit; 

		//the 2^11 is the layer 11 - moving blocks layers
		if (Physics.Raycast (_localRigidbody.position, Vector3.down, out hit, Mathf.Infinity, 1 << 11)) {

			if(ShadowObject != null){
				ShadowObject.transform.position = hit.point + ShadowOffset;

				//Get the color of the shadow last time and keep the rgb values the same and changed the alpha based on the ball distance to the shadow.
				Color color = ShadowObject.renderer.material.color;
				// Alpha comes from the curve at distance over MaxShadowDistance; with the default
				// of 50, a hit 25 units below evaluates the curve at 0.5.
				ShadowObject.renderer.material.color = new Color(color.r, color.g, color.b, ShadowAlphaCurve.Evaluate(hit.distance/MaxShadowDistance));
			}
	

		}else{

			if(ShadowObject != null){
				// With nothing underneath, the shadow is made fully transparent instead of being
				// left where it was.
				ShadowObject.renderer.material.color = new Color(0,0,0,0);
			}
		
		}

		bool prevInAir = inAir;

		// When the downward ray finds nothing, hit.distance stays 0, so a ball with no layer-11
		// surface beneath it counts as in the air.
		inAir = (hit.distance > rayLength) || hit.distance == 0 ? true : false;

		// Gravity and the constant force are only rewritten on a change of state, so other scripts
		// can adjust them while the state holds.
		if(prevInAir != inAir){

			if(inAir){

				//Change the values of the constants because the ball has left the ground

				//change the value of the gravity
				Physics.gravity = new Vector3(0,-InAirGravity,0);
				
				//change the forces because they are constant. the values depend on what kind of ramp you are coming from
				_localRigidbody.constantForce.force = InAirForces;

			}else{		

				//Change them back cause the ball is back on grounf
				Physics.gravity = new Vector3(0,-OnGroundGravity,0);

				_localRigidbody.constantForce.force = OnGroundForces;

			}

		}

	}

	void OnDrawGizmos()
	{
		Gizmos.DrawRay(transform.position, transform.TransformDirection(Vector3.down));
	}

	public LayerMask layerMask;

	private bool inAir;
	private float rayLength;

	private Rigidbody _localRigidbody; 
	private SphereCollider _localCollider;

	public float OnGroundGravity;
	public float InAirGravity; 
	public Vector3 OnGroundForces;
	public Vector3 InAirForces; 

	public Transform ShadowObject;
	public Vector3 ShadowOffset = Vector3.zero;
	public AnimationCurve ShadowAlphaCurve;
	public float MaxShadowDistance = 50;

	private void SetValues(){
		SetOnGroundForces();
		SetInAirForces ();
	}

	private void SetOnGroundForces(){
		OnGroundForces = new Vector3 (0,-OnGroundGravity,- 50f);
	}

	private void SetInAirForces(){
		// The z term here has to stay at least as large as the z term of the ground force unless
		// the game runs in slow motion.
		InAirForces = new Vector3 (0, -InAirGravity, -1f); //this value (the -1f) has to be bigger or equal to the other one if the game is not slow motion
	}



	public bool ballInAir(){
		return inAir;
	}

	void OnDestroy(){

		_localRigidbody = null;
		ShadowObject=null;


	}

}
