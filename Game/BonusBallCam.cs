/*
 * Each frame, places the camera at its start position with x set to positionMovement percent of
 * the ball visuals' x, and tilts it about z by rotationMovement percent of the roller's z angle.
 */
using UnityEngine;

public class BonusBallCam : MonoBehaviour {

	BonusBallController ball;
	Vector3 startPosition;
	Vector3 startRotation;
	public float positionMovement = 75;
	public float rotationMovement = 10;


	// Use this for initialization
	void Start () {
		ball = (BonusBallController) FindObjectOfType(typeof(BonusBallController));
		startPosition = transform.position;
		startRotation = transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
	
		Vector3 newPosition = startPosition;
		newPosition.x = ball._pinballVisualsTransform.position.x * (positionMovement/100); 
		transform.position = newPosition;

		Vector3 newRotation = startRotation;

		float currentRotation = ball._roller.transform.eulerAngles.z;
		// Maps 0..360 to -180..180, so 350 becomes -10 and, at the default 10 percent, a tilt of
		// -1 degree.
		if (currentRotation > 180) {
			currentRotation -= 360;		
		}
		newRotation.z = currentRotation * (rotationMovement/100);

		transform.eulerAngles = newRotation;

	}
}
