/*
 * Plays the assigned clip as a camera shake, applying Speed each frame after animation and scaling
 * the animated local position by Amount.
 */
using UnityEngine;

public class CamshakeScript : MonoBehaviour {
	
	public AnimationClip AnimClip;
	public float Amount = 2;
	public float Speed = 8;
	
	// Use this for initialization
	void Start () {
		animation.AddClip(AnimClip,"anim");
		animation.Play("anim");
	}
	void LateUpdate () {
		animation["anim"].speed = Speed;
        transform.localPosition = transform.localPosition * Amount;	
	}
}
