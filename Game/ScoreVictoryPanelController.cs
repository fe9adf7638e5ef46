using UnityEngine;
using System.Collections;

/// <summary>
/// A base for the victory panels that only count a level's score: it counts the score up
/// (ReadTotal) while lighting the stars it earns, then waits for OK before handing back to
/// IngameGUIControllerNgui. The first OK or submit only ends the count.
/// </summary>
public abstract class ScoreVictoryPanelController<T> : UIPanelController<T> where T : Component
{
	public UILabel TotalScoreLabel;

	public UISprite Star1;
	public UISprite Star2;
	public UISprite Star3;

	public UISprite NewHighscore;
	public UILabel NewHighScoreLabel;

	/// <summary>
	/// Selected when the panel opens, so keyboard and pad can press it.
	/// </summary>
	public GameObject BtnOK;

	public AudioClip PointsCounter;
	public AudioClip TotalPointsEnd;

	public float CountTime = 2f;

	private float timer;
	private bool okClicked;

	/// <summary>
	/// The score the panel counts up to, read as its sequence starts (a panel may fill its own
	/// labels here too).
	/// </summary>
	protected abstract int ReadTotal();

	private void Update()
	{
		// Submit jumps the count to its end.
		if (!Hidden && GameInput.Instance.SubmitButtonDown)
			timer = CountTime;
	}

	public override void Show()
	{
		base.Show();
		StartCoroutine(victorySequence());
	}

	private IEnumerator victorySequence()
	{
		int total = ReadTotal();
		NewHighscore.enabled = false;
		NewHighScoreLabel.enabled = false;
		UICamera.selectedObject = BtnOK;

		yield return StartCoroutine(countScore(total));
		showFinalScore(total);
		yield return StartCoroutine(waitForOKClick());

		SingletonMonoBehaviour<IngameGUIControllerNgui>.Instance.OnOKClickFromVictory();
	}

	private IEnumerator countScore(int total)
	{
		timer = 0f;
		playSound(PointsCounter, true);
		while (timer < CountTime)
		{
			// An OK during the count only ends the count.
			if (okClicked)
			{
				okClicked = false;
				break;
			}
			timer += Time.deltaTime;
			// Rounded to the nearest whole point.
			setScore((int)(total * Mathf.Clamp01(timer / CountTime) + 0.5f));
			yield return null;
		}
		stopSound(PointsCounter);
	}

	private void showFinalScore(int total)
	{
		setScore(total);
		playSound(TotalPointsEnd, false);
		if (SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel.NewHighscore)
		{
			NewHighscore.enabled = true;
			NewHighScoreLabel.enabled = true;
		}
	}

	private void setScore(int points)
	{
		ScoreLevel level = SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel;
		TotalScoreLabel.text = points.ToString();
		Star1.enabled = level.WouldUnlockOneStar(points);
		Star2.enabled = level.WouldUnlockTwoStars(points);
		Star3.enabled = level.WouldUnlockThreeStars(points);
	}

	/// <summary>
	/// Sent by the OK button.
	/// </summary>
	public void OnOKClick()
	{
		okClicked = true;
	}

	private IEnumerator waitForOKClick()
	{
		while (!okClicked)
			yield return null;
		okClicked = false;
	}

	private void playSound(AudioClip clip, bool loop)
	{
		if (clip != null)
			SingletonMonoBehaviour<AudioManager>.Instance.Play(clip, loop, this);
	}

	private void stopSound(AudioClip clip)
	{
		if (clip != null)
			SingletonMonoBehaviour<AudioManager>.Instance.Stop(clip, this);
	}
}
