/*
 * Drives a level-select bonus button: FillOut sets the name label and shows either the locked or
 * the unlocked set of backgrounds, button objects and indicators, and OnClickStartLevel asks the
 * GameManager singleton to start the assigned Level.
 */
using UnityEngine;

public class UIBonusButton : MonoBehaviour {
	/// <summary>
	/// Level handed to GameManager.StartLevel when the button is clicked.
	/// </summary>
	public ScoreLevel Level;
	public UILabel BonusName;
	public UISlider StarPrograssBar;
	public UISprite LockedBackground;
	public UISprite UnlockedBackground;
	public UISprite LockSprite;
	public UILabel UnlockText;
	public Color LockedLabelColor;
	public Color UnlockedLabelcolor;
	public GameObject BonusButtonLocked;
	public GameObject BonusButtonUnlocked;
	
	public Animation UnlockAnimation;
	
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// With the local Locked flag false, the unlocked background, unlocked button object and
	/// progress bar are shown, and the lock sprite, unlock text and locked button object are
	/// hidden.
	/// </summary>
	internal void FillOut ()
	{
		bool Locked = false;
		
		BonusName.color = !Locked?LockedLabelColor:UnlockedLabelcolor;
		BonusName.text = "Sanctuary";
		
		StarPrograssBar.sliderValue = Random.Range(0,1);
		
		LockedBackground.gameObject.SetRecursivelyActive(Locked);
		UnlockedBackground.gameObject.SetRecursivelyActive(!Locked);
		BonusButtonLocked.gameObject.SetRecursivelyActive(Locked);
		BonusButtonUnlocked.gameObject.SetRecursivelyActive(!Locked);
		
		LockSprite.gameObject.SetRecursivelyActive(Locked);
		UnlockText.gameObject.SetRecursivelyActive(Locked);
		
		StarPrograssBar.gameObject.SetRecursivelyActive(!Locked);
	}
	
	public void OnClickStartLevel()
	{
		SingletonMonoBehaviour<GameManager>.Instance.StartLevel(Level);
	}
}
