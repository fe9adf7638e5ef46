using System.Collections.Generic;

public static class ListP
{
	/// <summary>
	/// Puts the elements in a random order, in place (Fisher-Yates). Uses UnityEngine.Random, so a
	/// run follows the engine's random state.
	/// </summary>
	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}
}
