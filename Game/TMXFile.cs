/*
 * Parses a TMX document into a table keyed by tuid, then by xml:lang, holding each seg's inner
 * XML; Load must run before lookups, and it replaces any earlier table.
 */
using System.Collections.Generic;
using System.Xml;

public class TMXFile
{
	Dictionary<string,Dictionary<string,string>> translationTable;
	
	public void Load(XmlDocument doc)
	{
		translationTable = new Dictionary<string, Dictionary<string, string>> ();
		
		XmlReader reader = doc.CreateNavigator ().ReadSubtree ();
		reader.ReadStartElement ();
		reader.ReadToFollowing ("body");
		
		while (reader.ReadToFollowing("tu"))
		{
			string id = reader.GetAttribute("tuid");
			Dictionary<string,string> idTranslation = new Dictionary<string, string>();
			// Dictionary.Add throws on a repeated tuid, and likewise below on a repeated language
			// within one tu, which aborts the load.
			translationTable.Add(id, idTranslation);
			
			XmlReader tuvReader = reader.ReadSubtree();
			
			while (tuvReader.ReadToFollowing("tuv"))
			{
				string language = tuvReader.GetAttribute("xml:lang");

				XmlReader segReader = tuvReader.ReadSubtree();
				segReader.ReadToFollowing("seg");
				
				string translation = segReader.ReadInnerXml();
				
				idTranslation.Add(language, translation);
			}
		}

		reader.Close ();
	}

	public bool ContainsID(string ID)
	{
		return translationTable.ContainsKey (ID);
	}

	public string GetString(string ID, string language)
	{
		try
		{
			// A missing ID or language throws KeyNotFoundException, which is caught and turned
			// into a visible marker string.
			return translationTable [ID] [language];
		}
		catch
		{
			return "!---- TRANSLATION ID NOT FOUND '" + ID + "' ---";
		}
	}
}
