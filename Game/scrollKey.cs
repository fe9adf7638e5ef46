using UnityEngine;

/// <summary>
/// Controls the ui rankings scrolling.
/// </summary>
public class scrollKey : MonoBehaviour
{
	/// <summary>
	/// Scrolling bar...
	/// </summary>
	public UIScrollBar scroll;

	/// <summary>
	/// drag panel transform...
	/// </summary>
	public Transform dragPanel;
	
	/// <summary>
	/// Executes the key event for the standalone console.
	/// </summary>
	/// <param name="key">Key.</param>
	void OnKey (KeyCode key)
	{
		if (scroll == null){
			return;
		}
		if (dragPanel == null){
			return;
		}

		if (dragPanel.childCount == 0){
			return;
		}

		// One key press moves by one child: with 20 children each step is 0.05 of the bar.
		float step = 1f/dragPanel.childCount;
		
		if (enabled && NGUITools.GetActive(gameObject))
		{
			switch (key)
			{
				case KeyCode.UpArrow: scroll.scrollValue -= step; break;
				case KeyCode.DownArrow: scroll.scrollValue += step; break;
			}
		}
	}

	void Update ()
	{
	}
}
