/*
 * Trigger that, on its first overlap with something that is not an obstacle, disables itself,
 * crashes the assigned ball, levels the ball's visuals and removes the bonus camera script.
 */
using UnityEngine;

public class EnvironmentObstacle : MonoBehaviour {

	public BonusBallController Ball;

	// Use this for initialization
	void Start () {
		collider.enabled = true;

	}
	
	void OnTriggerEnter(Collider other) {

		if (collider.enabled == true &&
		    other.GetComponent<EnvironmentObstacle>() == null)
		{
			collider.enabled = false;

			if (Ball == null)
			{
				return;
				
			}
			Ball.Crash();
			Ball._pinballVisualsTransform.localEulerAngles = Vector3.zero;

			BonusBallCam cam = (BonusBallCam)FindObjectOfType(typeof(BonusBallCam));
			if (cam != null)
				Destroy(cam);

		}
	}
}
