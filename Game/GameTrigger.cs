using System;
using UnityEngine;

/// <summary>
/// Base of everything that "fires": stars, loot, guards, targets, blocks. Waves, gates, actions and
/// challenges listen to Triggered.
/// </summary>
public class GameTrigger : MonoBehaviour
{
	public event TriggerEvent Triggered;

	public bool IsTriggered { get; private set; }

	protected virtual void trigger()
	{
		trigger(EventArgs.Empty);
	}

	protected void trigger(EventArgs args)
	{
		IsTriggered = true;
		if (Triggered != null)
			Triggered(this, args);
	}
}
