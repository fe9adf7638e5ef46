using UnityEngine;

/// <summary>
/// Physics helpers.
/// </summary>
public static class PhysicsP
{
	/// <summary>
	/// True if the layer of the object the collision is with is one of the layers in the mask.
	/// Example: a mask of 256 (layer 8, the Momo layer) accepts only the ball.
	/// </summary>
	public static bool CheckWithLayerMask(Collision collision, LayerMask layerMask)
	{
		return (layerMask.value & (1 << collision.gameObject.layer)) != 0;
	}
}
