using UnityEngine;

/// <summary>
/// Applies RenderSettingsData snapshots to the scene's render settings.
/// </summary>
public static class RenderSettingsUtility
{
	/// <summary>
	/// Copies the snapshot into RenderSettings. A null snapshot changes nothing.
	/// </summary>
	public static void SetRenderSettings(RenderSettingsData data)
	{
		if (data == null)
			return;

		RenderSettings.fog = data.Fog;
		RenderSettings.fogMode = data.FogMode;
		RenderSettings.fogColor = data.FogColor;
	}
}
