// Stand-in for PlayMaker's PlayMakerFSM component (see README): holds one Fsm, starts it on Start
// and drives its active state's actions from Update and FixedUpdate.
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// The component that owns a state machine. Scenes build its states in code through
/// <c>Fsm.AddState</c> / <c>Fsm.AddTransition</c>; the machine starts at <c>Fsm.StartState</c> on Start.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	private Fsm fsm;

	public Fsm Fsm
	{
		get
		{
			if (fsm == null)
			{
				fsm = new Fsm();
				fsm.Owner = this;
			}
			return fsm;
		}
	}

	public FsmState[] FsmStates
	{
		get { return Fsm.States; }
	}

	void Start()
	{
		Fsm.Owner = this;
		if (!Fsm.Started)
		{
			Fsm.Start();
		}
	}

	void FixedUpdate()
	{
		Fsm.FixedUpdate();
	}

	void Update()
	{
		Fsm.Update();
	}
}
