using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// The engine is one static world, so tests run one at a time, each with its own PlayerPrefs file.
	/// </summary>
	public static class TestWorld
	{
		public static string NewPrefsFile()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, "PlayerPrefs.txt");
		}
	}
}
