/*
 * Plays this object's animation while the UI camera's selected object is the panel; otherwise
 * rewinds it and stops it.
 */
using UnityEngine;
using PlayerIOClient;

public class DragScrollBar : MonoBehaviour
{
	public GameObject panel;
	
	void Start()
	{
	}

	void Update()
	{
		if(UICamera.selectedObject == panel){
			if (animation.isPlaying==false){ 
				animation.Play();
			}
		}else{
			// This stops the animation
			if (animation.isPlaying == true){ 
				// Sampling at time zero before stopping leaves the clip's first frame applied.
				animation["FlashRepeat"].time = 0;
				animation.Sample();              
				animation.Stop();
			}			
		}
	}
}
