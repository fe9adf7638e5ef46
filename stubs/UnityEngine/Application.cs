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

		public static string loadedLevelName { get { return EngineLoop.s_LoadedLevelName; } }

		/// <summary>True from a LoadLevel* call until that load has happened.</summary>
		public static bool isLoadingLevel { get { return EngineLoop.IsLoadingLevel; } }

		public static void LoadLevel(string name)
		{
			EngineLoop.RequestLoad(name, false);
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return EngineLoop.RequestLoad(levelName, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return EngineLoop.RequestLoad(levelName, true);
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
		ReachableViaLocalAreaNetwork
	}
}
