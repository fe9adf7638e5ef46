// Part of the UnityEngine stand-in (see README): object lifetimes for the engine loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineLoop
	{
		internal static readonly List<GameObject> s_Live = new List<GameObject>();
		internal static int s_AssetDepth;
		internal static int s_DeferDepth;
		internal static GameObject s_Constructing;
		private static readonly List<Component> s_Pending = new List<Component>();
		private static readonly List<Object> s_DestroyQueue = new List<Object>();

		internal static void OnGameObjectCreated(GameObject go)
		{
			if (!go.m_IsAsset)
				s_Live.Add(go);
		}

		/// <summary>Creates a component on go (its constructor already sees gameObject).</summary>
		internal static Component CreateComponent(GameObject go, Type type)
		{
			GameObject previous = s_Constructing;
			s_Constructing = go;
			Component c;
			try
			{
				if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					c = (Component)Activator.CreateInstance(type, true);
				else
				{
					// Like Unity, a script without a parameterless constructor is made without
					// running any constructor.
					c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
					c.m_Name = string.Empty;
					if (c is Behaviour)
						((Behaviour)c).m_Enabled = true;
				}
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
			finally
			{
				s_Constructing = previous;
			}
			c.m_GameObject = go;
			c.m_IsAsset = go.m_IsAsset;
			go.m_Components.Add(c);
			if (c is MonoBehaviour)
				ObjectCopier.FillDefaults(c);
			return c;
		}

		/// <summary>Awake and OnEnable now, when deferral ends, or when the object becomes active.</summary>
		internal static void OnComponentAdded(Component c)
		{
			if (c.m_IsAsset)
				return;
			if (s_DeferDepth > 0)
				AddPending(c);
			else if (c.m_GameObject.activeInHierarchy)
				Wake(c);
		}

		internal static void BeginDefer()
		{
			s_DeferDepth++;
		}

		internal static void EndDefer()
		{
			if (--s_DeferDepth > 0)
				return;
			s_DeferDepth = 0;
			while (s_Pending.Count > 0)
			{
				Component[] pending = s_Pending.ToArray();
				s_Pending.Clear();
				foreach (Component c in pending)
				{
					c.m_Pending = false;
					if (!c.m_Destroyed && !c.m_IsAsset && c.m_GameObject.activeInHierarchy)
						Wake(c);
				}
			}
		}

		private static void AddPending(Component c)
		{
			if (c.m_Pending)
				return;
			c.m_Pending = true;
			s_Pending.Add(c);
		}

		/// <summary>Awake (once), then OnEnable if the component is enabled.</summary>
		private static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if ((object)mb != null)
					ScriptMessages.Call(mb, mb.Messages.Awake);
				if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
					return;
			}
			Behaviour b = c as Behaviour;
			if (!c.m_EnabledState && ((object)b == null || b.m_Enabled))
			{
				c.m_EnabledState = true;
				if ((object)mb != null)
					ScriptMessages.Call(mb, mb.Messages.OnEnable);
			}
		}

		private static void Disable(Component c)
		{
			if (!c.m_EnabledState)
				return;
			c.m_EnabledState = false;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
				ScriptMessages.Call(mb, mb.Messages.OnDisable);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (b.m_IsAsset || b.m_Destroyed || !b.m_Awoken || (object)b.m_GameObject == null)
				return;
			if (b.m_Enabled && b.m_GameObject.activeInHierarchy)
				Wake(b);
			else if (!b.m_Enabled)
				Disable(b);
		}

		/// <summary>
		/// go's activeInHierarchy changed: wakes or enables, or disables (and stops the coroutines
		/// of), every component below it whose own state follows.
		/// </summary>
		internal static void HierarchyActivationChanged(GameObject go, bool active)
		{
			if (go.m_IsAsset || go.m_Destroyed)
				return;
			var objects = new List<GameObject>();
			CollectActiveSelf(go, objects, true);
			foreach (GameObject g in objects)
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					if (c.m_Destroyed || g.activeInHierarchy != active)
						continue;
					if (active)
					{
						if (!c.m_Awoken && s_DeferDepth > 0)
							AddPending(c);
						else
							Wake(c);
					}
					else
					{
						Disable(c);
						MonoBehaviour mb = c as MonoBehaviour;
						if ((object)mb != null)
							StopCoroutines(mb);
					}
				}
			}
		}

		private static void CollectActiveSelf(GameObject go, List<GameObject> list, bool first)
		{
			if (!first && !go.m_ActiveSelf)
				return;
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				CollectActiveSelf(child.m_GameObject, list, false);
		}

		private static void CollectAll(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				CollectAll(child.m_GameObject, list);
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			if (obj.m_IsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			s_DestroyQueue.Add(obj);
		}

		/// <summary>Carries out the destroys asked for (also those asked for meanwhile).</summary>
		private static void ProcessDestroys()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object[] due = s_DestroyQueue.ToArray();
				s_DestroyQueue.Clear();
				foreach (Object o in due)
					DestroyNow(o);
			}
			s_Live.RemoveAll(go => go.m_Destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if ((object)go != null)
			{
				var objects = new List<GameObject>();
				CollectAll(go, objects);
				foreach (GameObject g in objects)
				{
					foreach (Component c in g.m_Components.ToArray())
						Disable(c);
				}
				foreach (GameObject g in objects)
				{
					foreach (Component c in g.m_Components.ToArray())
						Finish(c);
					g.m_Destroyed = true;
				}
				Transform parent = go.m_Transform.m_Parent;
				if ((object)parent != null)
					parent.m_Children.Remove(go.m_Transform);
			}
			else if ((object)component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					return;
				}
				Disable(component);
				Finish(component);
				if ((object)component.m_GameObject != null)
					component.m_GameObject.m_Components.Remove(component);
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		/// <summary>OnDestroy (if it woke), then the component is gone with its coroutines.</summary>
		private static void Finish(Component c)
		{
			if (c.m_Destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null && c.m_Awoken)
				ScriptMessages.Call(mb, mb.Messages.OnDestroy);
			c.m_Destroyed = true;
			if ((object)mb != null)
				StopCoroutines(mb);
		}

		// ---- messages ----

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (!go.m_Destroyed && !go.m_IsAsset && go.activeInHierarchy)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.m_Destroyed)
						continue;
					var method = ScriptMessages.FindReceiver(mb.GetType(), methodName, value, hasValue);
					if (method == null)
						continue;
					received = true;
					ScriptMessages.Call(mb, method, new object[] { value });
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
