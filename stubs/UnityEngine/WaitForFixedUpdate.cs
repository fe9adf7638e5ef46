// Stand-in for UnityEngine.WaitForFixedUpdate (see README).
namespace UnityEngine
{
	/// <summary>Resumes a coroutine after the next fixed step.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
