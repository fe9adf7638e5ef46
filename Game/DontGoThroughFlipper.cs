using UnityEngine;
using System.Collections;
using System.Collections.Generic; //needed for Generic Collections

public class PhysicsData{

	public bool hit = false;
	public bool inFlipperSpace = false;
	public Vector2 bPosition;
	public Vector2 bDirection;
	public float bVelocity;
	public Vector2 fRotationVector;	
	public float fAngle;
	public float fTorque;
	public float fAngularMomentum;
	public Vector2 ballPositionInFlipperSpace;
	public Vector2 ballToFlipper;

	public static PhysicsData Lerp(PhysicsData pd1, PhysicsData pd2, float percentage){


		// pd is the same object as pd1, not a copy, so pd1 is overwritten with the blended values;
		// hit and inFlipperSpace keep pd1's values.
		PhysicsData pd = pd1;

		pd.bPosition = Vector2.Lerp(pd1.bPosition, pd2.bPosition, percentage);
		pd.bDirection = Vector2.Lerp(pd1.bDirection, pd2.bDirection, percentage);
		pd.bVelocity = Mathf.Lerp(pd1.bVelocity, pd2.bVelocity, percentage);

		pd.fRotationVector = Vector2.Lerp(pd1.fRotationVector, pd2.fRotationVector, percentage);
		pd.fAngle = Mathf.Lerp(pd1.fAngle, pd2.fAngle, percentage);
		pd.fTorque = Mathf.Lerp(pd1.fTorque, pd2.fTorque, percentage);
		pd.fAngularMomentum = Mathf.Lerp(pd1.fAngularMomentum, pd2.fAngularMomentum, percentage);

		pd.ballPositionInFlipperSpace = Vector2.Lerp(pd1.ballPositionInFlipperSpace, pd2.ballPositionInFlipperSpace, percentage);
		pd.ballToFlipper = Vector2.Lerp(pd1.ballToFlipper, pd2.ballToFlipper, percentage);

		return pd;
	}
}



public class DontGoThroughFlipper : MonoBehaviour {

	Flipper [] flippers;
	bool [] flipperInTheRunning;

	int numberOfPreviousSteps = 50;
	List<PhysicsData> [] physicsData;

	public float maxAngleOfImpact = 30;

	int [] framesToWaitLeft;
	public int framesToWait = 50;


	public AnimationCurve FlipperCollisionCurve;
	float FlipperEnd;
	float FlipperStart;
	float ballRadius;

	Rigidbody localRigidbody;

	public float activationRange = 40;

	public LayerMask FlipperLayer;
	public bool TestMode = false;

	void Awake () {

		ballRadius = GetComponent<SphereCollider>().radius;
		localRigidbody = rigidbody;
		List<Flipper> flippersLists = new List<Flipper>((Flipper[])FindObjectsOfType(typeof(Flipper)));
		List<Flipper> useTheSameFlippers = new List<Flipper>();

		foreach(Flipper f in flippersLists){
			if(f.UseDontGoThroughFlipper){
				useTheSameFlippers.Add(f);
			}
		}
		// Only flippers that opt in are tracked; every per-flipper array below uses this order and
		// length.
		flippers = useTheSameFlippers.ToArray();
		flipperInTheRunning = new bool[flippers.Length];

		// The collision curve is sampled from the first flipper's mesh and used for all flippers,
		// so they are expected to share one shape.
		FlipperCollisionCurve = bakeBallFlipperCollision();
		FlipperCollisionCurve.postWrapMode = WrapMode.Clamp;
		// The first and last key times bound the stretch of the flipper the curve covers.
		FlipperStart = FlipperCollisionCurve.keys[0].time;
		FlipperEnd = FlipperCollisionCurve.keys[FlipperCollisionCurve.keys.Length-1].time;

		physicsData = new List<PhysicsData>[flippers.Length];
		for(int i = 0; i < physicsData.Length; i ++){
			physicsData[i] = new List<PhysicsData>();
		}
		framesToWaitLeft = new int[flippers.Length];
	}

	void FixedUpdate () {
		
		// History is stored before the crossing check so the check sees this step's sample at
		// index 0.
		storePhysicsData ();

		//i made it work so only do the dont go through flipper mechanic when the ball is in the range of two flippers - X distance away from corresponding flipper.


		currentFrameHitCheck ();

		bool hit = false;
		for (int i = 0; i < flippers.Length && !hit; i++) {

			if(flipperInTheRunning[i] == true){
				
				Flipper flipper = flippers[i];
				
				bool interpolate = false;
				float percent = 0;
				int j = 0;
				
				//Check the previous X frames to see if the ball was at a state where it would crash into the flipper collision mesh
				for(int index = 0; index < physicsData[i].Count-1 && !interpolate; index ++){
					
					// Each value is the ball's height above the flipper surface curve; a change of
					// sign between two neighbouring samples means the ball crossed the surface.
					float Data1 = physicsData[i][index].ballPositionInFlipperSpace.y - FlipperCollisionCurve.Evaluate(physicsData[i][index].ballPositionInFlipperSpace.x);
					float Data2 = physicsData[i][index+1].ballPositionInFlipperSpace.y - FlipperCollisionCurve.Evaluate(physicsData[i][index+1].ballPositionInFlipperSpace.x);
					
					if( (Data1 < 0 && Data2 > 0) || (Data1 > 0 && Data2 < 0)){

						float range = Mathf.Abs(Data2 - Data1);
						// Fraction of the way from sample index to index+1 where the sign changes;
						// for Data1 = -2 and Data2 = 6, percent = 2/8 = 0.25.
						percent = Mathf.Abs(Data1)/range; 
						j = index;
						interpolate = true;
					}
				}

				// With no crossing found, j and percent stay 0, so the newest two samples are
				// blended at 0, which gives the newest sample itself.
				PhysicsData pd = PhysicsData.Lerp(physicsData[i][j], physicsData[i][j+1], percent);
				PhysicsData currentPD = physicsData[i][j+1];

				//If we determined a hit, only do so if the ball hit the flipper in the region on the CURVE. Sometimes the flipper is too high and touches the ball anyway.
				if(pd.ballPositionInFlipperSpace.x <= FlipperEnd  && pd.ballPositionInFlipperSpace.x >= FlipperStart && pd.ballPositionInFlipperSpace.y > -0.1f){

					hit = true;
					bool onlyOneFlipper = true;
					Vector2 directionForce = (pd.bPosition - currentPD.bPosition).normalized;

					Vector2 dir = Vector2.zero;
					for(int index = 0; index < flippers.Length; index ++){

						if(i != index){

							float distance = Vector3.Distance(flippers[index].transform.position, transform.position);

							// Another flipper counts only if it faces the other way, is closer
							// than the curve's end, and has history as deep as j+1.
							if(distance < FlipperEnd && flippers[index].Direction != flipper.Direction && j+1 < physicsData[index].Count){

								PhysicsData pdOther = PhysicsData.Lerp(physicsData[index][j], physicsData[index][j+1], percent);

								Vector2 endPosition = GetEndPosition(i, pd.fAngle, FlipperEnd);
								Vector2 endPositionOther = GetEndPosition(index, pdOther.fAngle, FlipperEnd);

								// The tips overlap when the left flipper's end lies to the right
								// of the other's end, or the reverse for a right flipper.
								if((flipper.Direction == FlipperDirection.Left && endPosition.x > endPositionOther.x ) 
								   || (flipper.Direction == FlipperDirection.Right && endPosition.x < endPositionOther.x)
								   ){


									onlyOneFlipper = false;



								
									float tipLength = 21;
									Vector2 tipPosition = GetEndPosition(i, pd.fAngle, tipLength);
									Vector2 otherTipPosition = GetEndPosition(index, pdOther.fAngle, tipLength);
									
									Vector2 calcDir = tipPosition - otherTipPosition;

									Vector2 perp;
									if(calcDir.x >= 0){
										// The perpendicular is taken on the side picked by the
										// sign of calcDir.x, and scaled to a fixed speed of 350.
										perp = MathP.RotateVector(calcDir, 90*Mathf.Deg2Rad);
									}else
										perp = MathP.RotateVector(calcDir, -90*Mathf.Deg2Rad);
									
									dir = perp.normalized * 350;
									
									
									// The other flipper is held off for framesToWait steps too, so
									// the next steps do not handle the same pinch again.
									framesToWaitLeft[index] = framesToWait;

								}
							}
						}
					}

					if(onlyOneFlipper == true){
						Vector2 tangentAtCollision = MathP.GetTangentOnAnimCurve(FlipperCollisionCurve, pd.ballPositionInFlipperSpace.x);
						if(flipper.Direction == FlipperDirection.Right)
							tangentAtCollision = MathP.ReflectVector(tangentAtCollision, Vector2.up);
						
						Vector2 rotatedTangent = MathP.RotateVector(tangentAtCollision, -pd.fAngle).normalized;
						Vector2 flipperRotationVector = MathP.RotateVector(rotatedTangent, 90*Mathf.Deg2Rad);
						
						// Speed along the flipper's rotation scales with distance from the pivot,
						// angular speed times the lever arm.
						float distX = (-pd.ballPositionInFlipperSpace.x);
						float angularVelocity = flipper.rigidbody.angularVelocity.magnitude;
						float flipperMagnitude = angularVelocity * distX;
						
						float impactAngle = TrueAngle(directionForce, flipperRotationVector);
						// Only the part of the ball's speed across the flipper's normal is kept,
						// and it is sent along the tangent.
						float tangentSpeed = Mathf.Sin(impactAngle) * rigidbody.velocity.magnitude;
						
						dir = (flipperRotationVector * flipperMagnitude) 
							+ (rotatedTangent*tangentSpeed);
					}

					// The ball is moved from the blended crossing point by twice one physics step
					// of the new velocity, to put it on the right side of the surface.
					Vector2 newBPosition = pd.bPosition + dir * Time.fixedDeltaTime * 2f;
					Vector3 testNewPos = Vector2To3(newBPosition, rigidbody.position.y);

					//Cast a ray in the direction of the new ball position to ensure that the ball doesn't go through an edge.
					//Since its already past that edge we only check the opposite direction. i.e :::/| will not happend becase it only goes to >\
					RaycastHit rayHit;
					// The ray is cast towards the new position only as far as that move, so the
					// ball is not pushed through other geometry.
					if(!Physics.Raycast(rigidbody.position, Vector2To3(dir, rigidbody.position.y), out rayHit, (rigidbody.position - testNewPos).magnitude)){
						rigidbody.position = new Vector3(newBPosition.x, rigidbody.position.y, newBPosition.y);
					}else{
						//Some slop from the raycast hit, so change our new ball position.
						rigidbody.position = rayHit.point - Vector2To3(dir.normalized) * ballRadius;
					}

					if(!rigidbody.isKinematic)
						rigidbody.velocity = new Vector3(dir.x, 0, dir.y);

					framesToWaitLeft[i] = framesToWait;
					// The history is cleared so the crossing just handled is not found again in
					// the next step.
					physicsData[i].Clear();

					if(TestMode == true){
						StartCoroutine(TempSwitchColor(flipper));
						Debug.Log("Through flipper");
					}
				}
			}
		}

	}

	void currentFrameHitCheck(){
		
		for(int index = 0; index < flippers.Length; index ++){

			if(flipperInTheRunning[index] == true){ //only check for physics data of the flippers in the running.

				// A flipper stays in the running only if this step finds a crossing at an allowed
				// angle.
				flipperInTheRunning[index] = false;
				Flipper flipper = flippers[index];

				PhysicsData currentPD;
				PhysicsData prevPD;


				if(getPhysicsData(index, out currentPD, out prevPD)){

					//Make sure a flipper is not in the process of getting to a position where it can continue to block the ball (no through it)
					if(framesToWaitLeft[index] == 0){

						// The ball has to lie within the collider's vertical bounds, widened by
						// the ball radius, unless the collider is disabled.
						float max = flipper.collider.bounds.max.y + ballRadius;
						float min = flipper.collider.bounds.min.y - ballRadius;

						//Do simple bounding box check or Collider Disabled - if a flipper is really far away from the ball we do not want to do this process.
						if((transform.position.y > min && transform.position.y < max) || !flipper.collider.enabled ){

							Vector3 cross3D2 = Vector3.Cross((Vector3)prevPD.ballToFlipper, (Vector3)prevPD.fRotationVector);
							Vector3 cross3D1 = Vector3.Cross((Vector3)currentPD.ballToFlipper, (Vector3)currentPD.fRotationVector);
							
							// The cross product z changes sign when the ball passes from one side
							// of the flipper's line to the other between two samples.
							if((cross3D1.z > 0 && cross3D2.z < 0) || (cross3D1.z < 0 && cross3D2.z > 0)){
									
								if(CheckCorrectImpactAngle(index)){
									currentPD.hit = true;
									flipperInTheRunning[index] = true;
								}
							}
						}
					}else{
						//keep track frames
						framesToWaitLeft[index]--;
					}
				}
			}
		}

	}

	void storePhysicsData(){

		for(int index = 0; index < flippers.Length; index ++){

			Flipper flipper = flippers[index];

			// Optimization to not do the data calling if the flipper is not close to being in the game. - if closer update everything else stop checking. only update the flipper once it's close enough. (check for this toggle on update)
			if(flipper.FlipperIsInUpdateRange()){

				float distance = Vector3.Distance(localRigidbody.position, flipper.rigidbody.position);
				
				//Distance of check - 40 (units)
				if(distance < activationRange){

					//factor is the value of inverted for a flipper if it's not a left flipper
					int factor =  (flipper.Direction == FlipperDirection.Left) ? -1 : 1;
					
					
					PhysicsData pd = new PhysicsData();
					// Newest sample goes at index 0; the list holds at most numberOfPreviousSteps
					// samples, and the oldest is dropped.
					physicsData[index].Insert(0, pd);
					if(physicsData[index].Count > numberOfPreviousSteps)
						physicsData[index].RemoveAt(numberOfPreviousSteps);



					//Flipper values
					float angle = flipper.rigidbody.rotation.eulerAngles.y;
					pd.fAngle = Mathf.Deg2Rad*angle;
					pd.fRotationVector = new Vector2(Mathf.Cos(pd.fAngle), Mathf.Sin(pd.fAngle));
					
					PhysicsData oldPD;
					if(physicsData[index].Count > 1)
						oldPD = physicsData[index][1];
					else
						oldPD = pd; //Default values were set in constructor

					Vector2 bPos = new Vector2(transform.position.x, 
					                           transform.position.z);
					pd.bPosition = bPos;

					Vector2 fBasePos = new Vector2(flipper.transform.position.x, flipper.transform.position.z);
					Vector2 fEndPos = new Vector2(fBasePos.x + pd.fRotationVector.x, 
					                              fBasePos.y - pd.fRotationVector.y);					
					// y in flipper space is the ball's distance from the flipper's centre line.
					pd.ballPositionInFlipperSpace.y = MathP.PointToLineDistance(bPos, fBasePos, fEndPos);
					
					
					Vector2 vectorToYFromFlipper = MathP.RotateVector(pd.fRotationVector, 90*Mathf.Deg2Rad);
					
					Vector2 newY = pd.ballPositionInFlipperSpace.y * vectorToYFromFlipper;
					Vector2 adjusted = new Vector2(bPos.x - newY.x, bPos.y + newY.y);
					
					
					Vector3 ball3D = (transform.position - flipper.transform.position);
					pd.ballToFlipper = new Vector2(ball3D.x, -ball3D.z);
					
					
					Vector3 cross3D1 = Vector3.Cross((Vector3) pd.ballToFlipper, (Vector3)vectorToYFromFlipper);

					pd.ballPositionInFlipperSpace.x = Vector2.Distance(adjusted, new Vector2(flipper.transform.position.x, flipper.transform.position.z));
					// The sign of the cross product z marks which side of the pivot the ball is
					// on, and factor mirrors the x axis for left flippers.
					pd.ballPositionInFlipperSpace.x *= cross3D1.normalized.z;
					pd.ballPositionInFlipperSpace.x *= factor;
					

					pd.bDirection = (pd.bPosition - oldPD.bPosition).normalized;
					
					flipperInTheRunning[index] = true;
					
				}else{

					//To make sure that we are not doing some calculations on old data
					if(physicsData != null && physicsData[index].Count > 0)
						physicsData[index].Clear();
				}
			}
		}

	}

	bool getPhysicsData(int index, out PhysicsData currentPD, out PhysicsData prevPD){
		if(physicsData[index].Count > 1){
			currentPD = physicsData[index][0];
			prevPD = physicsData[index][1];
			return true;
		}else{
			currentPD = null;
			prevPD = null;
			return false;
		}
	}

	//Make sure the ball wasn't shot at the bottom or the top of the flipper. It has to be close to the "center" of the flipper.
	bool CheckCorrectImpactAngle(int i){

		Vector2 rotationVector = physicsData[i][0].fRotationVector;

		Vector2 ballDir;
		ballDir = new Vector2();

		// Ball direction is the average of the newest two samples, or only one if just one exists.
		for(int k = 0; k < physicsData[i].Count && k < 2; k ++){
			ballDir += physicsData[i][k].bDirection;
		}
		ballDir = ballDir.normalized;

		float maxAngle = maxAngleOfImpact*Mathf.Deg2Rad;
		Vector2 line1 = MathP.RotateVector(new Vector2(rotationVector.x, -rotationVector.y), maxAngle+90*Mathf.Deg2Rad);
		Vector2 line2 = MathP.RotateVector(new Vector2(rotationVector.x, -rotationVector.y), -maxAngle+90*Mathf.Deg2Rad);
		
		Vector3 v1 = Vector3.Cross((Vector3)ballDir, (Vector3) line1);
		Vector3 v2 = Vector3.Cross((Vector3)ballDir, (Vector3) line2);
		
		// The hit counts only when the ball direction lies between the two lines, within
		// maxAngleOfImpact of the flipper's normal.
		return (v1.z > 0 && v2.z < 0);
	}

	Vector2 GetEndPosition(int flipperNumber, float angle, float length){

		Vector2 dir = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));
		dir.y = -dir.y;

		if(flippers[flipperNumber].Direction == FlipperDirection.Left){
			dir = -dir;
		}

		return Vector3To2(flippers[flipperNumber].transform.position) + dir*length;
	}

	float TrueAngle(Vector2 from, Vector2 to){

		float angle = Vector2.Angle(from, to) * Mathf.Deg2Rad;
		
		//Figuring out if it's -ve or +ve which means that the angle is clockwise or counter one
		Vector3 cross = Vector3.Cross(from, to).normalized;
		// Vector2.Angle has no sign, so the sign is taken from the cross product z: positive for
		// counter-clockwise, negative for clockwise.
		return angle*cross.z;
	}

	IEnumerator TempSwitchColor(Flipper f){

		TrailRenderer tr = GetComponent<TrailRenderer>();
		Color oldColor = new Color(0,1,0);	//setting is ok for setup
		
		tr.renderer.material.SetColor("_EmisColor", new Color(1, 0, 0));

		yield return new WaitForSeconds(0.5f);

		tr.renderer.material.SetColor("_EmisColor", oldColor);
	}

	//Bake the ball flipper collision
	AnimationCurve bakeBallFlipperCollision(){

		AnimationCurve flipperBallShape = new AnimationCurve();
		MeshCollider flipperCollider = flippers[0].GetComponent<MeshCollider>();
		Mesh flipperMesh = flipperCollider.sharedMesh;

		GameObject checkMesh = new GameObject("bakeBallFlipperCollision");
		// The test collider is placed far above the table so CheckSphere hits only it and no real
		// geometry.
		checkMesh.transform.position = new Vector3(0,10000,0);
		GameObject mainFlipper = new GameObject();
		mainFlipper.transform.parent = checkMesh.transform;
		mainFlipper.transform.localPosition = Vector3.zero;
		MeshCollider bakeCollider = mainFlipper.AddComponent<MeshCollider>(); 
		bakeCollider.sharedMesh = flipperMesh;

		float startPosition = 0;
		float stepSize = 0.1f;
		float startHeight = -20.0f;
		float stepHeight = 0.001f;

		// The sweep runs from 0 outwards in both directions; each column is stepped up from -20 in
		// steps of 0.001 and keys the first height where a ball-sized sphere overlaps.
		EvaluateFlipperBallCollision(flipperBallShape, checkMesh, startPosition, stepSize, startHeight, stepHeight);
		EvaluateFlipperBallCollision(flipperBallShape, checkMesh, startPosition, -stepSize, startHeight, stepHeight);


		return flipperBallShape;

	}

	float EvaluateFlipperBallCollision(AnimationCurve AC, GameObject root, float startPosition, float stepSize, float startHeight, float stepHeight){

		bool atPosition = false;
		while(!atPosition){

			bool hit = false;
			while(!hit){
				
				Vector3 newPositionCheck = new Vector3(startPosition, startHeight, 0) + root.transform.position;
				
				if(Physics.CheckSphere(newPositionCheck, ballRadius)){
					AC.AddKey(startPosition, -startHeight);
					hit = true;
				}
				
				startHeight += stepHeight;
				
				// A sweep ends at the first column where no overlap is found below 0.
				if(startHeight > 0){
					hit = true;
					atPosition = true;
				}
			}
			
			startPosition += stepSize;
		}


		return startPosition;
	}


	Vector2 Vector3To2(Vector3 V){
		return new Vector2(V.x, V.z);
	}

	Vector3 Vector2To3(Vector2 V){
		return new Vector3(V.x,0,V.y);
	}

	Vector3 Vector2To3(Vector2 V, float Y){
		return new Vector3(V.x,Y,V.y);
	}



}
