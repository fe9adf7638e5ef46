// Stand-in for UnityEngine.SendMessageOptions (see README).
namespace UnityEngine
{
	/// <summary>Whether SendMessage logs an error when nothing receives the message.</summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
