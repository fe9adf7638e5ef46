/*
 * Updates a shared label with a localized hint whenever UI selection moves to the continue, retry
 * or optional ranking button.
 */
using UnityEngine;

public class ButtonInfo : MonoBehaviour
{
	public GameObject mOKSkipButton;

	public GameObject mRestartButton;

	public GameObject m_RankingButton;

	public UILabel mLabel;

	/// <summary>
	/// Last button the label was set for; the text is rewritten only when selection moves to
	/// another of the three.
	/// </summary>
	private GameObject mSelectedButton;

	private void Start()
	{
		mSelectedButton = null;
	}

	private void Update()
	{
		if (mSelectedButton != mOKSkipButton && UICamera.selectedObject == mOKSkipButton)
		{
			mLabel.text = LocalizationEngine.GetString("Momonga", "SHORTCUT_CONTINUE");
			mSelectedButton = mOKSkipButton;
		}
		else if (mSelectedButton != mRestartButton && UICamera.selectedObject == mRestartButton)
		{
			mLabel.text = LocalizationEngine.GetString("Momonga", "MENU_RETRY");
			mSelectedButton = mRestartButton;
		}
		else if (m_RankingButton != null && mSelectedButton != m_RankingButton && UICamera.selectedObject == m_RankingButton)
		{
			mLabel.text = LocalizationEngine.GetString("Momonga", "LEADERBOARDS");
			mSelectedButton = m_RankingButton;
		}
	}
}
