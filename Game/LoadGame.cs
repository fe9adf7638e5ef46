/*
 * Startup component. It hides the cursor, and if timeLimited is set and today is outside the
 * configured date window it quits. Otherwise it loads localization, waits for unused assets to
 * unload and then 100 more frames, and loads the "Main" scene asynchronously.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadGame : MonoBehaviour
{
	void Awake()
	{
		Screen.showCursor = false;
		Screen.lockCursor = false;
        if (timeLimited && IsOutOfTime())
        {
            Application.Quit();
        }
        else
        {
            LocalizationEngine.Load();
            LoadTheGame();
        }
	}

	public bool timeLimited;
	public int startDay;
	public int startMonth;
	public int startYear;
	public int endDay;
	public int endMonth;
	public int endYear;


	public void LoadTheGame()
	{
		StartCoroutine(loadGame());
	}

	private IEnumerator loadGame()
	{
		yield return new WaitForEndOfFrame();
		var unloadASync = Resources.UnloadUnusedAssets();
		while (!unloadASync.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		for (int i = 0; i < 100; i++)
		{
			yield return new WaitForEndOfFrame();
		}
		AsyncOperation levelLoadingAsync = Application.LoadLevelAsync("Main");
		yield return levelLoadingAsync;
	}

	private bool IsOutOfTime()
	{
		
		var startDate = new DateTime(startYear, startMonth, startDay);
		var endDate = new DateTime(endYear, endMonth, endDay);

        Debug.Log(DateTime.Now.CompareTo(endDate));
        // The window runs from midnight of the start date to midnight of the end date. Any time
        // later on the end day already compares as 1, so it counts as out of time.
        if (DateTime.Now.CompareTo(startDate) == -1 || DateTime.Now.CompareTo(endDate) == 1)
		{
			return true;
		}
		else 
		{
			return false;
		}
	}
}
