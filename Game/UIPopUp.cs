/*
 * Fades the first UILabel and UISprite on this object or its children along alphaAnimation after
 * show() is called, then sets their alpha to 0 once the curve's last key time has passed. Calling
 * show() again restarts the fade from the start. Start needs the curve to have at least one key.
 */
using UnityEngine;

public class UIPopUp : MonoBehaviour {
	
	public AnimationCurve alphaAnimation;
	public string message;
	
	private float duration;
	private UILabel textLabel;
	private UISprite background;
	
	private float currentAlpha;
	private float animationDuration;
	private float animationOffset;
	private bool showing = false;
	
	void Start () {
		animationDuration = alphaAnimation[alphaAnimation.length-1].time;
		textLabel = GetComponentInChildren<UILabel>();
		background = GetComponentInChildren<UISprite>();
		setAlpha();
	}
	
	public void show()
	{
		showing = true;
		animationOffset = 0f;
	}
	
	void Update () {
		if(!showing)
		{
			return;
		}
		
		textLabel.text = message;
		
		if(animationOffset < animationDuration)
		{
			currentAlpha = alphaAnimation.Evaluate(animationOffset);
			setAlpha();
			
			animationOffset += Time.deltaTime;
		}
		else
		{
			currentAlpha = 0;
			showing = false;
			setAlpha();
		}
	}
	
	private void setAlpha()
	{
		textLabel.alpha = currentAlpha;
		background.alpha = currentAlpha;
	}
}
