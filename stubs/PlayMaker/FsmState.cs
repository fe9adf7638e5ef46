// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmState (see README): a named state with its
// actions and its outgoing transitions.
using System;

namespace HutongGames.PlayMaker
{
	public class FsmState
	{
		private FsmTransition[] transitions = new FsmTransition[0];

		internal FsmState(string name, FsmStateAction[] actions)
		{
			Name = name;
			Actions = actions;
		}

		public string Name { get; private set; }

		public FsmStateAction[] Actions { get; private set; }

		public FsmTransition[] Transitions
		{
			get { return transitions; }
		}

		internal void AddTransition(FsmTransition transition)
		{
			Array.Resize(ref transitions, transitions.Length + 1);
			transitions[transitions.Length - 1] = transition;
		}
	}
}
