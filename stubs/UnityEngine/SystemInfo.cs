// Stand-in for UnityEngine.SystemInfo (see README).
using System;

namespace UnityEngine
{
	/// <summary>What the machine running the stand-in reports about itself.</summary>
	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}
}
