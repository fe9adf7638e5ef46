/*
 * Copies fog on/off, mode and colour into the global render settings. Null data changes nothing.
 */
using UnityEngine;

public static class RenderSettingsUtility
{
	public static void SetRenderSettings(RenderSettingsData data)
	{
		if (data == null)
			return;

		RenderSettings.fog = data.Fog;
		RenderSettings.fogMode = data.FogMode;
		RenderSettings.fogColor = data.FogColor;
	}
}
