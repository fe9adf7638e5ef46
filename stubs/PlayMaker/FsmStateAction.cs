// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmStateAction (see README): the base of the
// project's actions; Fsm calls its virtual methods as its state is entered, run and left.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		/// <summary>The machine holding this action; set when the action is added to a state.</summary>
		public Fsm Fsm { get; internal set; }

		/// <summary>The state holding this action.</summary>
		public FsmState State { get; internal set; }

		/// <summary>The GameObject of the PlayMakerFSM that runs the machine.</summary>
		public GameObject Owner
		{
			get { return Fsm != null ? Fsm.GameObject : null; }
		}

		/// <summary>Set by Finish(); cleared each time the state is entered.</summary>
		public bool Finished { get; internal set; }

		/// <summary>True between this action's OnEnter and OnExit.</summary>
		internal bool Entered { get; set; }

		public virtual void Reset()
		{
		}

		/// <summary>Runs once, when the action is added to its state.</summary>
		public virtual void Awake()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnFixedUpdate()
		{
		}

		public virtual void OnExit()
		{
		}

		/// <summary>
		/// Marks the action finished: it gets no more updates in this state, and when every action
		/// of the state has finished the FSM sends FINISHED. The caller's code after Finish() still
		/// runs.
		/// </summary>
		public void Finish()
		{
			Finished = true;
		}

		public void LogWarning(string text)
		{
			Debug.LogWarning(Describe() + text);
		}

		private string Describe()
		{
			string owner = Owner != null ? Owner.name : "?";
			string state = State != null ? State.Name : "?";
			return owner + " : " + state + " : " + GetType().Name + " : ";
		}
	}
}
