/*
 * Waits each frame until AutoCannon reports a lock, then fires it once and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Paladin_Gameplay")]
[HutongGames.PlayMaker.Tooltip("Fires the Auto Canon once it has locked on")]
public class PlaymakerAutoCanonAction : FsmStateAction
{
	public PlaymakerAutoCanon AutoCannon;

	public override void OnUpdate()
	{
		if (AutoCannon.IsLocked)
		{
			AutoCannon.FireCanon();
			Finish();
		}
	}
}
