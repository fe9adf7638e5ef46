// Stand-in for UnityEngine.WaitForEndOfFrame (see README).
namespace UnityEngine
{
	/// <summary>Resumes a coroutine at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
