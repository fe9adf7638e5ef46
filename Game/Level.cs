/*
 * Holds one level's data on a serializable component. Its name and description are looked up
 * through LocalizationEngine from the translation file and IDs. It also carries the unique ID,
 * scene names, level type, number, unlock targets and tutorial flags.
 */
using System;
using UnityEngine;

[Serializable]
public class Level : MonoBehaviour
{

	public string TranslationFile;
	public string NameID;
	public string DescriptionID;

	public string FormattedName
	{
		get
		{
			return LocalizationEngine.GetString(TranslationFile, NameID);
		}
	}

	public string FormattedDescription
	{
		get
		{
			return LocalizationEngine.GetString(TranslationFile, DescriptionID);
		}
	}

	public LevelName UniqueID;
    public string GPGUniqueID;
    /// <summary>
    /// GameManager compares this with the loaded scene name to find the current level, and passes
    /// it to its scene loader.
    /// </summary>
    public string Scene = string.Empty;
	public string IntroScene = string.Empty;
	public LevelType LevelType;
	public int LevelNumber;
	public bool Locked = true;
	public string MusicString;
	public string AmbientString;

	public bool IsFirstLevel = false;

	public bool PlayedUnlockAnim	= false;
	public bool BeenPlayed			= false;
	public bool DontUnlockOnDemo	= true;

	public Level[] Unlocks;

	public bool DontDoUnlocksOnDemo = false;

	public bool ShowFlipperTutorial = false;
	public bool ShowFlyTutorial     = false;

}
