// Stand-in for PlayMaker's built-in "Send Message" action (HutongGames.PlayMaker.Actions.SendMessage,
// see README): the scenes' state machines call a method of the game's components through it, e.g.
// Roulette.StartSpin and DeathtrapDoor.OnDoorOpenend, which no script calls.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>The method a Send Message action calls, by name, without a parameter or with a bool one.</summary>
	public class FunctionCall
	{
		public string FunctionName = "";

		/// <summary>"None", or "bool" to pass BoolParameter.</summary>
		public string ParameterType = "None";

		public FsmBool BoolParameter;
	}
}

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Sends the message to the target object (the owner unless another one is specified) on
	/// entering the state, and finishes.
	/// </summary>
	public class SendMessage : FsmStateAction
	{
		public FsmOwnerDefault gameObject;
		public FunctionCall functionCall;
		public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go != null && functionCall != null && functionCall.ParameterType == "bool")
				go.SendMessage(functionCall.FunctionName, functionCall.BoolParameter.Value, options);
			else if (go != null && functionCall != null)
				go.SendMessage(functionCall.FunctionName, options);
			Finish();
		}
	}
}
