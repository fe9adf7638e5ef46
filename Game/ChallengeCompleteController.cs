/*
 * Fills the challenge-complete panel from ChallengeManager before showing it. It sets the title,
 * description and rank icon for the challenge completed this level. A row of five rank slots marks
 * which of the current level's challenges are completed and which one is new.
 */
using UnityEngine;

public class ChallengeCompleteController : UIPanelController<ChallengeCompleteController>
{
	public UILabel Scoreboost;
	public UILabel ChallengeTitle;
	public UILabel ChallengeText;
	public UISprite ChallengeIcon;
	public UISprite[] smallIcons;
	public UISprite[] newIcons;
	public UISprite[] CompleteIcons;

	void Start () 
	{

	}
	
	void Update () 
	{
	
	}
	
	public override void Show()
	{
		UpdateChallenge(SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel);
		base.Show();
	}
	
	public void UpdateChallenge(ScoreLevel level)
	{
		Challenge completedChallenge =  SingletonMonoBehaviour<ChallengeManager>.Instance.CompletedChallengeThisLevel;
		
		if(completedChallenge != null)
		{
			ChallengeTitle.text = completedChallenge.Formatted_Title;
			ChallengeText.text = completedChallenge.Formatted_Description;
			
			ChallengeIcon.atlas = level.ChallengeAtlas;
			ChallengeIcon.spriteName = completedChallenge.Rank.ToString();
		}
	    
		// All five markers are cleared first so icons from a previous show do not linger.
		for (int i=0;i<5;i++)
		{
			newIcons[i].enabled = false;
			CompleteIcons[i].enabled = false;
		}
		
		System.Collections.Generic.List<Challenge> completedChallenges = SingletonMonoBehaviour<ChallengeManager>.Instance.GetCompletedChallengesForLevel(SingletonMonoBehaviour<GameManager>.Instance.CurrentScoreLevel);
		
		foreach(Challenge challenge in completedChallenges)
		{	
			// Ranks run from 1 to 5 and index the arrays at rank - 1; e.g. a rank-3 challenge
			// lights CompleteIcons[2].
			CompleteIcons[challenge.Rank - 1].enabled = challenge.Completed;
			if (completedChallenge != null)
			{
				int completedChallengeRank = completedChallenge.Rank;
				if (completedChallengeRank >= 1 && completedChallengeRank<=5)
					newIcons[completedChallengeRank - 1].enabled =true;
			}

		}
	}
}
