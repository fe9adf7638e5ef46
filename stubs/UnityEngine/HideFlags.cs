// Stand-in for UnityEngine.HideFlags (see README).
using System;

namespace UnityEngine
{
	/// <summary>Editor visibility flags; held only.</summary>
	[Flags]
	public enum HideFlags
	{
		HideInHierarchy = 1
	}
}
