// Stand-in for UnityEngine.Ray and UnityEngine.RaycastHit (see README).
namespace UnityEngine
{
	/// <summary>A ray; nothing is there to hit, so it keeps nothing.</summary>
	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction) { }
	}

	/// <summary>What a ray hit; rays hit nothing here (Physics.Raycast).</summary>
	public struct RaycastHit
	{
		public Vector3 point { get; }
		public Vector3 normal { get; }
		public float distance { get; }
		public Collider collider { get; }
	}
}
