// Part of the UnityEngine stand-in (see README): the host API that plays the Unity player's part.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// The player loop on a simulated clock, for the Player and the tests: scenes are builders
	/// registered by name, prefabs are objects built with BuildAsset, and each Step is one frame of
	/// 0.02 s. Frame order: Start; per fixed step FixedUpdate, EngineFixedUpdate, WaitForFixedUpdate
	/// coroutines; Update; coroutines; EngineUpdate; LateUpdate; OnGUI; WaitForEndOfFrame
	/// coroutines; deferred destroys; scene loads.
	/// </summary>
	public static partial class EngineLoop
	{
		/// <summary>The simulated length of one frame, in unscaled seconds.</summary>
		public const float FrameTime = 0.02f;

		private sealed class PendingLoad
		{
			internal string Name;
			internal int Index;
			internal bool Additive;
			internal AsyncOperation Operation;
		}

		private static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
		private static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
		private static bool s_QuitHandled;

		internal static string s_LoadedLevelName = string.Empty;

		/// <summary>Set by Application.Quit; the host stops running frames.</summary>
		public static bool QuitRequested { get; set; }

		/// <summary>Where Resources.Load finds text files: the program's Resources folder.</summary>
		public static string ResourcesFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		/// <summary>
		/// Destroys every live object (OnDisable/OnDestroy run) and forgets scenes, prefabs,
		/// placeholders, coroutines, input and the clock; Time.timeScale is 1 again.
		/// </summary>
		public static void Reset()
		{
			s_DeferDepth = 0;
			s_AssetDepth = 0;
			s_Pending.Clear();
			foreach (GameObject go in s_Live.ToArray())
			{
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null)
					DestroyNow(go);
			}
			s_Live.Clear();
			s_Coroutines.Clear();
			s_DestroyQueue.Clear();
			s_PendingLoads.Clear();
			s_Scenes.Clear();
			Resources.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			PlayerPrefs.Forget();
			EngineSettings.Reset();
			QuitRequested = false;
			s_QuitHandled = false;
			s_LoadedLevelName = string.Empty;
		}

		/// <summary>
		/// Registers a scene builder. While it runs, Awake and OnEnable wait, so it can set fields
		/// first; then they run for every component on an active object.
		/// </summary>
		public static void RegisterScene(string name, Action build)
		{
			for (int i = 0; i < s_Scenes.Count; i++)
			{
				if (s_Scenes[i].Key == name)
				{
					s_Scenes[i] = new KeyValuePair<string, Action>(name, build);
					return;
				}
			}
			s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>
		/// Runs build as an asset builder: everything created inside is a prefab asset (never live,
		/// no messages, not found by Find*, kept across scene loads); Instantiate makes live copies.
		/// </summary>
		public static T BuildAsset<T>(Func<T> build) where T : Object
		{
			s_AssetDepth++;
			try
			{
				return build();
			}
			finally
			{
				s_AssetDepth--;
			}
		}

		/// <summary>What Resources.Load returns for that path.</summary>
		public static void RegisterPrefab(string resourcesPath, Object asset)
		{
			Resources.s_Prefabs[Resources.Normalize(resourcesPath)] = asset;
		}

		/// <summary>Untyped Resources.Load under that folder gives a blank placeholder of that type.</summary>
		public static void RegisterPlaceholderFolder(string folder, Type type)
		{
			Resources.s_Folders.Add(new KeyValuePair<string, Type>(Resources.Normalize(folder).TrimEnd('/') + "/", type));
		}

		/// <summary>The live objects (active or not), in creation order.</summary>
		public static IEnumerable<GameObject> LiveObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject go in s_Live)
			{
				if (!go.m_Destroyed)
					list.Add(go);
			}
			return list;
		}

		/// <summary>Loads the first scene at once, as the player does at start.</summary>
		public static void LoadFirstScene(string name)
		{
			int index = SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			PerformLoad(new PendingLoad { Name = name, Index = index, Operation = new AsyncOperation(false) }, false);
			ProcessDestroys();
		}

		/// <summary>One frame.</summary>
		public static void Step()
		{
			Time.BeginFrame(FrameTime);
			List<Component> all = Snapshot();
			while (Time.NextFixedStep())
			{
				RunStarts(all);
				foreach (Component c in all)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && Updatable(mb))
						ScriptMessages.Call(mb, mb.Messages.FixedUpdate);
				}
				foreach (Component c in all)
				{
					if (c.m_EnabledState && !c.m_Destroyed)
						RunHook(c, true);
				}
				RunCoroutines(Coroutine.Wait.Fixed);
				Time.EndFixedStep();
				all = Snapshot();
			}
			all = Snapshot();
			RunStarts(all);
			foreach (Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && Updatable(mb))
					ScriptMessages.Call(mb, mb.Messages.Update);
			}
			RunCoroutines(Coroutine.Wait.Frame);
			foreach (Component c in all)
			{
				if (c.m_EnabledState && !c.m_Destroyed)
					RunHook(c, false);
			}
			foreach (Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && Updatable(mb))
					ScriptMessages.Call(mb, mb.Messages.LateUpdate);
			}
			GUI.BeginPass();
			foreach (Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && Updatable(mb))
					ScriptMessages.Call(mb, mb.Messages.OnGUI);
			}
			GUI.EndPass();
			RunCoroutines(Coroutine.Wait.EndOfFrame);
			ProcessDestroys();
			ProcessLoads();
			ProcessDestroys();
			if (QuitRequested && !s_QuitHandled)
				HandleQuit();
			s_Coroutines.RemoveAll(co => co.m_Done);
			Input.EndFrame();
		}

		private static List<Component> Snapshot()
		{
			var list = new List<Component>();
			foreach (GameObject go in s_Live.ToArray())
			{
				if (!go.m_Destroyed)
					list.AddRange(go.m_Components);
			}
			return list;
		}

		private static bool Updatable(MonoBehaviour mb)
		{
			return mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed;
		}

		private static void RunStarts(List<Component> all)
		{
			foreach (Component c in all)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_Started && mb.m_EnabledState && !mb.m_Destroyed)
				{
					mb.m_Started = true;
					ScriptMessages.Call(mb, mb.Messages.Start);
				}
			}
		}

		private static void RunHook(Component c, bool fixedStep)
		{
			try
			{
				if (fixedStep)
					c.EngineFixedUpdate();
				else
					c.EngineUpdate();
			}
			catch (Exception e)
			{
				Debug.LogException(e, c);
			}
		}

		private static void HandleQuit()
		{
			s_QuitHandled = true;
			foreach (Component c in Snapshot())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed)
					ScriptMessages.Call(mb, mb.Messages.OnApplicationQuit);
			}
			PlayerPrefs.Save();
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			for (int i = 0; i < s_Scenes.Count; i++)
			{
				if (s_Scenes[i].Key == name)
					return i;
			}
			return -1;
		}

		/// <summary>Queues a scene load for the end of the frame.</summary>
		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			int index = SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation(true);
			}
			var load = new PendingLoad { Name = name, Index = index, Additive = additive, Operation = new AsyncOperation(false) };
			s_PendingLoads.Add(load);
			return load.Operation;
		}

		internal static bool IsLoadingLevel { get { return s_PendingLoads.Count > 0; } }

		private static void ProcessLoads()
		{
			int count = s_PendingLoads.Count;
			for (int i = 0; i < count && s_PendingLoads.Count > 0; i++)
			{
				PendingLoad load = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				PerformLoad(load, true);
			}
		}

		private static void PerformLoad(PendingLoad load, bool sendLevelWasLoaded)
		{
			if (!load.Additive)
			{
				foreach (GameObject go in s_Live.ToArray())
				{
					if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroy)
						DestroyNow(go);
				}
				s_Live.RemoveAll(go => go.m_Destroyed);
			}
			s_LoadedLevelName = load.Name;
			BeginDefer();
			try
			{
				s_Scenes[load.Index].Value();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				EndDefer();
			}
			load.Operation.m_Done = true;
			if (!sendLevelWasLoaded)
				return;
			foreach (Component c in Snapshot())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy && mb.Messages.OnLevelWasLoaded != null)
					ScriptMessages.Call(mb, mb.Messages.OnLevelWasLoaded, new object[] { load.Index });
			}
		}
	}
}
