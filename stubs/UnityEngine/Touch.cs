// Stand-in for UnityEngine.Touch (see README).
namespace UnityEngine
{
	/// <summary>One finger on the screen; there are none here (Input.touchCount is 0).</summary>
	public struct Touch
	{
		public Vector2 position { get; }
	}
}
