/*
 * Sets the sibling UILabel's text from LocalizationEngine, using TranslationFile and the text id.
 * This happens on Start and whenever TextID is assigned.
 */
using UnityEngine;

public class UILabelTranslation : MonoBehaviour
{
	public string TranslationFile = "Momonga";
	public string textID;

	public string TextID
	{
		get
		{
			return textID;
		}
		set
		{
			textID = value;
			updateLabel();
		}
	}

	void Start()
	{
		updateLabel();
	}

	private void updateLabel()
	{
		// An empty id leaves the label as it is.
		if (string.IsNullOrEmpty(textID))
			return;

		UILabel label = GetComponent<UILabel>();
		if (label != null)
			label.text = LocalizationEngine.GetString(TranslationFile, textID);
	}
}
