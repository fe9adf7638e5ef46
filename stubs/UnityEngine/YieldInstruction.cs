// Stand-in for UnityEngine.YieldInstruction (see README).
namespace UnityEngine
{
	/// <summary>Base of what a coroutine can yield to wait.</summary>
	public class YieldInstruction
	{
	}
}
