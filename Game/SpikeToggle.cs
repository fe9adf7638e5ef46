/*
 * SpikeColor pairs a colour with its normal and hit materials and a score. SetColor gives a
 * SpikeToggle one of these. On its first collision while enabled, the spike shows the hit
 * material, reports to the controller, plays any InteractiveAudioObject and removes itself, so
 * each spike counts once.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SpikeColor {
    public enum ColorEnum {Red, Blue, Green};

	public ColorEnum colorEnum;
	public Material normalMaterial;
	public Material hitMaterial;
	public int score = 100;
}

public class SpikeToggle : MonoBehaviour {
	public Renderer spikeRenderer;

	private SpikeToggleController controller;
	private SpikeColor colors;
	private const float collisionCooldown = 1f;
	public bool enabled;

    public InteractiveAudioObject soundObj;

	private void Awake() {
		spikeRenderer = GetComponentInChildren<Renderer>();
	}

	private void OnCollisionEnter() {
		if(enabled) {
			spikeRenderer.sharedMaterial = colors.hitMaterial;
			controller.OnSpikeHit(this, colors.colorEnum);

			soundObj = GetComponent<InteractiveAudioObject>();
			
			if(soundObj){
				soundObj.playAudio();
			}		

            // Destroys only this component, not the spike object.
            Destroy(this);
		}
    }

    public void SetColor (SpikeToggleController spikeController, SpikeColor spikeColor) {
		enabled = true;
		controller = spikeController;
		colors = spikeColor;
		spikeRenderer.sharedMaterial = colors.normalMaterial;
	}
}
