// Part of the UnityEngine stand-in (see README): Object.Instantiate and serialized-field defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies objects as Unity's Instantiate does: a GameObject with its children and components;
	/// for scripts their serialized fields (public or [SerializeField], of a type Unity serializes),
	/// for the engine's own components every instance field. References that lead into the copied
	/// hierarchy, also inside arrays and lists, are pointed at the copy.
	/// </summary>
	internal static class ObjectCopier
	{
		private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private const int MaxDepth = 7;

		private static readonly Assembly s_Engine = typeof(Object).Assembly;
		private static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
		private static readonly Dictionary<Type, FieldInfo[]> s_AllFields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component component = original as Component;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if ((object)go == null && (object)component == null)
			{
				Object asset = (Object)CreateInstance(original.GetType());
				map[original] = asset;
				CopyFields(original, asset, map);
				asset.m_Name = original.name + "(Clone)";
				asset.hideFlags = original.hideFlags;
				return asset;
			}
			GameObject source = go ?? component.m_GameObject;
			var pairs = new List<KeyValuePair<Component, Component>>();
			EngineLoop.BeginDefer();
			try
			{
				GameObject copy = CopyHierarchy(source, null, map, pairs);
				copy.m_Name = source.m_Name + "(Clone)";
				foreach (KeyValuePair<Component, Component> pair in pairs)
				{
					CopyFields(pair.Key, pair.Value, map);
					if (pair.Value is MonoBehaviour)
						FillDefaults(pair.Value);
				}
				if (placed)
				{
					copy.m_Transform.m_LocalPosition = position;
					copy.m_Transform.m_LocalRotation = rotation;
				}
			}
			finally
			{
				EngineLoop.EndDefer();
			}
			return (Object)map[original];
		}

		private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var copy = new GameObject(source.m_Name);
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.m_Tag = source.m_Tag;
			copy.m_Layer = source.m_Layer;
			copy.hideFlags = source.hideFlags;
			map[source] = copy;
			Transform st = source.m_Transform, ct = copy.m_Transform;
			map[st] = ct;
			ct.m_LocalPosition = st.m_LocalPosition;
			ct.m_LocalRotation = st.m_LocalRotation;
			ct.m_LocalScale = st.m_LocalScale;
			if ((object)parent != null)
			{
				ct.m_Parent = parent;
				parent.m_Children.Add(ct);
			}
			foreach (Component c in source.m_Components.ToArray())
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component cc = EngineLoop.CreateComponent(copy, c.GetType());
				cc.hideFlags = c.hideFlags;
				Behaviour b = c as Behaviour;
				if ((object)b != null)
					((Behaviour)cc).m_Enabled = b.m_Enabled;
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
				EngineLoop.OnComponentAdded(cc);
			}
			foreach (Transform child in st.m_Children.ToArray())
				CopyHierarchy(child.m_GameObject, ct, map, pairs);
			return copy;
		}

		/// <summary>Copies the fields declared below the engine's base classes.</summary>
		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in FieldsToCopy(source.GetType()))
				f.SetValue(target, CloneValue(f.GetValue(source), map, 0));
		}

		private static FieldInfo[] FieldsToCopy(Type type)
		{
			FieldInfo[] fields;
			if (s_AllFields.TryGetValue(type, out fields))
				return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsBase(t); t = t.BaseType)
			{
				bool engine = t.Assembly == s_Engine;
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsLiteral)
						continue;
					if (engine ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : IsSerialized(f))
						list.Add(f);
				}
			}
			fields = list.ToArray();
			s_AllFields[type] = fields;
			return fields;
		}

		private static bool IsBase(Type t)
		{
			return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
				|| t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
		}

		private static object CloneValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if ((object)o != null)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is decimal || value is Delegate)
				return value is Delegate ? null : value;
			object known;
			// A reference-type instance met again gives the same copy, so shared instances stay
			// shared. For plain serializable classes in script fields, Unity instead gives each
			// field its own separate instance.
			if (!t.IsValueType && map.TryGetValue(value, out known))
				return known;
			if (t.IsArray)
			{
				var array = (Array)value;
				if (array.Rank != 1)
					return array.Clone();
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				map[value] = list;
				foreach (object item in (IList)value)
					list.Add(CloneValue(item, map, depth));
				return list;
			}
			if (value is IDictionary)
			{
				var dictionary = (IDictionary)Activator.CreateInstance(t);
				map[value] = dictionary;
				foreach (DictionaryEntry e in (IDictionary)value)
					dictionary[CloneValue(e.Key, map, depth)] = CloneValue(e.Value, map, depth);
				return dictionary;
			}
			if (t.IsValueType && t.Assembly == s_Engine)
				return value;
			if ((t.Assembly == s_Engine || (IsMarkedSerializable(t) && !IsSystem(t))) && depth < MaxDepth)
			{
				object copy = CreateInstance(t);
				if (!t.IsValueType)
					map[value] = copy;
				foreach (FieldInfo f in FieldsToCopy(t))
					f.SetValue(copy, CloneValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}

		// ---- what Unity serializes ----

		/// <summary>Public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.</summary>
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
				return false;
			return IsSerializableType(f.FieldType, false);
		}

		private static bool IsSerializableType(Type t, bool element)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return !element && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), true);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return !element && IsSerializableType(t.GetGenericArguments()[0], true);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType || t.IsPointer)
				return false;
			if (t.Assembly == s_Engine)
				return true;
			return !IsSystem(t) && IsMarkedSerializable(t);
		}

		private static bool IsMarkedSerializable(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		private static bool IsSystem(Type t)
		{
			return t.Assembly == typeof(object).Assembly || (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.")));
		}

		/// <summary>
		/// Gives a script's serialized fields the values Unity's deserialization gives them instead
		/// of null: "" for strings, empty arrays and lists, new instances of serializable classes.
		/// </summary>
		internal static void FillDefaults(object target)
		{
			FillDefaults(target, 0);
		}

		private static void FillDefaults(object target, int depth)
		{
			if (depth >= MaxDepth)
				return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				object value = f.GetValue(target);
				Type t = f.FieldType;
				if (value == null)
				{
					value = DefaultFor(t, depth);
					if (value != null)
						f.SetValue(target, value);
				}
				else if (IsPlainSerializable(t))
				{
					FillDefaults(value, depth + 1);
					if (t.IsValueType)
						f.SetValue(target, value);
				}
			}
		}

		private static object DefaultFor(Type t, int depth)
		{
			if (t == typeof(string))
				return string.Empty;
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(t);
			if (t.Assembly == s_Engine && !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && !t.IsAbstract
				&& t.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(t);
			if (IsPlainSerializable(t) && !t.IsValueType && depth + 1 < MaxDepth)
			{
				object instance = CreateInstance(t);
				FillDefaults(instance, depth + 1);
				return instance;
			}
			return null;
		}

		/// <summary>A serializable class or struct that is not a Unity Object (kept by value).</summary>
		private static bool IsPlainSerializable(Type t)
		{
			return !typeof(Object).IsAssignableFrom(t) && !t.IsPrimitive && !t.IsEnum && t != typeof(string)
				&& !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				&& IsSerializableType(t, false) && t.Assembly != s_Engine;
		}

		private static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (s_Serialized.TryGetValue(type, out fields))
				return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsBase(t); t = t.BaseType)
			{
				if (t.Assembly == s_Engine)
					continue;
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (IsSerialized(f))
						list.Add(f);
				}
			}
			fields = list.ToArray();
			s_Serialized[type] = fields;
			return fields;
		}

		internal static object CreateInstance(Type t)
		{
			try
			{
				return Activator.CreateInstance(t, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(t);
			}
		}
	}
}
