using UnityEngine;

/// <summary>
/// The on-screen pull slider of the plunger, shown by the HUD while the ball lies in the plunger
/// lane. While it is held (pressed or dragged on screen, or the plunger input held) OutputValue
/// climbs towards 1; once let go it springs back to 0 quickly, and the Plunger reads that fast drop
/// as the release that fires the ball.
/// </summary>
public class PlungerSlider : MonoBehaviour
{
	public UISlider Slider;

	public float PullSpeed = 1.5f;

	/// <summary>
	/// Pull lost per second after release. It has to drop more than 0.005 in a frame for the
	/// Plunger to fire, so this stays well above 0.25 per second.
	/// </summary>
	public float ReturnSpeed = 8f;

	public float DragLength = 200f;

	private float outputValue;
	private bool pressed;
	private bool dragged;

	public float OutputValue
	{
		get { return outputValue; }
	}

	/// <summary>
	/// NGUI press on the slider, also sent by a UIButtonKeyBindingPaladin for the plunger keys.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		pressed = isPressed;
		dragged = false;
	}

	private void OnDrag(Vector2 delta)
	{
		dragged = true;
		outputValue = Mathf.Clamp01(outputValue - delta.y / DragLength);
	}

	private void Update()
	{
		bool held = pressed || GameInput.Instance.GetInputFromType(InputType.Plunger);

		if (held)
		{
			// A drag sets the pull by itself; holding still without one pulls steadily.
			if (!dragged)
				outputValue = Mathf.Min(outputValue + PullSpeed * Time.deltaTime, 1f);
		}
		else
		{
			dragged = false;
			outputValue = Mathf.Max(outputValue - ReturnSpeed * Time.deltaTime, 0f);
		}

		if (Slider != null)
			Slider.sliderValue = outputValue;
	}

	/// <summary>
	/// The HUD hides the slider when the ball leaves the lane; it comes back at rest.
	/// </summary>
	private void OnDisable()
	{
		pressed = false;
		dragged = false;
		outputValue = 0f;
		if (Slider != null)
			Slider.sliderValue = 0f;
	}
}
