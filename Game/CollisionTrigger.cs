using UnityEngine;

/// <summary>
/// Fires each time the ball collides with this object, while the component is enabled (the panda
/// stages switch it off while the stick must not count). Collisions reach disabled components
/// too, so enabled is checked here.
/// </summary>
public class CollisionTrigger : GameTrigger
{
	/// <summary>
	/// Layers that fire the trigger; 256 is layer 8, the Momo layer.
	/// </summary>
	public LayerMask LayerMask = 256;

	void OnCollisionEnter(Collision collision)
	{
		if (enabled && PhysicsP.CheckWithLayerMask(collision, LayerMask))
			trigger();
	}
}
