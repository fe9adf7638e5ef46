using UnityEngine;

/// <summary>
/// An achievement's icon in the achievements scene; AchievementID names the MomoAchievement it
/// stands for.
/// </summary>
public class AchievementIcon : MonoBehaviour
{
	public string AchievementID;
}
