/*
 * Shows a localized message for each toggle click in an optional pop-up, picked by the toggle's
 * new value.
 */
using UnityEngine;

public class UIToggleWithMessage : UIToggle {
	
	public UIPopUp popUp;
	public string[] Messages;
	public string TranslationFile = "Momonga";
	
	public override int ToggleIntClick ()
	{
		// Values beyond the array end reuse the last message.
		int v = Mathf.Clamp(base.ToggleIntClick(),0,Messages.Length-1);
		createPopUp(LocalizationEngine.GetString(TranslationFile, Messages[v]));
		return v;
	}
	
	private void createPopUp(string message)
	{
		if(popUp != null)
		{
			popUp.message = message;
			popUp.show();
		}
	}
}
