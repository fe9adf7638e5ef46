using UnityEngine;

/// <summary>
/// Manual render settings.
/// </summary>
public class WiiUManualRenderSettings: MonoBehaviour {

	#region Public Variables.

	/// <summary>
	/// These values are only stored; Start and Update do nothing with them.
	/// </summary>
	public bool UseFog;

	public float Height;

	public Material SkyboxMaterial;
	/// <summary>
	/// The global fog mode.
	/// </summary>
	public WiiUGlobalFog.FogMode mode  = WiiUGlobalFog.FogMode.Fog_3;

	/// <summary>
	/// The global fog start distance.
	/// </summary>
	public float StartDistance = 250; 

	/// <summary>
	/// The global fog density.
	/// </summary>
	public float GlobalDensity = 1f;

	/// <summary>
	/// The global fog height scale.
	/// </summary>
	public float HeightScale = 100;

	/// <summary>
	/// The global fog color.
	/// </summary>
	public Color GlobalFogColor = Color.grey;

	/// <summary>
	/// The color of the ambient light.
	/// </summary>
	public Color AmbientLight = Color.grey;

	/// <summary>
	/// The halo strength.
	/// </summary>
	public float HaloStrength = 0.5f;

	/// <summary>
	/// The flare strength.
	/// </summary>
	public float FlareStrength = 1f;

	public bool SetContinous;

	public bool SetCameraClearColor;

	public bool UseMaterial;

	public LightProbes probes;

	#endregion

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start(){}

	/// <summary>Update is called once per frame.
	/// </summary>
	void Update(){}

}
