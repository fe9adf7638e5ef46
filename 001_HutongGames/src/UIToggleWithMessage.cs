using UnityEngine;

public class UIToggleWithMessage : UIToggle {
	
	public UIPopUp popUp;
	public string[] Messages;
	public string TranslationFile = "Momonga";
	
	public override int ToggleIntClick ()
	{
		// The clamp allows v to equal Messages.Length, so Messages needs more entries than the
		// highest toggle value for the lookup to stay in range.
		int v = Mathf.Clamp(base.ToggleIntClick(),0,Messages.Length);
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
