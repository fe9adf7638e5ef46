using System;
using System.IO;

namespace Player
{
	/// <summary>
	/// The start: plays the part of the Unity player. Registers the scenes and prefabs, loads the
	/// boot scene, then reads one command a line from standard input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "pinball", "PlayerPrefs.txt");
			Host.Boot(prefs);
			var commands = new Commands(Console.Out);
			string line;
			while (!Host.QuitRequested && (line = Console.In.ReadLine()) != null)
			{
				if (!commands.Execute(line))
					break;
			}
			// Ends as the Unity player does: OnApplicationQuit, then PlayerPrefs saved.
			if (!Host.QuitRequested)
			{
				UnityEngine.Application.Quit();
				Host.Step();
			}
			return 0;
		}
	}
}
