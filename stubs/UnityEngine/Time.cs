// Stand-in for the Unity engine (not Unity's code): Time, one simulated clock that Host.RunFrame advances.
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;
		internal static float s_LevelLoadTime;

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		/// <summary>
		/// Only Advance moves this, so it stays fixed within a frame, unlike Unity's, which follows
		/// the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeSinceLevelLoad => time - s_LevelLoadTime;

		public static float timeScale
		{
			get => s_TimeScale;
			set => s_TimeScale = value < 0f ? 0f : value;
		}

		public static float fixedDeltaTime
		{
			get => s_FixedDeltaTime;
			set => s_FixedDeltaTime = value;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = smoothDeltaTime = realtimeSinceStartup = fixedTime = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_LevelLoadTime = 0f;
		}

		// the start of a frame: dt of real time has passed
		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * s_TimeScale;
			time += deltaTime;
			smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
		}
	}
}
