using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretGuard : Guard
{
	public float TimeBetweenNinjaStars = 3f;

	public GameObject NinjaStarPrefab;

	/// <summary>
	/// How long a throw takes, from the wind-up until the star leaves; NinjaStar shows its preview
	/// for 1.5 seconds before it flies.
	/// </summary>
	public float ThrowTime = 1.5f;

	protected bool throwing = false;

	protected float knifeTimer = 0f;

	private List<NinjaStar> ninjaStars;

	protected override void Awake()
	{
		base.Awake();
		ninjaStars = new List<NinjaStar>();
	}

	protected override void UpdateGuard()
	{
		if (!throwing)
			lookAt(momo);
		else
			lookAt(lastKnownPositionOfMomo);

		if (knifeTimer > TimeBetweenNinjaStars)
		{
			knifeTimer = 0f;
			throwKnife();
		}
		else
		{
			knifeTimer += Time.deltaTime;
		}
	}

	protected void throwKnife()
	{
		if (throwing || NinjaStarPrefab == null)
			return;
		StartCoroutine(throwRoutine());
	}

	IEnumerator throwRoutine()
	{
		throwing = true;
		lastKnownPositionOfMomo = momo.transform.position;
		anim.CrossFade("idle knife throw", 0.2f);

		NinjaStar star = getNinjaStar();
		star.gameObject.SetRecursivelyActive(true);
		Vector3 position = transform.position;
		star.transform.position = position;
		// Radians in the x/z plane, as NinjaStar.Throw takes them.
		float angle = Mathf.Atan2(lastKnownPositionOfMomo.z - position.z, lastKnownPositionOfMomo.x - position.x);
		star.StartCoroutine(star.Throw(angle, star.Speed));

		yield return new WaitForSeconds(ThrowTime);
		throwing = false;
		knifeThrown();
	}

	protected virtual void knifeThrown()
	{
		anim.CrossFade(Idle, 0.2f);
	}

	/// <summary>
	/// A hit or confusion stops the throw under way; a star already out keeps flying.
	/// </summary>
	protected override void stopAttacksAndCoroutines()
	{
		base.stopAttacksAndCoroutines();
		throwing = false;
	}

	/// <summary>
	/// Takes the owl and its stars off the field, as when its arena wave is over.
	/// </summary>
	public void Remove()
	{
		stopAttacksAndCoroutines();
		AudioManager.Instance.Stop(WalkSound, this);
		foreach (NinjaStar star in ninjaStars)
		{
			if (star != null)
				star.gameObject.SetRecursivelyActive(false);
		}
		gameObject.SetRecursivelyActive(false);
	}

	NinjaStar getNinjaStar()
	{
		foreach (NinjaStar star in ninjaStars)
		{
			if (star != null && !star.gameObject.activeInHierarchy)
				return star;
		}
		GameObject go = (GameObject)Instantiate(NinjaStarPrefab, transform.position, Quaternion.identity);
		NinjaStar newStar = go.GetComponentInChildren<NinjaStar>();
		ninjaStars.Add(newStar);
		return newStar;
	}
}
