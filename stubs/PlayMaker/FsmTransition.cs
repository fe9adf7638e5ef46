// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmTransition (see README): an event name and
// the name of the state it leads to.
namespace HutongGames.PlayMaker
{
	public class FsmTransition
	{
		internal FsmTransition(string eventName, string toState)
		{
			EventName = eventName;
			ToState = toState;
		}

		public string EventName { get; private set; }

		public string ToState { get; set; }
	}
}
