using System.Globalization;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// The tracks of the Resources folder "Audio" that the game loads by name, registered with the
	/// sound parts of the GameMngr prefab: each a clip with a length, so it plays by length on the
	/// simulated clock (an unlisted name stays a blank placeholder of length 0).
	/// </summary>
	public static partial class Prefabs
	{
		/// <summary>Resources "Audio/&lt;name&gt;" and its length in seconds.</summary>
		private static readonly string[,] AudioClips =
		{
			{ "music_menu", "95" },
			{ "music_drama", "60" },
			{ "music_winning", "30" },
			{ "music_credits", "120" },
			{ "music_level", "150" },
			{ "ambient_level", "40" },
			{ "button_click", "0.2" },
		};

		static partial void FillAudio(GameObject audioManager)
		{
			for (int i = 0; i < AudioClips.GetLength(0); i++)
			{
				var clip = new AudioClip();
				clip.name = AudioClips[i, 0];
				clip.length = float.Parse(AudioClips[i, 1], CultureInfo.InvariantCulture);
				EngineLoop.RegisterPrefab("Audio/" + clip.name, clip);
			}
		}
	}

	public static partial class Scenes
	{
		/// <summary>
		/// The MusicPlayer a menu scene holds: on Start it takes over from the one kept from the
		/// scene before and plays the menu track, from where the last menu stopped it.
		/// </summary>
		public static MusicPlayer MenuMusic()
		{
			var music = new GameObject("MusicPlayer");
			music.AddComponent<AudioSource>();
			var player = music.AddComponent<MusicPlayer>();
			player.MenuMusicString = "music_menu";
			player.DramaMusicString = "music_drama";
			player.WinningMusicString = "music_winning";
			player.CreditsMusicString = "music_credits";
			return player;
		}
	}
}
