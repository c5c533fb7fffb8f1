// Stand-in for the Unity engine's Random (seedable).
namespace UnityEngine
{
	public static partial class Random
	{
		/// <summary>
		/// Each run starts from seed 0 here, so sequences repeat between runs; Unity picks a fresh
		/// seed at startup.
		/// </summary>
		static System.Random s_Random = new System.Random(0);

		public static int seed { set { s_Random = new System.Random(value); } }
		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		/// <summary>An int in [min, max); max itself when min >= max.</summary>
		public static int Range(int min, int max) { return min >= max ? min : s_Random.Next(min, max); }
		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
		public static float value { get { return (float)s_Random.NextDouble(); } }
		public static Vector2 insideUnitCircle
		{
			get { float a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(value); return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r); }
		}
		public static Vector3 onUnitSphere
		{
			get { float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
		}
		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }
		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}
}
