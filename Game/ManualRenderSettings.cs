/*
 * Applies a RenderSettingsData asset at start through RenderSettingsUtility. It can take the fog
 * color from this renderer's material, paint the main camera background with the fog color, and
 * install light probes. It publishes the fog mode to shaders as the global int _FogMode: 0 with
 * fog off, 1 exponential, 2 exponential squared and 3 linear. With SetContinous, Update copies the
 * material color every frame but reapplies settings and camera color only when SetCameraClearColor
 * is also set.
 */
using UnityEngine;

public class ManualRenderSettings : MonoBehaviour {
    public RenderSettingsData RenderSettings;
    public bool SetContinous = false;
    public bool SetCameraClearColor = false;
    public bool UseMaterial = false;
    public LightProbes probes;


	// Use this for initialization
	void Start () {
        // The material color is copied before the settings are applied, so both the fog and the
        // camera background use it.
        if (UseMaterial) RenderSettings.FogColor = renderer.material.color;
        RenderSettingsUtility.SetRenderSettings(RenderSettings);
        if (SetCameraClearColor) {
            Camera.main.clearFlags = CameraClearFlags.SolidColor;
            Camera.main.backgroundColor = RenderSettings.FogColor;
        }
        if (probes != null) {
            LightmapSettings.lightProbes = probes;
        }

        if (RenderSettings.Fog == false) {
          Shader.SetGlobalInt("_FogMode", 0);
          Debug.Log("Fog mode: 0");
        }
        else {
            switch (RenderSettings.FogMode) {
                case FogMode.Exponential:
                    Debug.Log("Fog mode: 1");
                    Shader.SetGlobalInt("_FogMode", 1);
                    break;

                case FogMode.ExponentialSquared:
                    Debug.Log("Fog mode: 2");
                  Shader.SetGlobalInt("_FogMode", 2);
                  break;

                case FogMode.Linear:
                  Debug.Log("Fog mode: 3");
                  Shader.SetGlobalInt("_FogMode", 3);
                  break;
            }
        }
		
	}
	
	// Update is called once per frame
	void Update () {
        if (SetContinous) {
            if (UseMaterial) RenderSettings.FogColor = renderer.material.color;
            if (SetCameraClearColor) {
                RenderSettingsUtility.SetRenderSettings(RenderSettings);

                // Frames with no main camera skip the camera update.
                if (Camera.main) {
                    Camera.main.clearFlags = CameraClearFlags.SolidColor;
                    Camera.main.backgroundColor = RenderSettings.FogColor;
                }
            }
        }
	}
}
