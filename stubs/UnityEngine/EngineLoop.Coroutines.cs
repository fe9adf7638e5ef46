// Part of the UnityEngine stand-in (see README): coroutines and Invoke for the engine loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		private sealed class InvokeRequest
		{
			internal MonoBehaviour Owner;
			internal string MethodName;
			internal double At;
			internal float Rate;
			internal bool Cancelled;
		}

		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<InvokeRequest> s_Invokes = new List<InvokeRequest>();
		private static int s_Tick;

		// ---- coroutines ----

		/// <summary>Runs routine to its first yield; null (with an error) on an inactive object.</summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (owner.m_Destroyed || owner.m_IsAsset || (object)owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
		{
			MethodInfo method = ScriptMessages.FindReceiver(owner.GetType(), methodName, value, hasValue);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(owner, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, owner);
				return null;
			}
			return StartCoroutine(owner, routine, methodName);
		}

		/// <summary>Stops owner's coroutines: all, or those of a method name, routine or Coroutine.</summary>
		internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Done || (object)co.m_Owner != (object)owner)
					continue;
				if (methodName != null && co.m_MethodName != methodName)
					continue;
				if (routine != null && co.m_Routine != routine)
					continue;
				if (coroutine != null && co != coroutine)
					continue;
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
						child = new Coroutine(co.m_Owner, (IEnumerator)current, null);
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

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
		{
			s_Invokes.Add(new InvokeRequest { Owner = owner, MethodName = methodName, At = Time.s_Time + time, Rate = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeRequest r in s_Invokes)
			{
				if ((object)r.Owner == (object)owner && (methodName == null || r.MethodName == methodName))
					r.Cancelled = true;
			}
			s_Invokes.RemoveAll(r => r.Cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeRequest r in s_Invokes)
			{
				if (!r.Cancelled && (object)r.Owner == (object)owner && (methodName == null || r.MethodName == methodName))
					return true;
			}
			return false;
		}

		private static void RunInvokes()
		{
			foreach (InvokeRequest r in s_Invokes.ToArray())
			{
				if (r.Cancelled || r.Owner.m_Destroyed)
				{
					r.Cancelled = true;
					continue;
				}
				if (Time.s_Time < r.At - 1e-5)
					continue;
				if (r.Rate >= 0f)
					r.At = r.Rate > 0f ? r.At + r.Rate : Time.s_Time + 1e-4;
				else
					r.Cancelled = true;
				MethodInfo method = ScriptMessages.Find(r.Owner.GetType(), r.MethodName, 0);
				if (method == null)
					Debug.LogError("Trying to Invoke method: " + r.Owner.GetType().Name + "." + r.MethodName + " couldn't be called.");
				else
					ScriptMessages.Call(r.Owner, method);
			}
			s_Invokes.RemoveAll(r => r.Cancelled);
		}
	}
}
