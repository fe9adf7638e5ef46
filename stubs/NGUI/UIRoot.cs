// Stand-in for NGUI 2.x UIRoot (see README): the root of a UI hierarchy; every enabled root is listed.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// Every enabled root, in the order they were enabled.
	/// </summary>
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
