// Stand-in for NGUI 2.x NGUITools (see README): the helper the scripts call.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// True when the object exists and is active in the hierarchy.
	/// </summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}
}
