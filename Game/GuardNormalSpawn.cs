/*
 * Spawns the guard, then dives it back down by Offset at 200 units per second.
 */
using UnityEngine;

public class GuardNormalSpawn : GuardSpawn
{
	public override void Spawn ()
	{
		base.Spawn ();
		StartCoroutine(chargeDownAt(transform.position - Offset, 200F));
	}

}
