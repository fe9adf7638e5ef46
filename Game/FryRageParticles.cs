using UnityEngine;

/// <summary>
/// Marks the particle effect of Fry's rage. The arena wave generator finds it and switches it off
/// with the remains of a wave.
/// </summary>
public class FryRageParticles : MonoBehaviour
{
}
