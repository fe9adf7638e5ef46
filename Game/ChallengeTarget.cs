/*
 * Fires its one-time trigger on the first collision or trigger contact.
 */
using UnityEngine;

public class ChallengeTarget : GameTriggerOnce
{
	private void OnCollisionEnter()
	{
		trigger();
	}

	private void OnTriggerEnter()
	{
		trigger();
	}
}
