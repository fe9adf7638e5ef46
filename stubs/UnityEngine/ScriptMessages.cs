// Part of the UnityEngine stand-in (see README): finds and calls the scripts' messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The script messages of one MonoBehaviour type, found by reflection at any access level; for
	/// each name only the most derived declaration counts, as in Unity.
	/// </summary>
	internal sealed class ScriptMessages
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, ScriptMessages> s_ByType = new Dictionary<Type, ScriptMessages>();
		private static readonly Dictionary<ReceiverKey, MethodInfo> s_Receivers = new Dictionary<ReceiverKey, MethodInfo>();

		private struct ReceiverKey : IEquatable<ReceiverKey>
		{
			private readonly Type m_Type, m_ValueType;
			private readonly string m_Name;
			private readonly bool m_HasValue;

			internal ReceiverKey(Type type, string name, bool hasValue, Type valueType)
			{
				m_Type = type;
				m_Name = name;
				m_HasValue = hasValue;
				m_ValueType = valueType;
			}

			public bool Equals(ReceiverKey other)
			{
				return m_Type == other.m_Type && m_Name == other.m_Name && m_HasValue == other.m_HasValue && m_ValueType == other.m_ValueType;
			}

			public override bool Equals(object obj)
			{
				return obj is ReceiverKey && Equals((ReceiverKey)obj);
			}

			public override int GetHashCode()
			{
				return HashCode.Combine(m_Type, m_Name, m_HasValue, m_ValueType);
			}
		}

		internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;
		internal MethodInfo OnLevelWasLoaded, OnApplicationQuit, OnGUI;

		internal static ScriptMessages Of(Type type)
		{
			ScriptMessages m;
			if (!s_ByType.TryGetValue(type, out m))
			{
				m = new ScriptMessages();
				m.Awake = Find(type, "Awake", 0);
				m.OnEnable = Find(type, "OnEnable", 0);
				m.Start = Find(type, "Start", 0);
				m.FixedUpdate = Find(type, "FixedUpdate", 0);
				m.Update = Find(type, "Update", 0);
				m.LateUpdate = Find(type, "LateUpdate", 0);
				m.OnDisable = Find(type, "OnDisable", 0);
				m.OnDestroy = Find(type, "OnDestroy", 0);
				m.OnLevelWasLoaded = Find(type, "OnLevelWasLoaded", 1);
				m.OnApplicationQuit = Find(type, "OnApplicationQuit", 0);
				m.OnGUI = Find(type, "OnGUI", 0);
				s_ByType[type] = m;
			}
			return m;
		}

		/// <summary>The most derived method of that name taking paramCount parameters, or null.</summary>
		internal static MethodInfo Find(Type type, string name, int paramCount)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
						return m;
				}
			}
			return null;
		}

		/// <summary>
		/// The receiver SendMessage would call: a one-parameter method accepting value when a value
		/// is passed, else a parameterless one.
		/// </summary>
		internal static MethodInfo FindReceiver(Type type, string name, object value, bool hasValue)
		{
			var key = new ReceiverKey(type, name, hasValue, value != null ? value.GetType() : null);
			MethodInfo found;
			if (!s_Receivers.TryGetValue(key, out found))
			{
				found = SearchReceiver(type, name, value, hasValue);
				s_Receivers[key] = found;
			}
			return found;
		}

		private static MethodInfo SearchReceiver(Type type, string name, object value, bool hasValue)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0)
						none = m;
					else if (ps.Length == 1 && hasValue && Accepts(ps[0].ParameterType, value))
						one = m;
				}
				if (one != null)
					return one;
				if (none != null)
					return none;
			}
			return null;
		}

		private static bool Accepts(Type parameterType, object value)
		{
			if (value == null)
				return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
			return parameterType.IsInstanceOfType(value);
		}

		/// <summary>
		/// Calls a script method, logging (not throwing) what it throws; a method returning an
		/// IEnumerator runs as a coroutine.
		/// </summary>
		internal static object Call(MonoBehaviour target, MethodInfo method, params object[] args)
		{
			if (method == null)
				return null;
			object result;
			try
			{
				bool withArgs = args != null && args.Length > 0 && method.GetParameters().Length > 0;
				result = method.Invoke(target, withArgs ? args : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
				return null;
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
				return null;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
				return EngineLoop.StartCoroutine(target, routine);
			return result;
		}
	}
}
