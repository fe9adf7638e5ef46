using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// What the game's scenes and prefabs would hold, built in code (scenes are not asset files
	/// here). Each builder runs when Application.LoadLevel asks for its scene.
	/// </summary>
	public static partial class Scenes
	{
		public static void RegisterAll()
		{
			Prefabs.Clear();
			EngineLoop.RegisterPlaceholderFolder("Audio", typeof(AudioClip));
			EngineLoop.RegisterPlaceholderFolder("Materials", typeof(Material));
			EngineLoop.RegisterPlaceholderFolder("Portraits", typeof(Material));
			EngineLoop.RegisterPlaceholderFolder("ChallengeAtlasses", typeof(Texture2D));

			EngineLoop.RegisterPrefab("Chapters/Chapter 1", Chapters.BuildChapterOne());
			EngineLoop.RegisterScene(Host.BootScene, BuildBoot);
			EngineLoop.RegisterScene("Main", BuildMain);
			RegisterMenus();
			RegisterLevels();
			RegisterAchievements();
			RegisterLeaderboards();
			RegisterArena();
			RegisterDialogue();
		}

		// Each area registers its scenes and prefabs in its own file.
		static partial void RegisterMenus();
		static partial void RegisterLevels();
		static partial void RegisterAchievements();
		static partial void RegisterLeaderboards();
		static partial void RegisterArena();
		static partial void RegisterDialogue();

		/// <summary>
		/// The boot scene: LoadGame, with its time limit off as the scene sets it, and InitGame.
		/// </summary>
		private static void BuildBoot()
		{
			var go = new GameObject("LoadGame");
			go.AddComponent<LoadGame>().timeLimited = false;
			go.AddComponent<InitGame>();
		}

		/// <summary>
		/// The main menu scene: InitManagers with the manager prefabs, and the start screen.
		/// </summary>
		private static void BuildMain()
		{
			var init = new GameObject("InitManagers").AddComponent<InitManagers>();
			init.GameMngr = Prefabs.GameMngr;
			init.StatsManager = Prefabs.StatsManager;
			init.AchievementManager = Prefabs.AchievementManager;
			init.AnimationCurves = Prefabs.AnimationCurves;
			new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
			MenuMusic();
			MainMenu.Build();
		}

		// ---- small builders shared by the scenes ----

		public static GameObject Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.parent = parent.transform;
			return go;
		}

		public static T Child<T>(GameObject parent, string name) where T : Component
		{
			return Child(parent, name).AddComponent<T>();
		}

		/// <summary>
		/// A UI root with its UI camera, as NGUI scenes have it.
		/// </summary>
		public static GameObject UiRoot(string name)
		{
			var root = new GameObject(name);
			root.AddComponent<UIRoot>();
			Child<Camera>(root, "Camera").gameObject.AddComponent<UICamera>();
			return root;
		}

		/// <summary>
		/// A label showing the translated string textId of a table.
		/// </summary>
		public static UILabel Label(GameObject parent, string name, string file, string textId)
		{
			var label = Child<UILabel>(parent, name);
			var translation = label.gameObject.AddComponent<UILabelTranslation>();
			translation.TranslationFile = file;
			translation.TextID = textId;
			return label;
		}

		/// <summary>
		/// A button wired as NGUI scenes wire them: a collider and a UIButtonMessage calling
		/// function on target when clicked, with a translated caption.
		/// </summary>
		public static GameObject Button(GameObject parent, string name, GameObject target, string function, string textId)
		{
			var button = Child(parent, name);
			button.AddComponent<BoxCollider>();
			button.AddComponent<UIButtonSound>().audioClip = (AudioClip)Resources.Load("Audio/button_click");
			var message = button.AddComponent<UIButtonMessage>();
			message.target = target;
			message.functionName = function;
			if (textId != null)
				Label(button, "Label", "Momonga", textId);
			return button;
		}
	}
}
