/*
 * Moves its object toward negative z at the ball's Speed times speedMultiplier, and destroys it
 * once it is more than two block sizes behind the ball's z.
 */
using UnityEngine;

public class EnvironmentObject : MonoBehaviour {

	public BonusBallController Ball;
	public EnvironmentSpawner EnvironmentSpawner;
	public float BlockSize;
	private float Zposition;
	private float speed;

	public float speedMultiplier;


	// Update is called once per frame
	void Update () {

		if (Ball != null)
		{
			Zposition = Ball.transform.position.z;
			speed = Ball.Speed * speedMultiplier;
		}
		if (transform.position.z < Zposition - 2 * BlockSize) {
			Destroy (gameObject);
		
		}
		transform.position +=  speed * Time.deltaTime * -Vector3.forward;
	}
}
