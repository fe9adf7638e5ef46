/*
 * Drops the assigned stalactite on state entry unless it has already dropped, and finishes in the
 * same frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("_Paladin_Gameplay")]
	public class DropStalactite : FsmStateAction
	{
		[HutongGames.PlayMaker.RequiredField]
		public Stalactite Stalactite;

		public override void OnEnter()
		{
			if (!Stalactite.Dropped) 
			{
				Stalactite.Drop();
			}

			Finish();
		}

		public override void Reset()
		{
			Stalactite = null;
		}
	}
}
