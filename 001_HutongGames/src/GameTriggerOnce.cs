using UnityEngine;

/// <summary>
/// A GameTrigger that fires at most once.
/// </summary>
public class GameTriggerOnce : GameTrigger
{
	protected override void trigger()
	{
		if (IsTriggered)
			return;
		base.trigger();
	}
}
