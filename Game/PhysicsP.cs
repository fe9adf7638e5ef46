/*
 * Tests a collision's layer against a mask; layer 8 gives bit 256.
 */
using UnityEngine;

public static class PhysicsP
{
	public static bool CheckWithLayerMask(Collision collision, LayerMask layerMask)
	{
		return (layerMask.value & (1 << collision.gameObject.layer)) != 0;
	}
}
