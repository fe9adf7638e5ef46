using UnityEngine;

/// <summary>
/// Background tile that moves along with the ball and jumps back behind it once it has passed.
/// </summary>
public class BackgroundObject : MonoBehaviour {

	BonusBallController Ball;
	public float ObjectSize;
	private float Zposition;
	private float speed;

	// Use this for initialization
	void Start () {
		Ball = (BonusBallController) FindObjectOfType(typeof(BonusBallController));

	}
	
	// Update is called once per frame
	void Update () {
		if (Ball != null)
		{
			Zposition = Ball.transform.position.z;
			speed = Ball.Speed;

		}
		// A tile counts as passed when its centre is more than half a tile behind the ball.
		if (transform.position.z < Zposition - 0.5f * ObjectSize) {
			reposition();		
		}
		transform.localPosition +=  speed * Time.deltaTime * Vector3.forward;
	}

	private void reposition() {
		// Moves the tile to 1.5 tile lengths back along the parent's z, keeping its x and y, and
		// gives it a random quarter turn, so repeats look less alike.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1.5f * ObjectSize);
		transform.localEulerAngles = new Vector3(0, Random.Range(0,4) * 90,0);
	}


}
