// Stand-in for UnityEngine.Random (see README).
namespace UnityEngine
{
	/// <summary>Deterministic: the same seed gives the same numbers, so runs repeat.</summary>
	public static class Random
	{
		static System.Random s_Random = new System.Random(0);

		public static int seed
		{
			set { s_Random = new System.Random(value); }
		}

		/// <summary>0..1, both inclusive.</summary>
		public static float value { get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); } }

		/// <summary>min..max, both inclusive.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>min..max-1; min when max &lt;= min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
	}
}
