using System;
using UnityEngine;

/// <summary>
/// The panda's stick. Each time the panda loses a life but one, a loot star flies off the stick;
/// LootStarCollected and LootStarTimeOut pass on what becomes of those stars.
/// </summary>
public class PandaStick : SingletonMonoBehaviour<PandaStick>
{
	public GameObject StarPrefab;
	public float StarLifetime = 3.0f;
	public float StarGravity = 9.81f;
	public float ExplosionForce = 10;

	public float StarHeight;

	public event LootStarCollectedEvent LootStarCollected;
	public event TimeOutEventHandler LootStarTimeOut;

	public void DropStar()
	{
		if (StarPrefab == null)
			return;
		GameObject go = (GameObject)Instantiate(StarPrefab, transform.position, Quaternion.identity);
		LootStar star = go.GetComponent<LootStar>();
		star.Triggered += starCollected;
		star.TimeOut += starTimedOut;
		float angle = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
		// Mostly upward with a small outward part, as the other loot drops.
		Vector3 direction = new Vector3(Mathf.Cos(angle) * ExplosionForce / 18, ExplosionForce * 1.2f, Mathf.Sin(angle) * ExplosionForce / 18);
		star.Drop(StarLifetime, direction, new Vector3(0, -StarGravity, 0), null, StarHeight);
	}

	void starCollected(GameTrigger trigger, EventArgs args)
	{
		if (LootStarCollected != null)
			LootStarCollected((LootStar)trigger);
	}

	void starTimedOut()
	{
		if (LootStarTimeOut != null)
			LootStarTimeOut();
	}
}
