using System;
using UnityEngine;

/// <summary>
/// A snapshot of the scene's fog settings, kept on a component and pushed into RenderSettings by
/// RenderSettingsUtility. The defaults are Unity's own: fog off, grey, exponential squared.
/// </summary>
[Serializable]
public class RenderSettingsData
{
	public bool Fog = false;
	public FogMode FogMode = FogMode.ExponentialSquared;

	[SerializeField]
	private Color fogColor = Color.grey;

	public Color FogColor
	{
		get { return fogColor; }
		set { fogColor = value; }
	}
}
