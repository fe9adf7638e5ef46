// Stand-in for UnityEngine.Coroutine (see README).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A running coroutine; yielding it waits until it has finished.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Async, Child }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal bool m_Done;
		internal Wait m_Wait;
		internal double m_ResumeAt;
		internal AsyncOperation m_Async;
		internal int m_Frame;
		internal int m_Tick;
		internal List<Coroutine> m_Waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}
	}
}
