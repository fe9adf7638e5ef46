using UnityEngine;
using System.Collections;

public class GameOverPanelController : UIPanelController<GameOverPanelController> 
{
	enum ESelectedButton	// needed to avoid changing the info text for each update
	{
		eMainMenuButton,
		eRestartButton
	}

	public Animation MomoAnimation;
	public AnimationClip clip;
	public AnimationClip clip2;
	
	public UITexture BlurryBackground;
	public TweenColor[] fadeInObjects;
	
	public UILabel InfoText;
	public GameObject ButtonToSelect;
	
	public GameObject MainMenuButton, RestartButton;
	private ESelectedButton SelectedButtonId;
	
	void Start() 
	{
		// Tweens start at their "from" color and disabled, so nothing is visible until
		// fadeInBackground enables them.
		for(int i = 0; i < fadeInObjects.Length; ++i)
		{
			fadeInObjects[i].color = fadeInObjects[i].from;
			fadeInObjects[i].enabled = false;
		}
	}
	
	void Update()
	{	
		// Text is only rewritten when the selection actually changes, not on every frame.
		if(SelectedButtonId != ESelectedButton.eRestartButton && UICamera.selectedObject == RestartButton)
		{
			InfoText.text = LocalizationEngine.GetString("Momonga", "MENU_RETRY");
			SelectedButtonId = ESelectedButton.eRestartButton;
		} 
		else if(SelectedButtonId != ESelectedButton.eMainMenuButton && UICamera.selectedObject == MainMenuButton)
		{
			InfoText.text = LocalizationEngine.GetString("Momonga", "BACK_MAIN_MENU");
			SelectedButtonId = ESelectedButton.eMainMenuButton;
		}
	}
	
	IEnumerator fadeInBackground()
	{
		// Change the material of the blurry background to match the level color
		string levelName = GameManager.Instance.CurrentLevel.Scene.ToLower();
		Object loadedAsset = Resources.Load("Materials/" + levelName);
		// Instantiates a copy so the tint and alpha changes never touch the shared loaded asset,
		// which is then unloaded.
		Material mat = (Material)Instantiate(loadedAsset);
		Resources.UnloadAsset(loadedAsset);		
			
		Color col = new Color(0.15f, 0.15f, 0.15f, 0.0f);
			
		BlurryBackground.material = mat;
			
		// Eases alpha toward 1 at a rate scaled by unscaled real time, so it still advances while
		// the level is paused. It stops at 0.99, since Lerp only approaches 1.
		while(col.a < 0.99f)
		{
			col.a = Mathf.Lerp (col.a, 1.0f, RealTime.deltaTime*8.0f);
			mat.color = col;			
			yield return new WaitForEndOfFrame();
		}
		
		// Wait a little after the background is dimmed to actually display the buttons
		float timer = 0.0f;
		// Counts about 1.3 seconds of real time after dimming before the buttons fade in.
		while(timer < 1.30f)
		{
			timer += RealTime.deltaTime;
			yield return new WaitForEndOfFrame();
		}		
		
		// Enable all the tween color objects
		for(int i = 0; i < fadeInObjects.Length; ++i)
			fadeInObjects[i].enabled = true;
	}
	
	// When the panel is opened, fade in the background, etc. - these animations shouldn't be skipped
	public override void Show()
	{	
		GameManager.Instance.PauseLevel();
		
		StartCoroutine(fadeInBackground());
		
		StartCoroutine(MomoAnimation.Play(clip.name, false, OnAnimation1Complete));		
		
		// The first button that needs to be selected
		UICamera.selectedObject = ButtonToSelect;
		
		// Default starting text (for retry button selected)
		InfoText.text = LocalizationEngine.GetString("Momonga", "MENU_RETRY");
		// Matches the default selection; it assumes ButtonToSelect is RestartButton, otherwise
		// Update will not refresh the text.
		SelectedButtonId = ESelectedButton.eRestartButton;
		
		// Show the panel
        base.Show();
	}
	
	/// <summary>
	/// Chains the second clip after the first.
	/// </summary>
	void OnAnimation1Complete()
	{
		StartCoroutine(MomoAnimation.Play(clip2.name, false, OnAnimation2Complete));
	}
	
	void OnAnimation2Complete()
	{
		
	}
}
