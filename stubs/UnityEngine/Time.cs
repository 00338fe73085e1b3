// Engine stand-in: the game clock, advancing a fixed 1/60 s each frame so that runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		public const float frameStep = 1f / 60f;
		static bool inFixedStep;
		static float scaledDelta, fixedTime, levelLoadTime;

		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		public static float time { get; private set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		internal static void Reset()
		{
			frameCount = 0;
			time = realtimeSinceStartup = fixedTime = levelLoadTime = scaledDelta = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
			inFixedStep = false;
		}

		internal static void BeginFrame()
		{
			frameCount++;
			scaledDelta = frameStep * timeScale;
			time += scaledDelta;
			// Advances one fixed frame step, unlike Unity, where it follows the wall clock
			// whatever the frame length.
			realtimeSinceStartup += frameStep;
		}

		internal static bool FixedStepDue()
		{
			inFixedStep = fixedTime + fixedDeltaTime <= time + 1e-5f;
			return inFixedStep;
		}

		internal static void EndFixedStep()
		{
			fixedTime += fixedDeltaTime;
			inFixedStep = false;
		}

		internal static void LevelLoaded() { levelLoadTime = time; }
	}
}
