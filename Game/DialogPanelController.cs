/*
 * Displays a character's speech in a dialog box with portrait, name and text typed out one
 * character at a time. ShowDialog records the speaker, picks the portrait's side, shows the panel
 * and starts drawText; TextDrawn reports when typing has finished. HideDialog clears
 * isDialogActive and hides only if no new dialog has started during a short delay. The layout is
 * computed once in Start from the game size, and portrait and speech box are mirrored horizontally
 * when the portrait goes to the right.
 */
using UnityEngine;
using System.Collections;

public class DialogPanelController : UIPanelController<DialogPanelController>
{
	public float textSpeed;
	
	private Character talkingChar;	
	
	private bool portraitToLeft = false;
	private bool textDrawn = true;
	
	public UILabel dialogText;
	public UISprite dialogBackground;
	public UILabel characterName;
	public UITexture characterPortrait;	
	public UISprite portraitBackground;
	public GameObject ButtonToSelect;
	
	
	[HideInInspector]
	public bool isDialogActive = false;
	
	private GameObject portraitParent;
	private GameObject speachParent;
	
	private Vector3 initPortraitPosition;
	private Vector3 initSpeachPosition;
	public float Padding = 10;
	
	public bool TextDrawn
	{
		get{ return textDrawn; }
	}
	
	// Use this for initialization
	void Start () 
	{  
	    portraitParent = characterPortrait.transform.parent.gameObject;
		speachParent = dialogText.transform.parent.gameObject;
		
		setInitPositions();
	}
	
	private void setInitPositions()
	{
		float width = CameraAdjusterNGUI.GameWidth;
		float height = CameraAdjusterNGUI.GameHeight;
		float portraitBGWidth = portraitBackground.transform.localScale.x;
		// The dialog box takes the width left after the portrait and three paddings; e.g. width
		// 1280, portrait 200 and padding 10 give 1280 - 200 - 30 = 1050.
		float dialogWidth = width - portraitBGWidth - 3 * Padding;
		
		Vector3 tempScale = dialogBackground.transform.localScale;
		tempScale.x = dialogWidth;
		dialogBackground.transform.localScale = tempScale;
		
		// Positions are relative to the centre: the portrait's centre sits one padding plus half
		// its width from the left edge and the speech box's one padding plus half its width from
		// the right edge, both one padding above the bottom.
		initPortraitPosition = new Vector3(-0.5f * width + Padding + 0.5f * portraitBGWidth, -0.5f*height + Padding, 0);
		portraitParent.transform.localPosition = initPortraitPosition;
		
		initSpeachPosition = new Vector3(0.5f * width - Padding - 0.5f*dialogWidth, -0.5f*height + Padding, 0);
		speachParent.transform.localPosition = initSpeachPosition;
		
		dialogText.transform.localPosition = new Vector3(-0.5f * dialogWidth + 2*Padding, 0.5f * dialogBackground.transform.localScale.y, -9);
	}
	
	public void ShowDialog(Character character, string text, float duration)
	{
		ShowDialog(character, text, duration, true); // specifies to show partcharacter PortraitToLeft Default=true
	}
	
	public void ShowDialog(Character character, string text, float duration, bool setPortraitToLeft)
	{
		ShowDialog(character, text, duration, setPortraitToLeft, true); // true specifies play Character PlayTalkAnim		
	}
	
	public void ShowDialog(Character character, string text, float duration, bool setPortraitToLeft, bool playTalkAnim)
	{
		if(UICamera.selectedObject == null)
			UICamera.selectedObject = ButtonToSelect;
		
		talkingChar = character;
	    
		// A speaker whose name contains momo, ignoring case, always gets the left side regardless
		// of setPortraitToLeft.
		if(isMainCharacter())
			portraitToLeft = true;
		else
			portraitToLeft = setPortraitToLeft;
		
		isDialogActive = true;
				
		Show();
		
		setPortrait();
		setSpeach(text);
	}
	
	public void HideDialog()
	{
		StartCoroutine(waitToHide());			
	}
	
	private void setPortrait()
	{
		setParentPosition(portraitParent, initPortraitPosition);
		setPortraitName();
		setPortraitImage();
	}

	private void setPortraitName()
	{
		characterName.color = talkingChar.TextColor;
		characterName.text = LocalizationEngine.GetString(talkingChar.TranslationFile, talkingChar.TranslatedNameID);
	}
	
	private void setPortraitImage()
    {
		Object tempObject = Resources.Load("Portraits/dialogue_portrait_"+talkingChar.Name.Replace(' ', '_'));
		Material m = (Material)Instantiate(tempObject); // Clone to prevent failure.
		Resources.UnloadAsset(tempObject);
		characterPortrait.material = m;
	}
	
	private void setSpeach(string text)
	{
		setParentPosition(speachParent, initSpeachPosition);
		setSpeachText(text);
	}
	
	private void setSpeachText(string text)
    {  
        dialogText.color = talkingChar.TextColor;
		
    	// Stopping all coroutines cancels an unfinished drawText and any pending waitToHide, so a
    	// new line replaces the old one.
    	StopAllCoroutines();
		StartCoroutine(drawText(text));
    }

	private void setParentPosition(GameObject parentObject, Vector3 initPosition)
	{
		Vector3 parentPosition = initPosition;
		
		// Negating x around the centre moves the element to the opposite side, swapping portrait
		// and speech box.
		if(!portraitToLeft)
			parentPosition.x *= -1;
		
		parentObject.transform.localPosition = parentPosition;
	}
		
    private IEnumerator drawText(string text)
    {
        float timer = 0;
        int index=0;
		
		textDrawn = false;
        dialogText.text = string.Empty;
        
        while(index < text.Length)
        {   
        	timer += Time.deltaTime;
        	
			// Several characters can be added in one frame when the frame is longer than
			// textSpeed, and leftover time carries over; e.g. textSpeed 0.02 and a 0.05 s frame
			// add two characters and keep 0.01.
			while(timer>textSpeed && index<text.Length)
        	{
				dialogText.text += text[index++];				
				timer -= textSpeed;
        	}
        	
        	yield return new WaitForEndOfFrame();
		}
	    
		textDrawn = true;
    }

	private IEnumerator waitToHide()
	{
		talkingChar = null;
		isDialogActive = false;
		
		yield return new WaitForSeconds(0.01f); // Ensure only the correct _DIALOGpromptController will close it.
       
		if (!isDialogActive)
        {       		
			Hide();
       		StopAllCoroutines();       		
			textDrawn = true;
        }
	}
	
	private bool CharacterIsPlayingTalkAnim(Character c)
	{
		if(c != null && c.talkAnimation != null)
		{
			Animation animation;
			
			if(c.animation == null)
				animation = c.GetComponentInChildren<Animation>();
			else
				animation = c.animation;
			
			return animation.IsPlaying(c.talkAnimation.name);
		}
		
		return false;
	}
	
	private bool isMainCharacter()
	{
		if(talkingChar.Name.ToString().ToLower().Contains("momo"))
			return true;
		else
			return false;
	}
}
