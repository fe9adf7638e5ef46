// Stand-in for PlayMaker's HutongGames.PlayMaker.Fsm (see README): a state machine of FsmStates
// with transitions by event name, built in code by the Player and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Entering a state calls OnEnter on each of its actions in order; OnUpdate / OnFixedUpdate run
	/// each frame for the actions that have not called Finish(); once all have, FINISHED is sent.
	/// An event takes the active state's transition of that name (else a global one): OnExit runs on
	/// the actions of the state being left, then the next state is entered. Events are handled at
	/// once, also when sent from OnEnter or OnUpdate: the remaining actions of a state that was
	/// left are then not entered or updated.
	/// </summary>
	public class Fsm
	{
		public const string FinishedEvent = "FINISHED";

		/// <summary>Nested transitions allowed before a loop is assumed (e.g. two states that finish at once and point at each other).</summary>
		private const int MaxTransitionDepth = 1000;

		private readonly List<FsmState> states = new List<FsmState>();
		private readonly List<FsmTransition> globalTransitions = new List<FsmTransition>();

		/// <summary>Counts state entries, so a loop can tell that an event moved the machine on.</summary>
		private int entryCount;
		private int transitionDepth;
		private bool exiting;
		private bool finishedSent;

		public string Name { get; set; }

		/// <summary>The PlayMakerFSM that runs this machine.</summary>
		public MonoBehaviour Owner { get; set; }

		public GameObject GameObject
		{
			get { return Owner != null ? Owner.gameObject : null; }
		}

		/// <summary>The state entered by Start(); the first added state if not set.</summary>
		public string StartState { get; set; }

		public FsmState ActiveState { get; private set; }

		/// <summary>Set by actions that work in OnFixedUpdate. OnFixedUpdate runs every physics step either way.</summary>
		public bool HandleFixedUpdate { get; set; }

		public bool Started { get; private set; }

		public FsmState[] States
		{
			get { return states.ToArray(); }
		}

		/// <summary>
		/// Host API: adds a state holding the given actions. Each action's Fsm and State are set, its
		/// null public fields get the values deserialization gives (see FillVariableFields), and its
		/// Awake runs once.
		/// </summary>
		public FsmState AddState(string name, params FsmStateAction[] actions)
		{
			if (GetState(name) != null)
			{
				throw new ArgumentException("Fsm already has a state named " + name);
			}
			FsmState state = new FsmState(name, actions ?? new FsmStateAction[0]);
			states.Add(state);
			if (StartState == null)
			{
				StartState = name;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				action.Fsm = this;
				action.State = state;
				FillVariableFields(action);
				action.Awake();
			}
			return state;
		}

		/// <summary>Host API: in state <paramref name="from"/>, event <paramref name="eventName"/> goes to state <paramref name="to"/>.</summary>
		public FsmTransition AddTransition(string from, string eventName, string to)
		{
			FsmState state = GetState(from);
			if (state == null)
			{
				throw new ArgumentException("Fsm has no state named " + from);
			}
			FsmTransition transition = new FsmTransition(eventName, to);
			state.AddTransition(transition);
			return transition;
		}

		/// <summary>Host API: event <paramref name="eventName"/> goes to state <paramref name="to"/> from any state without its own transition for it.</summary>
		public FsmTransition AddGlobalTransition(string eventName, string to)
		{
			FsmTransition transition = new FsmTransition(eventName, to);
			globalTransitions.Add(transition);
			return transition;
		}

		/// <summary>Enters StartState. PlayMakerFSM calls this on Start unless the host did already.</summary>
		public void Start()
		{
			if (Started)
			{
				return;
			}
			Started = true;
			FsmState start = StartState != null ? GetState(StartState) : null;
			if (start == null)
			{
				if (states.Count > 0)
				{
					Debug.LogError("Fsm " + Name + ": no start state " + StartState);
				}
				return;
			}
			SwitchState(start);
		}

		public FsmState GetState(string stateName)
		{
			foreach (FsmState state in states)
			{
				if (state.Name == stateName)
				{
					return state;
				}
			}
			return null;
		}

		/// <summary>Sends the event; null means no event.</summary>
		public void Event(FsmEvent fsmEvent)
		{
			if (fsmEvent != null)
			{
				Event(fsmEvent.Name);
			}
		}

		public void Event(string eventName)
		{
			if (string.IsNullOrEmpty(eventName) || ActiveState == null)
			{
				return;
			}
			if (exiting)
			{
				Debug.LogWarning("Fsm " + Name + ": event " + eventName + " sent while leaving state " + ActiveState.Name + " is ignored");
				return;
			}
			FsmTransition transition = FindTransition(ActiveState.Transitions, eventName) ?? FindTransition(globalTransitions, eventName);
			if (transition == null)
			{
				return;
			}
			FsmState next = GetState(transition.ToState);
			if (next == null)
			{
				Debug.LogError("Fsm " + Name + ": transition " + eventName + " goes to missing state " + transition.ToState);
				return;
			}
			SwitchState(next);
		}

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerOption.UseOwner)
			{
				return GameObject;
			}
			return ownerDefault.GameObject;
		}

		internal void Update()
		{
			RunActions(action => action.OnUpdate());
		}

		internal void FixedUpdate()
		{
			RunActions(action => action.OnFixedUpdate());
		}

		/// <summary>
		/// Runs step on each unfinished action of the active state, stopping if one of them leaves
		/// the state, then sends FINISHED once all are done.
		/// </summary>
		private void RunActions(System.Action<FsmStateAction> step)
		{
			FsmState state = ActiveState;
			if (state == null)
			{
				return;
			}
			int entry = entryCount;
			foreach (FsmStateAction action in state.Actions)
			{
				if (!action.Finished)
				{
					step(action);
					if (entryCount != entry)
					{
						return;
					}
				}
			}
			CheckFinished();
		}

		private static FsmTransition FindTransition(IEnumerable<FsmTransition> transitions, string eventName)
		{
			foreach (FsmTransition transition in transitions)
			{
				if (transition.EventName == eventName)
				{
					return transition;
				}
			}
			return null;
		}

		private void SwitchState(FsmState next)
		{
			if (transitionDepth >= MaxTransitionDepth)
			{
				Debug.LogError("Fsm " + Name + ": too many transitions at once, stopped before entering " + next.Name);
				return;
			}
			transitionDepth++;
			try
			{
				if (ActiveState != null)
				{
					ExitState(ActiveState);
				}
				EnterState(next);
			}
			finally
			{
				transitionDepth--;
			}
		}

		/// <summary>OnExit runs on every action of the state whose OnEnter ran, finished or not.</summary>
		private void ExitState(FsmState state)
		{
			exiting = true;
			try
			{
				foreach (FsmStateAction action in state.Actions)
				{
					if (action.Entered)
					{
						action.Entered = false;
						action.OnExit();
					}
				}
			}
			finally
			{
				exiting = false;
				ActiveState = null;
			}
		}

		private void EnterState(FsmState state)
		{
			ActiveState = state;
			int entry = ++entryCount;
			finishedSent = false;
			foreach (FsmStateAction action in state.Actions)
			{
				action.Finished = false;
				action.Entered = false;
			}
			foreach (FsmStateAction action in state.Actions)
			{
				action.Entered = true;
				action.OnEnter();
				if (entryCount != entry)
				{
					return;
				}
			}
			CheckFinished();
		}

		/// <summary>Sends FINISHED once per entry, when every action of the active state has finished.</summary>
		private void CheckFinished()
		{
			if (finishedSent || ActiveState == null)
			{
				return;
			}
			foreach (FsmStateAction action in ActiveState.Actions)
			{
				if (!action.Finished)
				{
					return;
				}
			}
			finishedSent = true;
			Event(FinishedEvent);
		}

		/// <summary>
		/// An action's public fields come out of PlayMaker's deserialization never null: variables
		/// (FsmFloat, FsmString, FsmBool, FsmOwnerDefault) are fresh values, strings "", arrays
		/// empty. Null FsmEvent fields mean "no event" and object references "none"; they stay null.
		/// </summary>
		private static void FillVariableFields(FsmStateAction action)
		{
			foreach (FieldInfo field in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.IsInitOnly || field.GetValue(action) != null)
				{
					continue;
				}
				Type type = field.FieldType;
				if (type == typeof(FsmFloat) || type == typeof(FsmString) || type == typeof(FsmBool) || type == typeof(FsmOwnerDefault))
				{
					field.SetValue(action, Activator.CreateInstance(type));
				}
				else if (type == typeof(string))
				{
					field.SetValue(action, "");
				}
				else if (type.IsArray && type.GetArrayRank() == 1)
				{
					field.SetValue(action, Array.CreateInstance(type.GetElementType(), 0));
				}
			}
		}
	}
}
