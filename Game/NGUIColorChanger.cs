/*
 * Each frame pushes the public colors onto the required widget: an exact UITexture gets color on
 * its material and color2 on the widget; others get color on the material when FlashWidget is set,
 * else on the widget, and color2 wins under FlashTransparency.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class NGUIColorChanger : MonoBehaviour {
	public bool FlashWidget;
	public bool FlashTransparency;
	public bool useFlashAtlas;
	
	public UIAtlas atlas;
	public bool disableAfterAnim;
	
	UIAtlas origAtlas;
	
	public Color color = Color.white;
	public Color color2 = Color.white;
	
	private UIWidget mWidget;
	
	void Start () {
		mWidget = GetComponent<UIWidget>();
		if(FlashWidget && useFlashAtlas && mWidget is UISprite){	
			color = new Color(1,1,1,0);
			origAtlas = ((UISprite)mWidget).atlas;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(mWidget.GetType() == typeof(UITexture))
		{
			mWidget.material.color = color;
			mWidget.color = color2;
		}
		else
		{
			if(FlashWidget){
				if(mWidget is UISprite && useFlashAtlas){
					// The flash atlas stays while alpha exceeds 0.01; once faded, the original
					// atlas returns, and the object is deactivated first when disableAfterAnim is
					// set.
					if(color.a > 0.01f){
						((UISprite)mWidget).atlas = atlas;
					}
					else if(((UISprite)mWidget).atlas != origAtlas){
						if(disableAfterAnim){
							gameObject.SetActive(false);
						}
						((UISprite)mWidget).atlas = origAtlas;
					}
				}
				mWidget.material.color = color;
			}
			else{
				mWidget.color = color;
			}
			if(FlashTransparency){
				mWidget.color = color2;
			}
		}
	}
}
