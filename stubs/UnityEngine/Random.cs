// Stand-in for UnityEngine.Random (Unity engine): random numbers from a seedable System.Random.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random _generator = new System.Random();

		/// <summary>Restarts the generator from seed, so runs repeat.</summary>
		public static void InitState(int seed)
		{
			_generator = new System.Random(seed);
		}

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return (float)(_generator.Next(0x1000001) / (double)0x1000000); }
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int in [min, max); min when max &lt;= min.</summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : _generator.Next(min, max);
		}
	}
}
