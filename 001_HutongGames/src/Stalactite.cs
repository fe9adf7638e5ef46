using UnityEngine;

/// <summary>
/// A stalactite hanging from the ceiling. Its rigidbody is held (kinematic) until Drop lets it fall
/// under gravity; the first thing it lands on stops it there.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Stalactite : MonoBehaviour
{
	public AudioClip DropSound;
	public AudioClip LandSound;

	private bool dropped;
	private bool landed;

	/// <summary>
	/// True once Drop has been called.
	/// </summary>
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
