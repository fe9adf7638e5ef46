// Stand-in for UnityEngine.PlayerPrefs (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Preferences kept in memory and written to FilePath by Save (and at quit). The file has one
	/// line per key: type (i, f or s), key and value, separated by tabs, with \\, \t, \n and \r
	/// escaped.
	/// </summary>
	public static class PlayerPrefs
	{
		private static string s_FilePath;
		private static Dictionary<string, object> s_Values;

		/// <summary>The prefs file; setting it drops what is in memory and reads that file.</summary>
		public static string FilePath
		{
			get { return s_FilePath; }
			set
			{
				s_FilePath = value;
				s_Values = null;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static int GetInt(string key, int defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static string GetString(string key, string defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		/// <summary>Writes every key to FilePath (nothing without a FilePath).</summary>
		public static void Save()
		{
			// With no FilePath, or before any key has been read or set, Save writes nothing in
			// this stub, unlike Unity, which writes its prefs to the platform's own store.
			if (string.IsNullOrEmpty(s_FilePath) || s_Values == null)
				return;
			var keys = new List<string>(s_Values.Keys);
			keys.Sort(StringComparer.Ordinal);
			var sb = new StringBuilder();
			foreach (string key in keys)
			{
				object value = s_Values[key];
				string type = value is int ? "i" : value is float ? "f" : "s";
				string text = value is float ? ((float)value).ToString("R", CultureInfo.InvariantCulture)
					: value is int ? ((int)value).ToString(CultureInfo.InvariantCulture) : (string)value;
				sb.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string directory = Path.GetDirectoryName(Path.GetFullPath(s_FilePath));
			if (!string.IsNullOrEmpty(directory))
				Directory.CreateDirectory(directory);
			File.WriteAllText(s_FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		/// <summary>Drops unsaved values; the file is read again on the next access.</summary>
		internal static void Forget()
		{
			s_Values = null;
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
					s_Values = Read();
				return s_Values;
			}
		}

		private static Dictionary<string, object> Read()
		{
			var values = new Dictionary<string, object>(StringComparer.Ordinal);
			// Without a FilePath or an existing file, nothing is loaded and the prefs start empty,
			// unlike Unity, which keeps them between runs in the platform's store.
			if (string.IsNullOrEmpty(s_FilePath) || !File.Exists(s_FilePath))
				return values;
			foreach (string line in File.ReadAllLines(s_FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				int i;
				float f;
				if (parts[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
					values[key] = i;
				else if (parts[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
					values[key] = f;
				else if (parts[0] == "s")
					values[key] = text;
			}
			return values;
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
