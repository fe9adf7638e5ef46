// Stand-in for NGUI 2.x UIScrollBar (see README): holds bar size and scroll position.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	[SerializeField] float mSize = 1f;
	[SerializeField] float mScroll = 0f;

	/// <summary>
	/// The visible part, 0 to 1.
	/// </summary>
	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// The scroll position, 0 (top) to 1 (bottom).
	/// </summary>
	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}
}
