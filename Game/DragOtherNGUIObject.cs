/*
 * Relays NGUI drags and press releases received on this object to the assigned carousel.
 */
using UnityEngine;

public class DragOtherNGUIObject : MonoBehaviour {
	public UICarousel DraggableObject;
	
	void OnDrag(Vector2 delta){
		DraggableObject.Drag(delta);
	}
	
	void OnPress(bool isPressed){
		if(!isPressed){
			DraggableObject.Release();
		}
	}
}
