// Stand-in for UnityEngine.MonoBehaviour (see README).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Base of the scripts. The engine loop finds their messages (Awake, OnEnable, Start,
	/// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded ...) by reflection,
	/// at any access level, taking the most derived declaration.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		private ScriptMessages m_Messages;

		internal ScriptMessages Messages
		{
			get { return m_Messages ?? (m_Messages = ScriptMessages.Of(GetType())); }
		}

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return EngineLoop.StartCoroutine(this, methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return EngineLoop.StartCoroutine(this, methodName, value, true);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.StopCoroutines(this, methodName, null, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineLoop.StopCoroutines(this, null, routine, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutines(this, null, null, routine);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this, null, null, null);
		}

		// ---- delayed calls ----

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
