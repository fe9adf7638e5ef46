// Part of the UnityEngine stand-in (see README): puts the engine-wide settings of the value,
// physics and rendering stand-ins back to their start values, for EngineLoop.Reset.
namespace UnityEngine
{
	internal static class EngineSettings
	{
		internal static void Reset()
		{
			Random.seed = 0;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Shader.ClearGlobals();
			QualitySettings.SetQualityLevel(0);
			LightmapSettings.lightProbes = null;
			RenderSettings.fog = false;
			RenderSettings.fogColor = Color.grey;
			RenderSettings.fogMode = FogMode.ExponentialSquared;
			RenderSettings.fogDensity = 0.01f;
			RenderSettings.fogStartDistance = 0f;
			RenderSettings.fogEndDistance = 300f;
			RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			RenderSettings.skybox = null;
			GUI.skin = null;
			Gizmos.color = Color.white;
		}
	}
}
