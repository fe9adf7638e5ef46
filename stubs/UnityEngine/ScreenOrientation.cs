// Stand-in for UnityEngine.ScreenOrientation (see README).
namespace UnityEngine
{
	/// <summary>Device orientation; held by Screen.</summary>
	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		Landscape = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}
}
