using UnityEngine;

/// <summary>
/// Plays the camera sway clip once at start; it has no per-frame behaviour.
/// </summary>
public class DoubleShake : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
		animation.Play ("CameraShake_Ironman");
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
