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

		public ExternalConfig(MonoBehaviour host)
		{
			this.host = host;
		}

		/// <summary>
		/// The string values of the last config loaded, by key (the menu reads only strings). Empty
		/// before the first successful load.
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
					data = new Dictionary<string, object>();
					foreach (JsonProperty property in document.RootElement.EnumerateObject())
					{
						if (property.Value.ValueKind == JsonValueKind.String)
							data[property.Name] = property.Value.GetString();
					}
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
	}
}
