// Part of the UnityEngine stand-in (see README): coroutines for the engine loop.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static int s_Tick;

		// ---- coroutines ----

		/// <summary>Runs routine to its first yield; null (with an error) on an inactive object.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (owner.m_Destroyed || owner.m_IsAsset || (object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Stops all of owner's coroutines.</summary>
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if ((object)co.m_Owner == (object)owner)
					co.m_Done = true;
			}
		}

		/// <summary>Resumes co until it yields something to wait for, or ends.</summary>
		private static void Advance(Coroutine co)
		{
			while (true)
			{
				if (co.m_Done)
					return;
				if (co.m_Owner.m_Destroyed)
				{
					co.m_Done = true;
					return;
				}
				co.m_Tick = s_Tick;
				bool more;
				try
				{
					more = co.m_Routine.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e, co.m_Owner);
					more = false;
				}
				if (co.m_Done)
					return;
				if (!more)
				{
					Complete(co);
					return;
				}
				object current = co.m_Routine.Current;
				co.m_Frame = Time.s_FrameCount;
				if (current is WaitForSeconds)
				{
					co.m_Wait = Coroutine.Wait.Seconds;
					co.m_ResumeAt = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
				}
				else if (current is WaitForFixedUpdate)
					co.m_Wait = Coroutine.Wait.Fixed;
				else if (current is WaitForEndOfFrame)
					co.m_Wait = Coroutine.Wait.EndOfFrame;
				else if (current is AsyncOperation)
				{
					co.m_Wait = Coroutine.Wait.Async;
					co.m_Async = (AsyncOperation)current;
				}
				else if (current is Coroutine || current is IEnumerator)
				{
					Coroutine child = current as Coroutine;
					if (child == null)
					{
						child = new Coroutine(co.m_Owner, (IEnumerator)current);
						s_Coroutines.Add(child);
						Advance(child);
					}
					if (child.m_Done)
						continue;
					if (child.m_Waiters == null)
						child.m_Waiters = new List<Coroutine>();
					child.m_Waiters.Add(co);
					co.m_Wait = Coroutine.Wait.Child;
				}
				else
					co.m_Wait = Coroutine.Wait.Frame;
				return;
			}
		}

		/// <summary>co ended by itself: whatever waited on it resumes at once.</summary>
		private static void Complete(Coroutine co)
		{
			co.m_Done = true;
			if (co.m_Waiters == null)
				return;
			foreach (Coroutine waiter in co.m_Waiters.ToArray())
			{
				if (!waiter.m_Done && waiter.m_Wait == Coroutine.Wait.Child)
					Advance(waiter);
			}
		}

		private static void RunCoroutines(Coroutine.Wait phase)
		{
			s_Tick++;
			int frame = Time.s_FrameCount;
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done || co.m_Tick == s_Tick)
					continue;
				bool resume = false;
				if (phase == Coroutine.Wait.Fixed || phase == Coroutine.Wait.EndOfFrame)
					resume = co.m_Wait == phase;
				else if (co.m_Frame < frame)
				{
					if (co.m_Wait == Coroutine.Wait.Frame)
						resume = true;
					else if (co.m_Wait == Coroutine.Wait.Seconds)
						resume = Time.s_Time >= co.m_ResumeAt - 1e-5;
					else if (co.m_Wait == Coroutine.Wait.Async)
						resume = co.m_Async.m_Done;
				}
				if (resume)
					Advance(co);
			}
		}
	}
}
