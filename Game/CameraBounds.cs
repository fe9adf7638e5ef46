/*
 * Holds one tunable distance value and has no behaviour of its own.
 */
using UnityEngine;

public class CameraBounds : MonoBehaviour {

	public float cameraDistance = 150f;


}
