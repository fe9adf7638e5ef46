using UnityEngine;

/// <summary>
/// Collectable star placed on the table (the dropped ones are LootStar). The ball picks it up by
/// touching it: it fires once, scores its points through the star multiplier chain of the
/// PointsManager and disappears. The PointsManager counts picked-up stars for the star bonus, and
/// the star challenges listen to Triggered.
/// </summary>
public class Star : GameTriggerOnce
{
	public int Points = 100;

	/// <summary>
	/// One clip per step of the multiplier chain, so quick pickups rise in pitch; the last clip is
	/// reused past the end.
	/// </summary>
	public AudioClip[] Sound;

	private bool hasBeenPickedUp;

	public bool HasBeenPickedUp
	{
		get { return hasBeenPickedUp; }
	}

	private void OnTriggerEnter()
	{
		if (hasBeenPickedUp)
			return;

		hasBeenPickedUp = true;
		trigger();

		int multiplier;
		SingletonMonoBehaviour<PointsManager>.Instance.AddPointsWithMultiplier(Points, transform.position, out multiplier);
		if (Sound != null && Sound.Length > 0)
		{
			multiplier = Mathf.Clamp(multiplier, 0, Sound.Length - 1);
			SingletonMonoBehaviour<AudioManager>.Instance.Play(Sound[multiplier]);
		}

		SingletonMonoBehaviour<AchievementManager>.Instance.OnStarPickup();
		SingletonMonoBehaviour<StatsManager>.Instance.OnStarPickup();

		gameObject.SetRecursivelyActive(false);
	}

	private void OnDestroy()
	{
		Sound = null;
	}
}
