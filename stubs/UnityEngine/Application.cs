// Stand-in for UnityEngine.Application (see README).
namespace UnityEngine
{
	/// <summary>
	/// Scene loading through the builders registered with EngineLoop (loads happen at the end of
	/// the frame); Quit and OpenURL only say what they would do.
	/// </summary>
	public static class Application
	{
		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static string loadedLevelName { get { return EngineLoop.s_LoadedLevelName; } }

		public static int loadedLevel { get { return EngineLoop.s_LoadedLevel; } }

		public static int levelCount { get { return EngineLoop.SceneCount; } }

		/// <summary>True from a LoadLevel* call until that load has happened.</summary>
		public static bool isLoadingLevel { get { return EngineLoop.IsLoadingLevel; } }

		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLoad(name, -1, false);
		}

		public static void LoadLevel(int index)
		{
			EngineLoop.RequestLoad(null, index, false);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return EngineLoop.RequestLoad(levelName, -1, false);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return EngineLoop.RequestLoad(null, index, false);
		}

		public static void LoadLevelAdditive(string name)
		{
			EngineLoop.RequestLoad(name, -1, true);
		}

		public static void LoadLevelAdditive(int index)
		{
			EngineLoop.RequestLoad(null, index, true);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return EngineLoop.RequestLoad(levelName, -1, true);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			return EngineLoop.RequestLoad(null, index, true);
		}

		/// <summary>Asks the host to stop (EngineLoop.QuitRequested).</summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Reachable unless the host says otherwise (EngineLoop.Reset makes it reachable again).</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}
}
