/*
 * Fades a full-screen UI texture between two colours over a duration along an animation curve,
 * optionally hiding it afterwards. FadeFromTo stops any running fade before starting another, so a
 * new fade replaces the old one.
 */
using UnityEngine;
using System.Collections;

public class CameraFadeController : UIPanelController<CameraFadeController> 
{	
	public UITexture UIText;
	public AnimationCurve curve;
	
	// Use this for initialization
	void Start () 
	{
		UIText.gameObject.SetRecursivelyActive(false);
		// Instantiating the material gives this texture its own copy, so changing its colour does
		// not alter the shared material asset.
		UIText.material = (Material)Instantiate(UIText.material);
	}
	
	public void FadeFromTo(Color from, Color to, float duration, bool KeepActiveAfterFade)
	{
		StopAllCoroutines();
		StartCoroutine(fadeFromTo(from, to, duration, KeepActiveAfterFade));
	}
	
	IEnumerator fadeFromTo(Color from, Color to, float duration, bool keepActiveAfterFade)
	{
		UIText.gameObject.SetRecursivelyActive(true);
		
		float timer = 0f;
		
		// The loop ends before the curve reaches 1, so the target colour is set after it.
		while(timer < duration)
		{
			UIText.material.color = Color.Lerp(from, to, curve.Evaluate(timer/duration));
			
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		UIText.material.color = to;
		
		if(!keepActiveAfterFade)
			UIText.gameObject.SetRecursivelyActive(false);
	}
	
	public void Remove()
	{
		UIText.gameObject.SetRecursivelyActive(false);
	}
	
	
}
