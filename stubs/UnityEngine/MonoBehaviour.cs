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
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
