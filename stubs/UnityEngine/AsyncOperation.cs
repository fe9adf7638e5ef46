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
			allowSceneActivation = true;
		}

		public bool isDone { get { return m_Done; } }

		public float progress { get { return m_Done ? 1f : 0f; } }

		public int priority { get; set; }

		public bool allowSceneActivation { get; set; }
	}
}
