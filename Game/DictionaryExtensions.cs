using System.Collections.Generic;

/// <summary>
/// Typed reads from the loosely typed dictionaries the online layer hands out (config, extra data).
/// </summary>
public static class DictionaryExtensions
{
	/// <summary>
	/// True, with the value, when the key is there and its value is a T; otherwise false and
	/// default(T).
	/// </summary>
	public static bool TryGetTypedValue<T>(this Dictionary<string, object> dictionary, string key, out T value)
	{
		object found;
		if (dictionary != null && key != null && dictionary.TryGetValue(key, out found) && found is T)
		{
			value = (T)found;
			return true;
		}

		value = default(T);
		return false;
	}
}
