// Stand-in for UnityEngine.Time: frame time advanced by the Engine's frame loop (1/60 s a frame).
namespace UnityEngine
{
	public static class Time
	{
		internal static double now;

		public static float deltaTime { get; internal set; }
		public static float time => (float)now;
		public static float unscaledTime => (float)now; // nothing scales time here
		public static int frameCount { get; internal set; }
	}
}
