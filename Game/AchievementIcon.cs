/*
 * Tags a game object with the id of one achievement.
 */
using UnityEngine;

public class AchievementIcon : MonoBehaviour
{
	public string AchievementID;
}
