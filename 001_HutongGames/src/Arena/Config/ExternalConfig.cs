using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Arena.Config
{
	/// <summary>
	/// The game's remote key/value configuration, such as the links the main menu opens. There is
	/// no config server here: the config is the JSON object in the file at FilePath, which the
	/// Player points at. A load is answered on the next frame, as a request would be, to every
	/// caller that asked for it meanwhile; ClearReferences drops the callers still waiting.
	/// </summary>
	public class ExternalConfig
	{
		/// <summary>
		/// The file the config is read from; a load fails while it is unset or absent.
		/// </summary>
		public static string FilePath;

		private MonoBehaviour host;
		private List<Action<bool, ExternalConfig, string>> callbacks = new List<Action<bool, ExternalConfig, string>>();
		private bool loading;
		private Dictionary<string, object> data = new Dictionary<string, object>();

		/// <summary>
		/// The host runs the loads; PaladinArena passes itself.
		/// </summary>
		public ExternalConfig(MonoBehaviour host)
		{
			this.host = host;
		}

		/// <summary>
		/// The last config loaded: strings, numbers (long or double), bools, lists and nested
		/// dictionaries by key. Empty before the first successful load.
		/// </summary>
		public Dictionary<string, object> Data
		{
			get { return data; }
		}

		/// <summary>
		/// Reloads the config. The callback gets (true, this, null) or (false, this, reason); on
		/// failure Data keeps what it held.
		/// </summary>
		public void LoadConfig(Action<bool, ExternalConfig, string> callback)
		{
			if (callback != null)
				callbacks.Add(callback);

			if (!loading)
			{
				loading = true;
				host.StartCoroutine(Load());
			}
		}

		/// <summary>
		/// Forgets every caller still waiting for a load, so none of them is called back.
		/// </summary>
		public void ClearReferences()
		{
			callbacks.Clear();
		}

		private IEnumerator Load()
		{
			yield return null;

			string message;
			bool succes = Read(out message);
			loading = false;

			Action<bool, ExternalConfig, string>[] waiting = callbacks.ToArray();
			callbacks.Clear();
			foreach (Action<bool, ExternalConfig, string> callback in waiting)
				callback(succes, this, message);
		}

		private bool Read(out string message)
		{
			if (string.IsNullOrEmpty(FilePath) || !File.Exists(FilePath))
			{
				message = "External config not found: " + FilePath;
				return false;
			}

			try
			{
				using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath)))
				{
					if (document.RootElement.ValueKind != JsonValueKind.Object)
					{
						message = "External config is not a JSON object";
						return false;
					}
					data = (Dictionary<string, object>)ToValue(document.RootElement);
				}
			}
			catch (JsonException e)
			{
				message = "External config is not valid JSON: " + e.Message;
				return false;
			}

			message = null;
			return true;
		}

		private static object ToValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
						dict[property.Name] = ToValue(property.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
						list.Add(ToValue(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long integer;
					if (element.TryGetInt64(out integer))
						return integer;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
