// Stand-in for the Unity engine (not Unity's code): Random, a seedable xorshift128 generator shared by the game.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;

		static Random() { InitState(Environment.TickCount); }

		// the host reseeds through this for a fresh world
		public static void InitState(int seed)
		{
			uint s = (uint)seed;
			s0 = s;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
			if ((s0 | s1 | s2 | s3) == 0) s3 = 1u;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0..1 inclusive
		public static float value => (Next() & 0x7FFFFFu) / (float)0x7FFFFF;

		// min..max inclusive
		public static float Range(float min, float max) => min + (max - min) * value;

		// min..max-1; min when they are equal; from max+1..min when max < min
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return min + (int)(Next() % (uint)(max - min));
			return min - (int)(Next() % (uint)(min - max));
		}
	}
}
