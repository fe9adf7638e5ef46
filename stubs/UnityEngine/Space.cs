// Stand-in for UnityEngine.Space (see README).
namespace UnityEngine
{
	/// <summary>The frame a Transform operation works in.</summary>
	public enum Space
	{
		Self = 1
	}
}
