// Stand-in for UnityEngine.Random (Unity engine, not available here): backed by System.Random.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_Rng = new System.Random();

		/// <summary>
		/// A seed here starts a System.Random sequence, so it does not give the numbers Unity's own
		/// generator yields for that seed.
		/// </summary>
		public static void InitState(int seed) { s_Rng = new System.Random(seed); }

		public static float value { get { return (float)s_Rng.NextDouble(); } }

		public static int Range(int minInclusive, int maxExclusive)
		{
			return maxExclusive > minInclusive ? s_Rng.Next(minInclusive, maxExclusive) : minInclusive;
		}

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (float)(s_Rng.NextDouble() * (maxInclusive - minInclusive));
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Rng.NextDouble() * Math.PI * 2.0;
				double r = Math.Sqrt(s_Rng.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = s_Rng.NextDouble() * 2.0 - 1.0;
				double angle = s_Rng.NextDouble() * Math.PI * 2.0;
				double r = Math.Sqrt(1.0 - z * z);
				return new Vector3((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r), (float)z);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Pow(s_Rng.NextDouble(), 1.0 / 3.0); } }
	}
}
