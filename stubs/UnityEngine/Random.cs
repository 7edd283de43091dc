// Stand-in for UnityEngine's Random: only what the project calls, plus a seed the tests can set.
namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		public static int seed { set { rng = new System.Random(value); } }

		// 0 to 1, both ends included.
		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		// min included, max excluded; min when they are equal.
		public static int Range(int min, int max) {
			if (min < max)
				return rng.Next(min, max);
			if (min > max)
				return min - rng.Next(0, min - max);
			return min;
		}
	}
}
