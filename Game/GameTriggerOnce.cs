/*
 * A trigger whose trigger call does nothing once IsTriggered is true.
 */
using UnityEngine;

public class GameTriggerOnce : GameTrigger
{
	protected override void trigger()
	{
		if (IsTriggered)
			return;
		base.trigger();
	}
}
