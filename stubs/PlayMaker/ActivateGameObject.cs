// Stand-in for PlayMaker's built-in "Activate Game Object" action
// (HutongGames.PlayMaker.Actions.ActivateGameObject, see README): the arena's state machine hides
// the wave reward through it.
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Sets the target object (the owner unless another one is specified) active or inactive on
	/// entering the state, with all its children when recursive, and finishes.
	/// </summary>
	public class ActivateGameObject : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
		public FsmBool activate;
		public FsmBool recursive;

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go != null)
				SetActive(go, activate.Value, recursive.Value);
			Finish();
		}

		static void SetActive(GameObject go, bool active, bool recursive)
		{
			go.SetActive(active);
			if (recursive)
				foreach (Transform child in go.transform)
					SetActive(child.gameObject, active, true);
		}
	}
}
