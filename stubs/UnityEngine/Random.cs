// Engine stand-in: Random number source with a settable seed, written for the game scripts in src/.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		/// <summary>
		/// Starts from seed 0 so that runs repeat, unlike Unity, which seeds differently each run.
		/// </summary>
		static System.Random s_Generator = new System.Random(0);

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_Generator = new System.Random(value);
			}
		}

		public static float value
		{
			get { return s_Generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return (int)(min + (long)(s_Generator.NextDouble() * ((long)max - min)));
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, 2f * Mathf.PI);
				float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
			}
		}
	}
}
