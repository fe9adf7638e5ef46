// Stand-in for the PlayerPrefsX community script (see README): bools and arrays kept in
// UnityEngine.PlayerPrefs. A bool is the int 0 or 1 under its key. An array keeps its length as an
// int under its key and each element under "key[i]" (bools as 0/1).
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name, 0) != 0;
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		return PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name, 0) != 0 : defaultValue;
	}

	public static void SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	/// <summary>The stored array; empty if none is stored.</summary>
	public static int[] GetIntArray(string key)
	{
		int length = StoredLength(key);
		int[] values = new int[length];
		for (int i = 0; i < length; i++)
		{
			values[i] = PlayerPrefs.GetInt(ElementKey(key, i), 0);
		}
		return values;
	}

	public static void SetIntArray(string key, int[] intArray)
	{
		int length = SetLength(key, intArray != null ? intArray.Length : 0);
		for (int i = 0; i < length; i++)
		{
			PlayerPrefs.SetInt(ElementKey(key, i), intArray[i]);
		}
	}

	/// <summary>The stored array, padded with <paramref name="defaultValue"/> up to <paramref name="defaultSize"/> elements.</summary>
	public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
	{
		int length = StoredLength(key);
		float[] values = new float[System.Math.Max(length, defaultSize)];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = i < length ? PlayerPrefs.GetFloat(ElementKey(key, i), defaultValue) : defaultValue;
		}
		return values;
	}

	public static void SetFloatArray(string key, float[] floatArray)
	{
		int length = SetLength(key, floatArray != null ? floatArray.Length : 0);
		for (int i = 0; i < length; i++)
		{
			PlayerPrefs.SetFloat(ElementKey(key, i), floatArray[i]);
		}
	}

	/// <summary>The stored array, padded with <paramref name="defaultValue"/> up to <paramref name="defaultSize"/> elements.</summary>
	public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
	{
		int length = StoredLength(key);
		bool[] values = new bool[System.Math.Max(length, defaultSize)];
		for (int i = 0; i < values.Length; i++)
		{
			values[i] = i < length ? PlayerPrefs.GetInt(ElementKey(key, i), defaultValue ? 1 : 0) != 0 : defaultValue;
		}
		return values;
	}

	public static void SetBoolArray(string key, bool[] boolArray)
	{
		int length = SetLength(key, boolArray != null ? boolArray.Length : 0);
		for (int i = 0; i < length; i++)
		{
			PlayerPrefs.SetInt(ElementKey(key, i), boolArray[i] ? 1 : 0);
		}
	}

	private static string ElementKey(string key, int index)
	{
		return key + "[" + index + "]";
	}

	private static int StoredLength(string key)
	{
		return PlayerPrefs.HasKey(key) ? System.Math.Max(0, PlayerPrefs.GetInt(key, 0)) : 0;
	}

	/// <summary>Stores the new length and deletes the elements beyond it left by a longer array.</summary>
	private static int SetLength(string key, int length)
	{
		int old = StoredLength(key);
		for (int i = length; i < old; i++)
		{
			PlayerPrefs.DeleteKey(ElementKey(key, i));
		}
		PlayerPrefs.SetInt(key, length);
		return length;
	}
}
