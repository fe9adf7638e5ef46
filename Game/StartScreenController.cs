/*
 * Drives the start menu panel. Start hides the demo panels and the market collider, copies the
 * music, sound and dialog settings from their singletons into the toggles, then calls Show. Show
 * deactivates the listed objects, retries a remembered Facebook login, starts loading the external
 * config and hides the dev cheats. The config callback overwrites the default link fields, which
 * the button handlers open with Application.OpenURL; other buttons load scenes or quit. The
 * marketplace window slides in or out by playing one clip forward or backward, while a coroutine
 * moves its collider and switches between the close and quit key bindings.
 */
using System.Collections.Generic;
using UnityEngine;
using Arena.Services;

public class StartScreenController : UIPanelController<StartScreenController> {
	
	/// <summary>
	/// Tracks whether DevCheats is shown; ToggleDevCheats flips it and HideDevCheats resets it to
	/// false along with the object.
	/// </summary>
	private bool showDevCheats = false;
	public Animation AnimatedMarketWindow;
	public BoxCollider MarketWindowCollider;
	public GameObject DevCheats;
	public GameObject DevCheatsBtn;
	public GameObject AchievementsBtn;
	public GameObject LeaderboardsButton;
	public GameObject QuitBtn;
	public GameObject DemoAchievementsPanel;
	public GameObject DemoAchievementsBackButton;
	public GameObject DemoLeaderboardsPanel;
	public GameObject DemoLeaderboardsBackButton;
    public UIToggle TiltControlToggle;
    public UIToggle MusicToggle;
    public UIToggle SoundToggle;
    public UIToggle DialogToggle;
    public UIToggle ScreenToggle;
	public UIImageButton TopButton;
	public UIImageButton RightButton;
	
	public UIButtonKeyBindingPaladin MarketPlaceCloseButtonBinding;
	public UIButtonKeyBindingPaladin QuitButtonBinding;
	
    /// <summary>
    /// Default link targets. ConfigLoadedCallback can replace most of them, but enercitiesURL and
    /// gamesByPaladinOnAppStoreURL have no config key and keep these values.
    /// </summary>
    private string jimmyURL					= "http://itunes.apple.com/app/jimmy-pataya/id365722943";
    private string enercitiesURL              = "http://www.studio.example/enercities/";
    private string gamesByPaladinOnAppStoreURL = "https://itunes.apple.com/en/artist/example-studio/id365722946";
    private string facebookURL               = "http://www.facebook.com/examplestudio";
    private string newsletterURL             = "http://eepurl.com/hjNq";
    private string giftAppURL                 = "itms-appss://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1&salableAdamId=&productType=C&pricingParameter=STDQ&mt=8&ign-mscache=1";
    private string twitterURL                 = "https://twitter.com/examplestudio";
    private string devblogURL                 = "http://www.studio.example/blog";
	private string paladinSupportMail		= "support@studio.example";
	private string paladinSupportURL			= "http://www.studio.example/contact";
	private string paladinWebsiteUrl			= "http://www.studio.example";
	private string paladinGooglePlusURL		= "https://plus.google.com/u/0/000000000000000000000";
	
	/// <summary>
	/// Each Show deactivates these objects and their children; null entries are skipped.
	/// </summary>
	public GameObject[] inactiveStartObjects;
	
	private const string ChartBoostAppID = "YOUR_CHARTBOOST_APP_ID";
	private const string ChartBoostSignature = "YOUR_CHARTBOOST_SIGNATURE";
	
    protected override void Awake () {        
        base.Awake();
    }

    /// <summary>
    /// The demo panels and the collider are turned off and the toggles synced before Show, so the
    /// panel first appears in that state.
    /// </summary>
    private void Start() {
		DemoAchievementsPanel.SetActive (false);
		DemoLeaderboardsPanel.SetActive (false);
		MarketWindowCollider.enabled = false;
        InitToggles();
        Show();
    }

	/// <summary>
	/// Yields one frame before requesting the config. The result arrives asynchronously through
	/// ConfigLoadedCallback.
	/// </summary>
	System.Collections.IEnumerator LoadExternalConfig ()
	{
		yield return 1;

		PaladinArena.Instance.ExternalConfig.LoadConfig (ConfigLoadedCallback);
	}

	/// <summary>
	/// On success each key overwrites its field only when TryGetTypedValue returns true for it, so
	/// an absent key keeps the current value. On failure only the message is logged and every link
	/// keeps its default.
	/// </summary>
	void ConfigLoadedCallback (bool succes, Arena.Config.ExternalConfig externalConfig, string message)
	{
		if (succes) {
			Dictionary<string, object> dict = externalConfig.Data;
			
			string urlTemp;
			if (dict.TryGetTypedValue ("Twitter", out urlTemp)) {
				twitterURL = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("Jimmy", out urlTemp)) {
				jimmyURL = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("Facebook", out urlTemp)) {
				facebookURL = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("DevBlog", out urlTemp)) {
				devblogURL = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("Newsletter", out urlTemp)) {
				newsletterURL = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("GiftThisApp", out urlTemp)) {
				giftAppURL = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("GooglePlus", out urlTemp)) {
				paladinGooglePlusURL = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("PaladinWebsite", out urlTemp)) {
				paladinWebsiteUrl = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("PaladinSupportURL", out urlTemp)) {
				paladinSupportURL = urlTemp;
			}
			
			if (dict.TryGetTypedValue ("PaladinSupportMail", out urlTemp)) {
				paladinSupportMail = urlTemp;
			}
		} else {
			Debug.Log (message);
		}
	}
	
	/// <summary>
	/// Runs from Start and on any later Show, and each call starts another LoadExternalConfig.
	/// </summary>
	public override void Show () {
		base.Show ();
		
		foreach (GameObject obj in inactiveStartObjects) {
			if (obj != null) {
				obj.SetRecursivelyActive (false);
			}
		}
		
		IService facebookService = PaladinArena.Instance.Services.GetService (Service.Facebook);
		if (facebookService != null) {
			if (!facebookService.isAuthenticated ())
			{
				// The key is deleted before re-authenticating. FacebookAuthenticateCallback sets
				// it again only on success, so one failed attempt stops the retry on later Shows.
				if (PlayerPrefs.HasKey ("DidLoginToFacebook")) {
					PlayerPrefs.DeleteKey ("DidLoginToFacebook");
					OnConnectFacebookButtonClicked ();
				}
			}
		}
		
		StartCoroutine (LoadExternalConfig ());		
		HideDevCheats ();
		// Outside debug builds the cheat button is destroyed. Unity's null check then reports it
		// as null, so later Shows skip this.
		if (!Debug.isDebugBuild && DevCheatsBtn != null) {
			Destroy (DevCheatsBtn);
		}
	}
	
	/// <summary>
	/// V and N swap the achievements button sprites at runtime.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown(KeyCode.V)) {
			SwitchAchievementsIconsToGoogle();
		}
		
		if (Input.GetKeyDown(KeyCode.N)) {
			SwitchAchievementsIconsToGameCenter();
		}
	}

    private void InitToggles() {
        // Only these three toggles are initialised here; TiltControlToggle and ScreenToggle keep
        // their scene state.
        MusicToggle.toggleBool = SingletonMonoBehaviour<MusicPlayer>.Instance.Mute;
        SoundToggle.toggleBool = SingletonMonoBehaviour<AudioManager>.Instance.Mute;
        DialogToggle.toggleValue = (int)SingletonMonoBehaviour<GameManager>.Instance.playDialogType;
    }

    private void ToggleDevCheats() {
        showDevCheats = !showDevCheats;
        DevCheats.SetRecursivelyActive(showDevCheats);
    }

    private void HideDevCheats() {
        DevCheats.SetRecursivelyActive(false);
        showDevCheats = false;
    }

    protected override void OnDestroy() {
        PaladinArena.Instance.ExternalConfig.ClearReferences();
        base.OnDestroy();
    }

    /// <summary>
    /// All three sprite states use one name, so the icon does not change on hover or press.
    /// UpdateImage applies the new names, and AchievementsBtn must carry a UIImageButton.
    /// </summary>
    public void SwitchAchievementsIconsToGameCenter() {
        UIImageButton imageButton = AchievementsBtn.GetComponent<UIImageButton>();
        imageButton.normalSprite = "start_gamecenter_button_state_1";
        imageButton.hoverSprite = "start_gamecenter_button_state_1";
        imageButton.pressedSprite = "start_gamecenter_button_state_1";

        imageButton.UpdateImage();
    }

    public void SwitchAchievementsIconsToGoogle() {
        UIImageButton imageButton = AchievementsBtn.GetComponent<UIImageButton>();
        imageButton.normalSprite = "start_achievements_button_state_1";
        imageButton.hoverSprite = "start_achievements_button_state_1";
        imageButton.pressedSprite = "start_achievements_button_state_1";

        imageButton.UpdateImage();
    }

    /// <summary>
    /// Each toggle handler writes the toggle's post-click state back to the setting's owner, so
    /// toggle and setting stay in step.
    /// </summary>
    public void OnTiltToggleClicked() {
        GameInput.Instance.TapToFly = TiltControlToggle.ToggleBoolClick();
    }

    public void OnScreenToggleClicked() {
    }

    public void OnMusicToggleClicked() {
        SingletonMonoBehaviour<MusicPlayer>.Instance.Mute = MusicToggle.ToggleBoolClick();
    }

    public void OnSoundToggleClicked() {
        SingletonMonoBehaviour<AudioManager>.Instance.Mute = SoundToggle.ToggleBoolClick();
    }

    public void OnDialogToggleClicked() {
        // The int from ToggleIntClick is cast to PlayDialogType, the reverse of the cast in
        // InitToggles, so toggle values must match the enum values.
        SingletonMonoBehaviour<GameManager>.Instance.playDialogType = (GameManager.PlayDialogType)DialogToggle.ToggleIntClick();
    }

    public void OnCreditsButtonClicked() {
        // m_bIsAMenu is set before LoadScene for each menu scene opened from here.
        SingletonMonoBehaviour<GameManager>.Instance.m_bIsAMenu = true;
        SingletonMonoBehaviour<GameManager>.Instance.LoadScene("CreditsScreen");
    }

    public void OnExitButtonClicked() {
        Application.Quit();
    }

    #region Start Screen Button Methods

    /// <summary>
    /// Once the Mandrake level has been played, Play opens level select; before that it starts
    /// Mandrake directly and records it as CurrentLevel after StartLevel.
    /// </summary>
    public void OnPlayButtonPressed() {
        if (SingletonMonoBehaviour<GameManager>.Instance.GetLevel(LevelName.Mandrake).BeenPlayed == true) {
            SingletonMonoBehaviour<GameManager>.Instance.LoadLevelSelect();
        }
        else {
            Level level1 = SingletonMonoBehaviour<GameManager>.Instance.GetLevel(LevelName.Mandrake);

            SingletonMonoBehaviour<GameManager>.Instance.StartLevel(level1);            
            SingletonMonoBehaviour<GameManager>.Instance.CurrentLevel = level1;
        }
    }

    private void addFlurryEvent(string eventName, string eventValue) {
        Dictionary<string, string> currentSetting = new Dictionary<string, string> ();
        currentSetting.Add ("setting", eventValue);
    }

    #region Paladin Marketplace
	/// <summary>
	/// Every child UISlideoutToggle is closed while the marketplace slides in.
	/// </summary>
	public void OnPaladinMarketplaceClicked()
	{
		StartCoroutine (paladinMarketplaceSlideIn ());
		UISlideoutToggle[] toggles = GetComponentsInChildren<UISlideoutToggle> ();
		
		foreach (UISlideoutToggle toggle in toggles) {
			toggle.Close ();
		}

	}

	public void OnDemoLeaderboardsBackClicked()
	{
		// The back buttons move the panel to z 1000 instead of deactivating it, then return UI
		// selection to the button that opened it.
		DemoLeaderboardsPanel.transform.localPosition = new Vector3 (0.0f, 0.0f, 1000.0f);
		UICamera.SetSelectedObjectAndStartObject (LeaderboardsButton);
	}
	
	public void OnDemoAchievementsBackClicked()
	{
		DemoAchievementsPanel.transform.localPosition = new Vector3 (0.0f, 0.0f, 1000.0f);
		UICamera.SetSelectedObjectAndStartObject (AchievementsBtn);
	}

	public void OnAchievementsButtonClicked ()
	{
		SingletonMonoBehaviour<GameManager>.Instance.m_bIsAMenu = true;
		SingletonMonoBehaviour<GameManager>.Instance.LoadScene("AchievementsScene");
	}

	public void OnHighscoresButtonClicked ()
	{
		SingletonMonoBehaviour<GameManager>.Instance.m_bIsAMenu = true;
		// The leaderboard category is reset to 0 before the scene loads.
		SteamRankingManager.Category = 0;
		SingletonMonoBehaviour<GameManager>.Instance.LoadScene("Leaderboards");
	}

	public void OnExitGameButtonClicked ()
	{
		Application.Quit();
	}
	
	public void OnConnectFacebookButtonClicked () {
		IService facebookService = PaladinArena.Instance.Services.GetService (Service.Facebook);
		if (facebookService != null) {
			facebookService.Authenticate (FacebookAuthenticateCallback);
		}
	}
	
	/// <summary>
	/// The PlayerPrefs key remembers a successful login so Show can reconnect on a later visit.
	/// </summary>
	void FacebookAuthenticateCallback (bool succes, string message)
	{
		if (succes) {
            PlayerPrefs.SetInt("DidLoginToFacebook", 1);
		} else {
			PlayerPrefs.DeleteKey ("DidLoginToFacebook");
		}
	}

	public void OnQuitButtonPressed () {
		Application.Quit ();
	}	

    public void OnJimmyButtonClicked() {
        Application.OpenURL(jimmyURL);
    }

	public void OnTopButtonClicked ()
	{
		Application.OpenURL(paladinWebsiteUrl);
	}

    public void OnMoregamesButtonClicked() {
        Application.OpenURL(gamesByPaladinOnAppStoreURL);
    }

    public void OnFacebookButtonClicked() {
        Application.OpenURL(facebookURL);
    }

    public void OnNewsletterButtonClicked() {
        Application.OpenURL(newsletterURL);
    }

    public void OnRightButtonClicked() {
		Application.OpenURL(paladinGooglePlusURL);
    }

    public void OnTwitterButtonClicked() {
        Application.OpenURL(twitterURL);
    }
    
    public void OnDevblogButtonClicked() {
        Debug.Log("Dev Blog Button Pushed " + devblogURL);
        Application.OpenURL(devblogURL);
    }

	public void OnSupportButtonClicked ()
	{
		PaladinSupportWebpage ();
	}
	
	private System.Collections.IEnumerator PaladinSupportFocusCheck()
	{
		//Implementing a way to determine if the app actually gained 
		//focus after the modal call. This method will check if a tick takes
		//longer than 10 times the usual deltaTime. If that happens, the "lostFocus"
		//is set to true
		float prevTime = Time.realtimeSinceStartup;
		bool lostFocus = false;
		// The loop runs about one second of frame time. At a deltaTime of 0.016 s, a gap above
		// 0.16 s between end-of-frame checks counts as lost focus.
		float duration = 1.0f;
		while (duration > 0.0f) {
			float currTime = Time.realtimeSinceStartup;
			if ((currTime - prevTime) > (10.0f * Time.deltaTime)) {
				lostFocus = true;
				duration = 0.0f;
			}
			
			duration -= Time.deltaTime;
			prevTime = currTime;
			
			yield return new WaitForEndOfFrame ();
		}
		
		if (!lostFocus) {
			//If the modal webpage never gained focus, the user probably had
			//no internet. Show him the contact URL
			PaladinSupportWebpage ();
		}
	}
	
	private void PaladinSupportWebpage ()
	{
		Application.OpenURL(paladinSupportURL);
	}

    public void OnClosePaladinMarketplaceClicked()
    {
        StartCoroutine(this.paladinMarketplaceSlideOut());
    }

	#region Screen slide IN/OUT

	System.Collections.IEnumerator paladinMarketplaceSlideIn()
	{
		// While the window is open, the close binding is active instead of quit.
		QuitButtonBinding.enabled = false;
		MarketPlaceCloseButtonBinding.enabled = true;

		playMarketWindowAnimation (true);

				// The collider is enabled and placed at z -50 during the animation, then moved to
				// z -20 and left enabled once the window is open.
				MarketWindowCollider.enabled = true;
		Vector3 colliderPosition = MarketWindowCollider.transform.localPosition;
				colliderPosition.z = -50.0f;
				MarketWindowCollider.transform.localPosition = colliderPosition;

				// The first wait lets Play take effect before isPlaying is polled.
				yield return new WaitForEndOfFrame ();
		
		while (AnimatedMarketWindow.isPlaying) {
						yield return new WaitForEndOfFrame ();
				}

				colliderPosition.z = -20.0f;
				MarketWindowCollider.transform.localPosition = colliderPosition;
	}
	
	/// <summary>
	/// Mirrors the slide-in. The collider sits at z -50 while the clip plays backward; afterwards
	/// it is disabled and the quit binding is restored.
	/// </summary>
	System.Collections.IEnumerator paladinMarketplaceSlideOut()
	{  
		playMarketWindowAnimation (false);
		MarketWindowCollider.enabled = true;

		Vector3 colliderPosition = MarketWindowCollider.transform.localPosition;
		colliderPosition.z = -50.0f;
		MarketWindowCollider.transform.localPosition = colliderPosition;

		yield return new WaitForEndOfFrame ();

		while (AnimatedMarketWindow.isPlaying) {
			yield return new WaitForEndOfFrame ();
		}

		MarketWindowCollider.enabled = false;
		MarketPlaceCloseButtonBinding.enabled = false;
		QuitButtonBinding.enabled = true;
	}

	/// <summary>
	/// Plays the component's default clip. Sliding in starts at time 0 with speed 1. Sliding out
	/// starts at the clip length with speed -1, so a 0.5 s clip runs from 0.5 back to 0.
	/// </summary>
	void playMarketWindowAnimation(bool slideIn)
	{
		AnimationClip clipMarketWindow = AnimatedMarketWindow.clip;
		float speed = 1.0f;
		if (!slideIn) {
			speed = -1.0f;		
		}

		AnimatedMarketWindow [clipMarketWindow.name].speed = speed;
		
		float time = 0.0f;
		if (!slideIn) {
			time = clipMarketWindow.length;
		}
		
		AnimatedMarketWindow [clipMarketWindow.name].time = time;
		AnimatedMarketWindow.Play();
	}

	#endregion //Screen slide IN/OUT

	#endregion //Paladin Marketplace
#endregion //Start Screen Button Methods
}
