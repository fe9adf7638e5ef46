/*
 * Chapter components hold a name, description, number and levels, and ChapterList collects them
 * into one array.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Application = UnityEngine.Application;

[Serializable]
public class Chapter : MonoBehaviour {
	public string Name;
	/// <summary>
	/// Placeholder text stays until the field is set.
	/// </summary>
	public string Description = "temp description";
	public int Number = 0;
	public List<Level> Levels;
}

[Serializable]
public class ChapterList : MonoBehaviour {
	public Chapter[] Chapters;
}
