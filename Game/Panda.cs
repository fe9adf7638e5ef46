using System.Collections;
using UnityEngine;

/// <summary>
/// The panda boss. It juggles a stick; the panda stage actions drive its animations, report the
/// side the stick is on and call StickHit when the ball hits the stick. Each hit costs a life and,
/// except for the last one, makes the stick drop a loot star, so a fight gives initLifeCount - 1
/// stars.
/// </summary>
public class Panda : SingletonMonoBehaviour<Panda>
{
	public int initLifeCount = 10;

	/// <summary>
	/// One marker per pole of the last stage, in the order of that stage's jump objects. Blink
	/// flashes the marker of the pole the panda is on.
	/// </summary>
	public GameObject[] PoleMarkers;

	private int lifeCount;

	public bool StickLeft { get; set; }

	public int LivesLeft
	{
		get { return lifeCount; }
	}

	protected override void Awake()
	{
		base.Awake();
		lifeCount = initLifeCount;
		hideMarkers();
	}

	public void StickHit()
	{
		if (lifeCount <= 0)
			return;
		lifeCount--;
		if (lifeCount > 0 && PandaStick.Instance != null)
			PandaStick.Instance.DropStar();
	}

	public void Blink(float interval, float duration, int poleIndex)
	{
		StopBlink();
		if (PoleMarkers == null || poleIndex < 0 || poleIndex >= PoleMarkers.Length || PoleMarkers[poleIndex] == null)
			return;
		StartCoroutine(blink(interval, duration, PoleMarkers[poleIndex]));
	}

	public void StopBlink()
	{
		StopAllCoroutines();
		hideMarkers();
	}

	IEnumerator blink(float interval, float duration, GameObject marker)
	{
		// Without an interval the marker stays on for the whole duration.
		float step = interval > 0 ? interval : duration;
		float time = 0;
		bool shown = false;
		while (time < duration)
		{
			shown = !shown;
			marker.SetActive(shown);
			float wait = Mathf.Min(step, duration - time);
			yield return new WaitForSeconds(wait);
			time += wait;
		}
		marker.SetActive(false);
	}

	void hideMarkers()
	{
		if (PoleMarkers == null)
			return;
		foreach (GameObject marker in PoleMarkers)
		{
			if (marker != null)
				marker.SetActive(false);
		}
	}
}
