// Stand-in for UnityEngine.Time: every Host.Frame() advances a fixed step of 0.02 s, scaled by
// timeScale for game time.

namespace UnityEngine
{
	public static partial class Time
	{
		internal const float step = 0.02f;
		internal static float m_TimeScale = 1f;
		internal static bool inFixedUpdate;

		// In FixedUpdate this is the fixed step, as in Unity.
		public static float deltaTime
		{
			get { return inFixedUpdate ? fixedDeltaTime : step * m_TimeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return step; }
		}

		public static float fixedDeltaTime { get; set; } = step;

		public static float time
		{
			get { return (float)Host.time; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)Host.unscaledTime; }
		}

		public static int frameCount { get; internal set; }

		public static float timeScale
		{
			get { return m_TimeScale; }
			set { m_TimeScale = value < 0f ? 0f : value; }
		}
	}
}
