// Stand-in for UnityEngine.Physics, ForceMode, RigidbodyInterpolation and CollisionDetectionMode (see README).
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public enum RigidbodyInterpolation
	{
		None,
		Interpolate
	}

	public enum CollisionDetectionMode
	{
		Discrete,
		ContinuousDynamic
	}

	/// <summary>
	/// No collision world: rays and overlap tests hit nothing.
	/// </summary>
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			// Passes a layer mask of 0, where Unity's overload uses Physics.DefaultRaycastLayers;
			// since nothing is ever hit here, the result is the same.
			return Raycast(new Ray(origin, direction), out hitInfo, distance, 0);
		}

		public static bool CheckSphere(Vector3 position, float radius)
		{
			return false;
		}
	}
}
