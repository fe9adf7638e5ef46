using System.Collections;
using UnityEngine;

/// <summary>
/// Floating points text. The PointsManager keeps a pool of these; Popup shows the points at a
/// world position, lets them rise for Duration seconds and then hides the pling and hands it back
/// to the pool.
/// </summary>
public class PointsPling : MonoBehaviour
{
	public float RiseDistance = 10f;

	public float Duration = 1f;

	private TextMesh text;

	private void Awake()
	{
		text = GetComponentInChildren<TextMesh>();
		// Pooled plings wait hidden until Popup.
		gameObject.SetRecursivelyActive(false);
	}

	public void Popup(int points, Vector3 position)
	{
		gameObject.SetRecursivelyActive(true);
		transform.position = position;
		if (text != null)
			text.text = points.ToString();
		StartCoroutine(rise(position));
	}

	private IEnumerator rise(Vector3 start)
	{
		float time = 0f;
		while (time < Duration)
		{
			time += Time.deltaTime;
			transform.position = start + Vector3.up * (RiseDistance * Mathf.Clamp01(time / Duration));
			yield return null;
		}

		gameObject.SetRecursivelyActive(false);
		SingletonMonoBehaviour<PointsManager>.Instance.EnqueuePointsPling(this);
	}
}
