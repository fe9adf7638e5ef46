using System.IO;
using Steamworks;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Runs the engine stand-in as the Unity player would: registers what the scenes and prefabs
	/// hold, loads the boot scene and steps frames, pumping Steam callbacks once a frame as a Steam
	/// game's start does.
	/// </summary>
	public static class Host
	{
		public const string BootScene = "Boot";

		public static bool QuitRequested { get { return EngineLoop.QuitRequested; } }

		/// <summary>
		/// Resets the engine, points PlayerPrefs at prefsFile, registers everything and loads the
		/// boot scene; returns once the main menu has loaded (or the boot scene quit).
		/// </summary>
		public static void Boot(string prefsFile)
		{
			Prepare(prefsFile);
			EngineLoop.LoadFirstScene(BootScene);
			for (int i = 0; i < 2000 && !QuitRequested && (Application.loadedLevelName == BootScene || Application.isLoadingLevel); i++)
				Step();
			RunSeconds(1f);
		}

		/// <summary>
		/// Resets the engine and registers the scenes and prefabs, without loading any scene.
		/// </summary>
		public static void Prepare(string prefsFile)
		{
			EngineLoop.Reset();
			// A fresh start of the player: the game's statics that outlive scenes start over.
			GameManager.IsLoading = false;
			GameManager.LevelStarted = false;
			typeof(GameInput).GetField("_input", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefsFile)));
			PlayerPrefs.FilePath = prefsFile;
			Scenes.RegisterAll();
		}

		public static void Step()
		{
			EngineLoop.Step();
			SteamAPI.RunCallbacks();
		}

		public static void RunSeconds(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / 0.02f);
			for (int i = 0; i < frames && !QuitRequested; i++)
				Step();
		}
	}
}
