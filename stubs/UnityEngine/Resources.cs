// Stand-in for UnityEngine.Resources (see README).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Load(path) gives, in this order: the asset registered for the path with
	/// EngineLoop.RegisterPrefab; a text file under EngineLoop.ResourcesFolder (path plus any
	/// extension) as a TextAsset; a blank placeholder for a path under a folder registered with
	/// EngineLoop.RegisterPlaceholderFolder; a blank placeholder of the asked asset type; else null.
	/// Placeholders are named after the last part of the path.
	/// </summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		internal static readonly List<KeyValuePair<string, Type>> s_Folders = new List<KeyValuePair<string, Type>>();
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			path = Normalize(path);
			Object asset;
			if (s_Prefabs.TryGetValue(path, out asset))
				return Adapt(asset, type);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text = LoadText(path);
				if (text != null)
					return text;
			}
			foreach (KeyValuePair<string, Type> folder in s_Folders)
			{
				if (path.StartsWith(folder.Key, StringComparison.OrdinalIgnoreCase) && type.IsAssignableFrom(folder.Value))
					return Placeholder(path, folder.Value);
			}
			// Any other concrete asset type gets a blank placeholder even when nothing exists at
			// the path, whereas Unity returns null for a missing asset.
			if (type != typeof(Object) && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract
				&& !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(TextAsset))
				return Placeholder(path, type);
			return null;
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, which frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Unloads nothing here; Unity frees the assets that are no longer referenced.
			return new AsyncOperation(true);
		}

		// ---- helpers ----

		internal static string Normalize(string path)
		{
			return (path ?? string.Empty).Replace('\\', '/').Trim().TrimStart('/');
		}

		/// <summary>A GameObject's component when a component type is asked, and the reverse.</summary>
		private static Object Adapt(Object asset, Type type)
		{
			GameObject go = asset as GameObject;
			Component component = asset as Component;
			if ((object)component != null && !type.IsInstanceOfType(component))
				go = component.m_GameObject;
			else if ((object)component != null && (type == typeof(Object)))
				return component.m_GameObject;
			if ((object)go != null && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return type.IsInstanceOfType(go ?? asset) ? (go ?? asset) : null;
		}

		private static Object Placeholder(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached)
				return cached;
			var placeholder = (Object)Activator.CreateInstance(type);
			int slash = path.LastIndexOf('/');
			placeholder.m_Name = slash >= 0 ? path.Substring(slash + 1) : path;
			placeholder.m_IsAsset = true;
			s_Cache[key] = placeholder;
			return placeholder;
		}

		private static TextAsset LoadText(string path)
		{
			string key = "text:" + path;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached)
				return (TextAsset)cached;
			string directory = EngineLoop.ResourcesFolder;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1 && directory != null; i++)
				directory = FindEntry(Directory.Exists(directory) ? Directory.GetDirectories(directory) : new string[0], parts[i], false);
			if (directory == null || !Directory.Exists(directory))
				return null;
			// Any file whose name without extension matches is read as text, whereas Unity gives a
			// TextAsset only for its text extensions, such as .txt, .json or .bytes.
			string file = FindEntry(Directory.GetFiles(directory), parts[parts.Length - 1], true);
			if (file == null)
				return null;
			var text = new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			text.m_IsAsset = true;
			s_Cache[key] = text;
			return text;
		}

		private static string FindEntry(string[] entries, string name, bool withoutExtension)
		{
			Array.Sort(entries, StringComparer.Ordinal);
			foreach (string entry in entries)
			{
				if (entry.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				string entryName = withoutExtension ? Path.GetFileNameWithoutExtension(entry) : Path.GetFileName(entry);
				if (string.Equals(entryName, name, StringComparison.Ordinal))
					return entry;
			}
			foreach (string entry in entries)
			{
				if (entry.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
					continue;
				string entryName = withoutExtension ? Path.GetFileNameWithoutExtension(entry) : Path.GetFileName(entry);
				if (string.Equals(entryName, name, StringComparison.OrdinalIgnoreCase))
					return entry;
			}
			return null;
		}

		internal static void Clear()
		{
			s_Prefabs.Clear();
			s_Folders.Clear();
			s_Cache.Clear();
		}
	}
}
