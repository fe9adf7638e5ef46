using UnityEngine;

public class Bomb : MonoBehaviour
{
	public AudioClip ExplosionSound;

	/// <summary>
	/// Layers that set the bomb off; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	private bool disabled;

	void OnEnable()
	{
		disabled = false;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (disabled || !PhysicsP.CheckWithLayerMask(collision, LayerMask))
			return;
		// The ball's collider is a child of the object that holds its BallController.
		Transform parent = collision.transform.parent;
		BallController ball = parent != null ? parent.GetComponent<BallController>() : null;
		if (ball != null)
			ball.StartCoroutine(ball.GetHit(ExplosionSound, "Enemy", true));
		else
			SingletonMonoBehaviour<AudioManager>.Instance.Play(ExplosionSound);
		DisableBomb();
	}

	public void DisableBomb()
	{
		disabled = true;
		gameObject.SetRecursivelyActive(false);
	}
}
