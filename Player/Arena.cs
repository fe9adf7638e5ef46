using System.IO;
using Arena.Config;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The online layer's parts: the debug scenes "TestGUI" and "FacebookTest" (loaded by name with
	/// the `load` command), the remote config file, and the PaladinArena of the GameMngr prefab.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// The file the remote config is read from: ExternalConfig.json beside the PlayerPrefs.
		/// </summary>
		public static string ExternalConfigFile
		{
			get { return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(PlayerPrefs.FilePath)), "ExternalConfig.json"); }
		}

		static partial void RegisterArena()
		{
			ExternalConfig.FilePath = ExternalConfigFile;
			EngineLoop.RegisterScene("TestGUI", () => new GameObject("TestGUI").AddComponent<TestGUI>());
			EngineLoop.RegisterScene("FacebookTest", () => new GameObject("FacebookTest").AddComponent<FacebookTest>());
		}
	}

	public static partial class Prefabs
	{
		/// <summary>
		/// The PaladinArena holds its Leaderboard (higher scores first); it adds its services itself.
		/// </summary>
		static partial void FillPaladinArena(GameObject paladinArena)
		{
			paladinArena.AddComponent<Leaderboard>();
		}
	}
}
