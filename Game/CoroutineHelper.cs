using UnityEngine;

/// <summary>
/// A behaviour of its own for hosting coroutines on a separate object; the engine does not add the
/// bare MonoBehaviour type as a component.
/// </summary>
public class CoroutineHelper : MonoBehaviour {}
