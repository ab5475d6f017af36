// Stand-in for Unity's UnityEngine.Random: a seedable pseudo-random source (xorshift128), computed for real.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;
		static int lastSeed;

		static Random() { InitState(Environment.TickCount); }

		public static void InitState(int seed)
		{
			lastSeed = seed;
			// splitmix the seed into the four words of state, never all zero
			ulong z = (ulong)(uint)seed;
			s0 = Next32(ref z); s1 = Next32(ref z); s2 = Next32(ref z); s3 = Next32(ref z);
			if ((s0 | s1 | s2 | s3) == 0) s0 = 1;
		}
		static uint Next32(ref ulong z)
		{
			z += 0x9E3779B97F4A7C15UL;
			ulong r = z;
			r = (r ^ (r >> 30)) * 0xBF58476D1CE4E5B9UL;
			r = (r ^ (r >> 27)) * 0x94D049BB133111EBUL;
			return (uint)(r ^ (r >> 31));
		}

		public static int seed { get { return lastSeed; } set { InitState(value); } }

		static uint NextUInt()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// A float in [0, 1], both ends included.
		public static float value { get { return (NextUInt() & 0x7FFFFF) / 8388607f; } }

		// Float range: max is included.
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// Int range: max is excluded (returns min when max <= min).
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return min + (int)(NextUInt() % (uint)(max - min));
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
			}
		}
	}
}
