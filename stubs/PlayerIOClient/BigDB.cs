// Stand-in for the PlayerIOClient library's BigDB (see README): tables of DatabaseObjects shared by
// every Client and kept in the file bigdb.txt beside the PlayerPrefs file (or at BIGDB_FILE, to share
// one board between different PlayerPrefs folders). The file is read when a Client connects and
// written whenever objects are saved, so a later run, as another user, finds the scores of the runs
// before it. Loads hand out copies; SaveChanges stores them back. Callbacks run synchronously,
// inside the call. An index sorts by the property of its own name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PlayerIOClient
{
	public class BigDB
	{
		private static readonly Dictionary<string, Dictionary<string, DatabaseObject>> tables = new Dictionary<string, Dictionary<string, DatabaseObject>>();
		private static string tablesPath;

		internal BigDB()
		{
			Read(FilePath);
		}

		/// <summary>One result per key, in the order of the keys; null where a key has no object.</summary>
		public void LoadKeys(string table, string[] keys, Callback<DatabaseObject[]> successCallback)
		{
			DatabaseObject[] found = new DatabaseObject[keys != null ? keys.Length : 0];
			Dictionary<string, DatabaseObject> rows = Table(table);
			for (int i = 0; i < found.Length; i++)
			{
				DatabaseObject stored;
				if (keys[i] != null && rows.TryGetValue(keys[i], out stored))
				{
					found[i] = stored.Copy();
				}
			}
			if (successCallback != null)
			{
				successCallback(found);
			}
		}

		/// <summary>
		/// The objects whose index property lies between <paramref name="start"/> and
		/// <paramref name="stop"/> (both included; null leaves that end open), in the direction from
		/// start to stop (descending when start is the greater), at most <paramref name="limit"/> of
		/// them. Objects without the property are left out. Values are compared as numbers, dates or
		/// strings. Indexes over several properties (a non-empty <paramref name="path"/>) are not
		/// supported.
		/// </summary>
		public void LoadRange(string table, string index, object[] path, object start, object stop, int limit, Callback<DatabaseObject[]> successCallback, Callback<PlayerIOError> errorCallback)
		{
			if (path != null && path.Length > 0)
			{
				PlayerIO.Fail(errorCallback, "LoadRange with a path is not supported by this stand-in");
				return;
			}
			bool descending = start != null && stop != null && Compare(start, stop) > 0;
			object low = descending ? stop : start;
			object high = descending ? start : stop;
			List<DatabaseObject> found = new List<DatabaseObject>();
			try
			{
				foreach (DatabaseObject stored in Table(table).Values)
				{
					object value = stored.GetValue(index);
					if (value == null || (low != null && Compare(value, low) < 0) || (high != null && Compare(value, high) > 0))
					{
						continue;
					}
					found.Add(stored);
				}
				// Stable sort: equal values keep the order the objects were created in.
				found = Sorted(found, index, descending);
			}
			catch (ArgumentException e)
			{
				PlayerIO.Fail(errorCallback, e.Message);
				return;
			}
			if (limit >= 0 && found.Count > limit)
			{
				found.RemoveRange(limit, found.Count - limit);
			}
			DatabaseObject[] result = new DatabaseObject[found.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = found[i].Copy();
			}
			if (successCallback != null)
			{
				successCallback(result);
			}
		}

		/// <summary>The object under the key, created empty (and stored) if there is none.</summary>
		public void LoadOrCreate(string table, string key, Callback<DatabaseObject> successCallback, Callback<PlayerIOError> errorCallback)
		{
			if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(key))
			{
				PlayerIO.Fail(errorCallback, "LoadOrCreate needs a table and a key");
				return;
			}
			Dictionary<string, DatabaseObject> rows = Table(table);
			DatabaseObject stored;
			if (!rows.TryGetValue(key, out stored))
			{
				stored = new DatabaseObject(table, key);
				rows[key] = stored;
			}
			if (successCallback != null)
			{
				successCallback(stored.Copy());
			}
		}

		/// <summary>Stores the objects as they are now and writes the file.</summary>
		public void SaveChanges(bool useOptimisticLock, bool fullOverwrite, DatabaseObject[] objects, Callback successCallback, Callback<PlayerIOError> errorCallback)
		{
			if (objects != null)
			{
				foreach (DatabaseObject changed in objects)
				{
					Table(changed.Table)[changed.Key] = changed.Copy();
				}
				Write();
			}
			if (successCallback != null)
			{
				successCallback();
			}
		}

		private static string FilePath
		{
			get
			{
				string setting = Environment.GetEnvironmentVariable("BIGDB_FILE");
				return Path.GetFullPath(!string.IsNullOrEmpty(setting) ? setting : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(UnityEngine.PlayerPrefs.FilePath)), "bigdb.txt"));
			}
		}

		private static Dictionary<string, DatabaseObject> Table(string table)
		{
			Dictionary<string, DatabaseObject> rows;
			if (!tables.TryGetValue(table ?? "", out rows))
			{
				rows = new Dictionary<string, DatabaseObject>();
				tables[table ?? ""] = rows;
			}
			return rows;
		}

		/// <summary>
		/// One line an object: table, key, then name, type and value of each property, each field
		/// escaped and the fields separated by tabs. A value is kept as the invariant text of its
		/// type: the numbers, dates and strings the game stores.
		/// </summary>
		private static void Read(string path)
		{
			tables.Clear();
			tablesPath = path;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] f = Array.ConvertAll(line.Split('\t'), Uri.UnescapeDataString);
				DatabaseObject stored = new DatabaseObject(f[0], f[1]);
				for (int i = 2; i + 2 < f.Length; i += 3)
				{
					stored.Put(f[i], Convert.ChangeType(f[i + 2], Type.GetType(f[i + 1]), CultureInfo.InvariantCulture));
				}
				Table(f[0])[f[1]] = stored;
			}
		}

		private static void Write()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, Dictionary<string, DatabaseObject>> table in tables)
			{
				foreach (DatabaseObject stored in table.Value.Values)
				{
					List<string> f = new List<string> { table.Key, stored.Key };
					foreach (string property in stored.Properties)
					{
						object value = stored.GetValue(property);
						f.Add(property);
						f.Add(value.GetType().FullName);
						f.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
					}
					text.Append(string.Join("\t", f.ConvertAll(Uri.EscapeDataString))).Append('\n');
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(tablesPath));
			File.WriteAllText(tablesPath, text.ToString());
		}

		private static List<DatabaseObject> Sorted(List<DatabaseObject> objects, string property, bool descending)
		{
			List<KeyValuePair<int, DatabaseObject>> numbered = new List<KeyValuePair<int, DatabaseObject>>();
			for (int i = 0; i < objects.Count; i++)
			{
				numbered.Add(new KeyValuePair<int, DatabaseObject>(i, objects[i]));
			}
			numbered.Sort((a, b) =>
			{
				int order = Compare(a.Value.GetValue(property), b.Value.GetValue(property));
				if (descending)
				{
					order = -order;
				}
				return order != 0 ? order : a.Key.CompareTo(b.Key);
			});
			return numbered.ConvertAll(pair => pair.Value);
		}

		/// <summary>Numbers compare by value whatever their type; dates and strings with their own kind.</summary>
		private static int Compare(object a, object b)
		{
			if (IsWhole(a) && IsWhole(b))
			{
				return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
			}
			if ((IsWhole(a) || a is float || a is double) && (IsWhole(b) || b is float || b is double))
			{
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			}
			if (a is DateTime && b is DateTime)
			{
				return ((DateTime)a).CompareTo((DateTime)b);
			}
			if (a is string && b is string)
			{
				return string.CompareOrdinal((string)a, (string)b);
			}
			throw new ArgumentException("Cannot compare " + a.GetType().Name + " with " + b.GetType().Name + " in an index");
		}

		private static bool IsWhole(object value)
		{
			return value is int || value is uint || value is long || value is ulong;
		}
	}
}
