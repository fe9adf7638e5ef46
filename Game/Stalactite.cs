/*
 * Hangs kinematic until Drop releases it under gravity with a sound. Its first collision after
 * that freezes it in place with a land sound. Collisions before the drop, and repeat drops, are
 * ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Stalactite : MonoBehaviour
{
	public AudioClip DropSound;
	public AudioClip LandSound;

	private bool dropped;
	private bool landed;

	public bool Dropped
	{
		get { return dropped; }
	}

	void Awake()
	{
		rigidbody.isKinematic = true;
	}

	public void Drop()
	{
		if (dropped)
			return;
		dropped = true;
		SingletonMonoBehaviour<AudioManager>.Instance.Play(DropSound);
		rigidbody.isKinematic = false;
		rigidbody.useGravity = true;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (!dropped || landed)
			return;
		landed = true;
		rigidbody.velocity = Vector3.zero;
		rigidbody.isKinematic = true;
		SingletonMonoBehaviour<AudioManager>.Instance.Play(LandSound);
	}
}
