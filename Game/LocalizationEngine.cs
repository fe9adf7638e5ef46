using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The game's string tables. Each table is a TMX file under Resources/Localization, named after the
/// table ("Momonga", "Challenges", "Dialogue"), read once into a TMXFile. Texts are given in English.
/// </summary>
public static class LocalizationEngine
{
	private const string TablesFolder = "Localization/";
	private const string Language = "en";

	private static readonly string[] TableNames = { "Momonga", "Challenges", "Dialogue" };

	private static Dictionary<string, TMXFile> tables;

	public static void Load()
	{
		if (tables != null)
			return;

		tables = new Dictionary<string, TMXFile>();
		foreach (string name in TableNames)
		{
			loadTable(name);
		}
	}

	public static string GetString(string file, string id)
	{
		if (tables == null)
			Load();

		string name = file ?? string.Empty;
		TMXFile table;
		if (!tables.TryGetValue(name, out table))
		{
			table = loadTable(name);
		}
		return table.GetString(id, Language);
	}

	/// <summary>
	/// A missing table is kept as an empty TMXFile, which answers every id with its marker.
	/// </summary>
	private static TMXFile loadTable(string name)
	{
		TMXFile table = new TMXFile();
		TextAsset asset = Resources.Load(TablesFolder + name, typeof(TextAsset)) as TextAsset;
		if (asset != null)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(asset.text);
			table.Load(doc);
		}
		else
		{
			Debug.LogWarning("Translation file '" + name + "' not found");
		}
		tables[name] = table;
		return table;
	}
}
