// Stand-in for UnityEngine.WaitForSeconds (see README).
namespace UnityEngine
{
	/// <summary>Resumes a coroutine once that much scaled time has passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}
}
