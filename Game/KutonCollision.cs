using UnityEngine;

/// <summary>
/// Sits on Kuton's body, sword and stalker marker and passes the ball's contacts with them on to
/// Kuton.OnCollisionWithMomo, which tells the parts apart by this object. Both collisions and
/// trigger contacts count, because the body becomes a trigger when it lands from a dive.
/// </summary>
public class KutonCollision : MonoBehaviour
{
	void OnCollisionEnter(Collision collision)
	{
		relay(collision.gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		relay(other.gameObject);
	}

	void relay(GameObject other)
	{
		// 8 is the Momo layer.
		if (other.layer != 8)
			return;
		Kuton kuton = SingletonMonoBehaviour<Kuton>.Instance;
		if (kuton != null)
			kuton.OnCollisionWithMomo(gameObject);
	}
}
