using UnityEngine;

/// <summary>
/// The panel of the scene "NextChallengeGUI", shown before a story level: the level's name and the
/// challenge to play in it. GameManager.loadSceneSequence shows it while the level loads and shows
/// the start button once the level is in; the start button lets the level begin.
/// </summary>
public class NextChallengeController : UIPanelController<NextChallengeController>
{
	public UILabel LevelNameLabel;
	public UILabel ChallengeTitle;
	public UILabel ChallengeText;
	public UISprite ChallengeIcon;
	public UIAtlas GenericAtlas;
	public GameObject StartButton;

	private bool startButtonShown = false;

	/// <summary>
	/// Hidden until GameManager calls Show, so nothing is seen before the texts are filled in.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		Hide();
	}

	public override void Show()
	{
		base.Show();
		// base.Show turns every child on; the start button stays as HideStartButton left it.
		StartButton.SetActive(startButtonShown);
		fillOut();
	}

	public void HideStartButton()
	{
		startButtonShown = false;
		StartButton.SetActive(false);
	}

	public void ShowStartButton()
	{
		startButtonShown = true;
		if (!Hidden)
		{
			StartButton.SetActive(true);
			UICamera.selectedObject = StartButton;
		}
	}

	public void OnStartButtonPressed()
	{
		if (!startButtonShown)
			return;

		HideStartButton();
		Hide();
		GameManager.Instance.SetLevelReadyToStart();
	}

	private void fillOut()
	{
		Level level = GameManager.Instance.CurrentLevel;
		ScoreLevel scoreLevel = GameManager.Instance.CurrentScoreLevel;

		if (LevelNameLabel != null)
			LevelNameLabel.text = level.FormattedName;

		Challenge challenge = null;
		if (scoreLevel != null)
			challenge = ChallengeManager.Instance.ActiveChallenge(scoreLevel);

		if (challenge != null)
		{
			ChallengeTitle.text = challenge.Formatted_Title;
			ChallengeText.text = challenge.Formatted_Description;
			if (ChallengeIcon != null)
			{
				scoreLevel.LoadChallengeAtlas();
				ChallengeIcon.atlas = scoreLevel.ChallengeAtlas;
				ChallengeIcon.spriteName = challenge.Rank.ToString();
			}
		}
		else
		{
			ChallengeTitle.text = level.FormattedName;
			ChallengeText.text = LocalizationEngine.GetString("Challenges", "ALL CHALLENGES COMPLETED");
			if (ChallengeIcon != null)
			{
				ChallengeIcon.atlas = GenericAtlas;
				ChallengeIcon.spriteName = "challenges_complete";
			}
		}
	}
}
