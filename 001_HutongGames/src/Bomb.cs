using UnityEngine;

/// <summary>
/// A bomb on the arena floor. When the ball touches it, it explodes: the ball is hit and loses a
/// life, and the bomb is gone. DisableBomb defuses and hides it, as when its wave is cleared.
/// </summary>
public class Bomb : MonoBehaviour
{
	public AudioClip ExplosionSound;

	/// <summary>
	/// Layers that set the bomb off; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	private bool disabled;

	/// <summary>
	/// A bomb is armed whenever it is shown.
	/// </summary>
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

	/// <summary>
	/// Makes the bomb harmless and hides it.
	/// </summary>
	public void DisableBomb()
	{
		disabled = true;
		gameObject.SetRecursivelyActive(false);
	}
}
