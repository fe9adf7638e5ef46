/*
 * Mirrors alpha each frame onto whichever sibling UIWidget or UIPanel exists.
 */
using UnityEngine;

public class AnimatedAlpha : MonoBehaviour
{
	private UIWidget mWidget;

	private UIPanel mPanel;

	public float alpha = 1f;

	private void Awake()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		// Applies alpha immediately rather than waiting for the first Update.
		Update();
	}

	private void Update()
	{
		if (mWidget != null)
		{
			mWidget.alpha = alpha;
		}
		if (mPanel != null)
		{
			mPanel.alpha = alpha;
		}
	}
}
