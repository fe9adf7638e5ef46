// Stand-in for UnityEngine.AsyncOperation (see README).
namespace UnityEngine
{
	/// <summary>A scene load or asset unload; done once the engine has carried it out.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;

		internal AsyncOperation(bool done)
		{
			m_Done = done;
		}

		public bool isDone { get { return m_Done; } }
	}
}
