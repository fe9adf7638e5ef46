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
		Interpolate,
		Extrapolate
	}

	public enum CollisionDetectionMode
	{
		Discrete,
		Continuous,
		ContinuousDynamic
	}

	/// <summary>
	/// No collision world: rays and overlap tests hit nothing unless a test installs a hook.
	/// </summary>
	public static class Physics
	{
		/// <summary>A test's ray handler: returns true and fills the hit when the ray hits something.</summary>
		public delegate bool RaycastHandler(Ray ray, float maxDistance, int layerMask, out RaycastHit hit);

		/// <summary>Test hook for every Raycast overload; null hits nothing.</summary>
		public static RaycastHandler RaycastHook;

		/// <summary>Test hook for CheckSphere (position, radius, layerMask); null overlaps nothing.</summary>
		public static System.Func<Vector3, float, int, bool> CheckSphereHook;

		public const int DefaultRaycastLayers = -5;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return RaycastHook != null && RaycastHook(ray, distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			return CheckSphereHook != null && CheckSphereHook(position, radius, layerMask);
		}

		public static bool CheckSphere(Vector3 position, float radius)
		{
			return CheckSphere(position, radius, DefaultRaycastLayers);
		}
	}
}
