using UnityEngine;

/// <summary>
/// The Wii U global fog effect. WiiUManualRenderSettings names its modes.
/// </summary>
public class WiiUGlobalFog : MonoBehaviour
{
	public enum FogMode
	{
		Fog_1 = 1,
		Fog_2 = 2,
		Fog_3 = 3
	}
}
