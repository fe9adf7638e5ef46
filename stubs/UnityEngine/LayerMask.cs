// Stand-in for UnityEngine.LayerMask (see README).
namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		/// <summary>
		/// Unlike Unity, there is no conversion back to int.
		/// </summary>
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }
	}
}
