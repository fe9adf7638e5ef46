/*
 * Polls each frame until the game manager is ready to start the level, then starts it unless
 * IsCutsceneScene is set, and finishes either way.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("_Lumenfield")]
	public class WaitForLevelStart : FsmStateAction
	{
        public bool IsCutsceneScene = false;

		public override void OnEnter()
		{
		}

		public override void OnExit()
		{
		}

		
		public override void OnUpdate()
		{
			if(GameManager.Instance.ReadyToStartLevel == true)
			{
                if (!IsCutsceneScene)
                    GameManager.Instance.OnLevelStart();
				Finish();
			}
		}
		
		public override void Reset()
		{
		}
	}
}
