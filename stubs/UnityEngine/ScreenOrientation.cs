// Stand-in for UnityEngine.ScreenOrientation (see README).
namespace UnityEngine
{
	/// <summary>Device orientation; held by Screen.</summary>
	public enum ScreenOrientation
	{
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		AutoRotation = 5
	}
}
