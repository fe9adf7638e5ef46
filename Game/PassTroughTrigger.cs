using UnityEngine;

/// <summary>
/// A volume the ball passes through, such as a slalom gate or the way into a secret room. It
/// fires each time the ball leaves it after having entered it, so every pass counts.
/// </summary>
public class PassTroughTrigger : GameTrigger
{
	private bool ballInside;

	private void OnTriggerEnter()
	{
		ballInside = true;
	}

	private void OnTriggerExit()
	{
		if (ballInside)
		{
			ballInside = false;
			trigger();
		}
	}
}
