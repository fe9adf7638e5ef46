// Stand-in for UnityEngine.Object (see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine holds. Compares equal to null (and converts to false) once
	/// destroyed, as Unity's objects do.
	/// </summary>
	public class Object
	{
		private static int s_NextInstanceID;

		internal string m_Name;
		internal bool m_Destroyed;
		internal bool m_IsAsset;
		internal int m_InstanceID;

		public Object()
		{
			m_Name = string.Empty;
			m_IsAsset = EngineLoop.s_AssetDepth > 0;
		}

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && c.m_GameObject != null)
					return c.m_GameObject.m_Name;
				return m_Name ?? string.Empty;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.m_GameObject != null)
					c.m_GameObject.m_Name = value;
				else
					m_Name = value;
			}
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			if (m_InstanceID == 0)
				m_InstanceID = ++s_NextInstanceID;
			return m_InstanceID;
		}

		public override int GetHashCode()
		{
			return GetInstanceID();
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
				return false;
			return this == o;
		}

		public override string ToString()
		{
			return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public static implicit operator bool(Object exists)
		{
			return (object)exists != null && !exists.m_Destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xRef = (object)x == null, yRef = (object)y == null;
			if (xRef && yRef)
				return true;
			if (yRef)
				return x.m_Destroyed;
			if (xRef)
				return y.m_Destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		// ---- copies ----

		/// <summary>
		/// Copies a GameObject with its children and components (a Component: its GameObject, and
		/// returns the copy's component); any other object is copied field by field.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return ObjectCopier.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return ObjectCopier.Instantiate(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)ObjectCopier.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		// ---- destruction ----

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			EngineLoop.ScheduleDestroy(obj);
		}


		/// <summary>Keeps the object's whole hierarchy through non-additive scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
				go = ((Component)target).m_GameObject;
			if ((object)go == null)
				return;
			go.m_DontDestroy = true;
			go.transform.root.gameObject.m_DontDestroy = true;
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>
		/// The live objects of that type on active GameObjects (disabled components included); the
		/// array's runtime type is type[].
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<object>();
			bool wantsObjects = type == typeof(GameObject) || type == typeof(Object);
			foreach (GameObject go in EngineLoop.s_Live.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				if (wantsObjects)
					found.Add(go);
				if (type == typeof(GameObject))
					continue;
				foreach (Component c in go.m_Components)
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
						found.Add(c);
				}
			}
			Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}
	}
}
