// Stand-in for UnityEngine.GameObject (see README).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// A named object in a scene: a Transform and the components added to it, an active state, a
	/// tag and a layer.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroy;
		internal string m_Tag = "Untagged";
		internal int m_Layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			m_Name = name;
			EngineLoop.OnGameObjectCreated(this);
			m_Transform = (Transform)EngineLoop.CreateComponent(this, typeof(Transform));
			EngineLoop.OnComponentAdded(m_Transform);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return m_Transform; } }

		public int layer
		{
			get { return m_Layer; }
			// Any int is stored here, while Unity accepts only layers 0 to 31.
			set { m_Layer = value; }
		}

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value ?? "Untagged"; }
		}

		// ---- active state ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf)
					return false;
				Transform parent = m_Transform != null ? m_Transform.m_Parent : null;
				return (object)parent == null || parent.m_GameObject.activeInHierarchy;
			}
		}

		/// <summary>Activates or deactivates the object (OnEnable/OnDisable down its hierarchy).</summary>
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
				EngineLoop.HierarchyActivationChanged(this, now);
		}

		/// <summary>Nothing is animated here, so sampling a clip changes nothing.</summary>
		public void SampleAnimation(AnimationClip animation, float time)
		{
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component (and first any RequireComponent types it lacks).</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform))
				return m_Transform;
			for (Type t = componentType; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (CustomAttributeData a in CustomAttributeData.GetCustomAttributes(t))
				{
					if (a.AttributeType.Name != "RequireComponent")
						continue;
					foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
					{
						Type required = arg.Value as Type;
						if (required != null && !required.IsAbstract && GetComponent(required) == null)
							AddComponent(required);
					}
				}
			}
			Component c = EngineLoop.CreateComponent(this, componentType);
			EngineLoop.OnComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		/// <summary>Depth first, this object first; inactive objects only when asked.</summary>
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in m_Transform.m_Children.ToArray())
			{
				c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(this, type, list, includeInactive);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return ToArray<T>(GetComponentsInChildren(typeof(T), false));
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ToArray<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		private static void CollectInChildren(GameObject go, Type type, List<Component> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					list.Add(c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				CollectInChildren(child.m_GameObject, type, list, includeInactive);
		}

		private static T[] ToArray<T>(Component[] components)
		{
			var result = new T[components.Length];
			for (int i = 0; i < components.Length; i++)
				result[i] = (T)(object)components[i];
			return result;
		}

		// ---- Unity 4 shortcut properties ----

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// ---- messages ----

		public void SendMessage(string methodName, object value)
		{
			EngineLoop.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			EngineLoop.SendMessage(this, methodName, value, true, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			EngineLoop.SendMessage(this, methodName, null, false, options);
		}

		// ---- finding ----

		/// <summary>An active object by name, or by path ("Root/Child") from a root object.</summary>
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in EngineLoop.s_Live.ToArray())
				{
					if (go.m_Destroyed || (object)go.m_Transform.m_Parent != null || go.m_Name != rootName)
						continue;
					Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
					if ((object)t != null && t.m_GameObject.activeInHierarchy)
						return t.m_GameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineLoop.s_Live.ToArray())
			{
				if (!go.m_Destroyed && go.m_Name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that no live, active object carries gives null in this stub, even if the tag is
		/// not defined, unlike Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.s_Live.ToArray())
			{
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag likewise gives an empty array here, where Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.s_Live.ToArray())
			{
				if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy)
					list.Add(go);
			}
			return list.ToArray();
		}
	}
}
