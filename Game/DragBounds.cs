/*
 * Each frame, caps this object's local x at a bound that moves left as the screen widens past 4:3.
 */
using UnityEngine;

public class DragBounds : MonoBehaviour {
	private float minX;
	private float maxX;
	
	// Use this for initialization
	void Start () {
	}
	
	void LateUpdate() {
		var aspect = (float)Screen.width / Screen.height;
		var defaultAspect4_3 = 1024.0f/768.0f;
		var diff = aspect - defaultAspect4_3;
		var gameSpaceDiff = diff * 1024;
		
		// At 1280x720: (1.778 - 1.333) * 1024 ≈ 455, so x is capped near -227.6.
		minX = 0 - gameSpaceDiff / 2;
		if(transform.localPosition.x > minX){
			transform.localPosition = new Vector3(minX,transform.localPosition.y,transform.localPosition.z);
		}
	}
}
